// Stand-in for Unity's UnityEngine.SceneManagement.Scene: the loaded scene's name and its root objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// host API: the live root objects in hierarchy order. Unlike Unity, DontDestroyOnLoad roots are included
        /// (in their place in the order), so the host can walk everything on screen.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (Transform root in Transform.s_roots)
            {
                if (!root.gameObject._isPrefab && !root.gameObject._destroyed)
                {
                    roots.Add(root.gameObject);
                }
            }
            return roots.ToArray();
        }
    }
}
