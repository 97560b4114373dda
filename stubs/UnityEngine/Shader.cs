// Stand-in for Unity's UnityEngine.Shader: a named placeholder, and the property-name-to-id table that materials use.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>The shader of that name, a blank placeholder (the UI stand-ins ask for theirs so).</summary>
        public static Shader Find(string name) => new Shader { name = name };

        /// <summary>A stable id for a property name: the same name always gives the same id.</summary>
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }
    }
}
