// Stand-in for Unity's UnityEngine.Texture2D: keeps its pixels (row 0 at the bottom, as in Unity) and
// writes them as a real PNG file; LoadImage takes the size of a PNG; ReadPixels reads black (nothing is rendered).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private Color[] _pixels;
        private TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _format = textureFormat;
            Resize(width, height);
        }

        private void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        /// <summary>Sets every pixel, row by row from the bottom.</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length)
            {
                throw new ArgumentException("SetPixels: " + colors.Length + " colours for " + width + "x" + height + " pixels");
            }
            Array.Copy(colors, _pixels, colors.Length);
        }

        /// <summary>Uploads nothing: the pixels are already kept.</summary>
        public void Apply() { }

        /// <summary>Copies the source rectangle of RenderTexture.active to (destX, destY): black, as nothing is rendered.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.black);
                }
            }
        }

        /// <summary>The pixels as a PNG file: 8-bit RGB for RGB24, RGBA otherwise.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = _format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[height * (1 + width * channels)];
            int i = 0;
            for (int row = 0; row < height; row++)
            {
                raw[i++] = 0; // filter: none
                int y = height - 1 - row; // PNG rows run top to bottom
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[y * width + x];
                    raw[i++] = ToByte(c.r);
                    raw[i++] = ToByte(c.g);
                    raw[i++] = ToByte(c.b);
                    if (alpha)
                    {
                        raw[i++] = ToByte(c.a);
                    }
                }
            }

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = (byte)(alpha ? 6 : 2); // colour type: RGBA or RGB
            // compression, filter and interlace methods: 0

            MemoryStream png = new MemoryStream();
            png.Write(PngSignature, 0, PngSignature.Length);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the size of the PNG in data (its pixels stay blank); false if data is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            // The IHDR chunk comes first: length (4), type (4), then width and height.
            Resize((int)ReadBigEndian(data, 16), (int)ReadBigEndian(data, 20));
            _format = data.Length > 25 && data[25] == 2 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            return true;
        }

        private static byte ToByte(float value) => (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            stream.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(body));
            stream.Write(crc, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }

        /// <summary>The CRC-32 (ISO 3309) that PNG chunks carry.</summary>
        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
