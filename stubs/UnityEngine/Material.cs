// Stand-in for Unity's UnityEngine.Material: keeps the colours, floats, vectors, textures, texture offsets and
// keywords set on it, by property name (or id from Shader.PropertyToID); shades nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> _textureOffsets = new Dictionary<int, Vector2>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        /// <summary>The renderer whose own copy this is (see Renderer.material), or null for a shared material.</summary>
        internal Renderer owner;

        /// <summary>host API: a blank material.</summary>
        public Material() { }

        /// <summary>A blank material for the shader (the UI stand-ins make theirs so).</summary>
        public Material(Shader shader) { }

        /// <summary>A copy of source's properties and keywords (a blank material if source is null).</summary>
        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            name = source.name;
            _colors = new Dictionary<int, Color>(source._colors);
            _floats = new Dictionary<int, float>(source._floats);
            _vectors = new Dictionary<int, Vector4>(source._vectors);
            _textures = new Dictionary<int, Texture>(source._textures);
            _textureOffsets = new Dictionary<int, Vector2>(source._textureOffsets);
            _keywords = new HashSet<string>(source._keywords);
        }

        /// <summary>The "_MainTex" texture.</summary>
        public Texture mainTexture
        {
            get { return _textures.TryGetValue(Shader.PropertyToID("_MainTex"), out Texture t) ? t : null; }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>The colour set under name; white if none was set (the usual default of a colour property).</summary>
        public Color GetColor(string name) => _colors.TryGetValue(Shader.PropertyToID(name), out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => _colors[Shader.PropertyToID(name)] = value;

        public void SetFloat(string name, float value) => _floats[Shader.PropertyToID(name)] = value;

        public void SetVector(int nameID, Vector4 value) => _vectors[nameID] = value;

        public void SetTexture(string name, Texture value) => _textures[Shader.PropertyToID(name)] = value;

        public void SetTextureOffset(string name, Vector2 value) => _textureOffsets[Shader.PropertyToID(name)] = value;

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
    }
}
