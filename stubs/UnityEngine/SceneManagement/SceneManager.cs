// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are builders that the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static string s_active = string.Empty;

        /// <summary>host API: the builder creates the scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            s_builders[name] = builder;
        }

        /// <summary>
        /// Loads the scene now (Unity waits for the frame's end; callers here rely on the new scene being up on
        /// return): OnDisable/OnDestroy for the old scene's objects, then the builder (Awake/OnEnable; Start next frame).
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (!s_builders.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (Transform root in Transform.s_roots.ToArray())
            {
                GameObject go = root.gameObject;
                if (!go._isPrefab && !go._dontDestroyOnLoad)
                {
                    Object.DestroyNow(go);
                }
            }
            s_active = sceneName;
            try
            {
                builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Loads the scene as LoadScene does; the operation is already done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_active);
        }

        internal static void Reset()
        {
            s_builders.Clear();
            s_active = string.Empty;
        }
    }
}
