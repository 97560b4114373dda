// Stand-in for Unity's UnityEngine.Input: key, mouse and axis state that the host sets; GetKeyDown only in the frame it changed;
// "Mouse X" and "Mouse Y" read the mouse's movement since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static Vector3 s_lastMousePosition;

        /// <summary>host API: presses (true) or releases (false) a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_held.Add(key);
            }
            else
            {
                s_held.Remove(key);
            }
        }

        /// <summary>host API: presses or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        /// <summary>host API: sets an axis (e.g. "Horizontal", "Zoom"); it keeps the value until set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        /// <summary>The mouse position in screen pixels (settable: host API).</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool anyKeyDown => s_down.Count > 0;

        public static bool GetKey(KeyCode key)
        {
            return s_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            return s_axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        /// <summary>Works out which keys went down or up since the last frame.</summary>
        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyCode key in s_held)
            {
                if (!s_heldLastFrame.Contains(key))
                {
                    s_down.Add(key);
                }
            }
            foreach (KeyCode key in s_heldLastFrame)
            {
                if (!s_held.Contains(key))
                {
                    s_up.Add(key);
                }
            }
            s_heldLastFrame.Clear();
            s_heldLastFrame.UnionWith(s_held);
            s_axes["Mouse X"] = mousePosition.x - s_lastMousePosition.x;
            s_axes["Mouse Y"] = mousePosition.y - s_lastMousePosition.y;
            s_lastMousePosition = mousePosition;
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_heldLastFrame.Clear();
            s_down.Clear();
            s_up.Clear();
            s_axes.Clear();
            mousePosition = Vector3.zero;
            s_lastMousePosition = Vector3.zero;
        }
    }
}
