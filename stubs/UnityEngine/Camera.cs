// Stand-in for Unity's UnityEngine.Camera: keeps its settings, draws nothing, and converts between screen,
// viewport and world with a plain projection (perspective along transform.forward, or orthographic).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>host API: orthographic projection instead of perspective (Unity's default: false).</summary>
        public bool orthographic { get; set; }

        /// <summary>host API: vertical field of view in degrees for the perspective projection.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>Half the view's height in world units for the orthographic projection.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The texture this camera renders into instead of the screen; its size sets the pixel size.</summary>
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera, on an active object in the scene, tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.AllLive<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Renders nothing.</summary>
        public void Render() { }

        private float PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private float PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>A screen point in pixels (z: distance in front of the camera) to world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));
        }

        /// <summary>A viewport point (0..1 across the view; z: distance in front of the camera) to world space.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfExtents(position.z, out float halfWidth, out float halfHeight);
            Transform t = transform;
            return t.position
                + t.right * ((position.x * 2f - 1f) * halfWidth)
                + t.up * ((position.y * 2f - 1f) * halfHeight)
                + t.forward * position.z;
        }

        /// <summary>host API: a world point to screen pixels (z: distance in front of the camera), the inverse of ScreenToWorldPoint.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 offset = position - t.position;
            float depth = Vector3.Dot(offset, t.forward);
            HalfExtents(depth, out float halfWidth, out float halfHeight);
            float x = (Vector3.Dot(offset, t.right) / halfWidth + 1f) * 0.5f;
            float y = (Vector3.Dot(offset, t.up) / halfHeight + 1f) * 0.5f;
            return new Vector3(x * PixelWidth, y * PixelHeight, depth);
        }

        /// <summary>Half the width and height of the view at the given distance in front of the camera.</summary>
        private void HalfExtents(float depth, out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic
                ? orthographicSize
                : (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0) * depth;
            halfWidth = halfHeight * PixelWidth / PixelHeight;
        }
    }
}
