// Stand-in for Unity's UnityEngine.Resources: loads what the host's content registered under a path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> s_registered = new List<KeyValuePair<string, Object>>();

        /// <summary>host API: makes obj loadable under path (e.g. "Blueprints/Scout").</summary>
        public static void Register(string path, Object obj)
        {
            s_registered.Add(new KeyValuePair<string, Object>(path.Trim('/'), obj));
        }

        public static T Load<T>(string path) where T : Object
        {
            path = path.Trim('/');
            foreach (KeyValuePair<string, Object> entry in s_registered)
            {
                if (entry.Key == path && entry.Value is T found && found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Every live object of type T registered at path or in the folder path, in registration order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.Trim('/');
            var found = new List<T>();
            foreach (KeyValuePair<string, Object> entry in s_registered)
            {
                bool inFolder = path.Length == 0 || entry.Key == path || entry.Key.StartsWith(path + "/");
                if (inFolder && entry.Value is T t && t != null)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        internal static void Reset()
        {
            s_registered.Clear();
        }
    }
}
