// Stand-in for Unity's UnityEngine.Object: names, instance ids, fake null, deferred Destroy, Instantiate as a deep copy, scene searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets an id from a shared counter, and a destroyed object compares equal to null
    /// through ==, Equals and the bool conversion. Destroy passes objects to EngineLoop for
    /// end-of-frame removal, while DestroyNow tears them down at once. Scene searches walk
    /// GameObject.s_all for live components on active objects. Instantiate builds the tree through
    /// CopyShell, fills each copied component through CopyFields and CopyValue with one map from
    /// originals to copies so that references inside the tree reach the copies, then places the
    /// root and calls Sync.
    /// </summary>
    public class Object
    {
        private static int s_nextId;

        private readonly int _instanceId = ++s_nextId;
        internal string _name = string.Empty;
        internal bool _destroyed;

        public string name
        {
            get { return this is Component c && (object)c._gameObject != null ? c._gameObject._name : _name; }
            set
            {
                if (this is Component c && (object)c._gameObject != null)
                {
                    c._gameObject._name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return Same(this, (Object)other);
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        /// <summary>Unity's comparison: a destroyed object equals null.</summary>
        private static bool Same(Object a, Object b)
        {
            bool aNull = (object)a == null || a._destroyed;
            bool bNull = (object)b == null || b._destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Same(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Same(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return !Same(o, null);
        }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the first frame at least t seconds (scaled time) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        /// <summary>Destroys now: OnDisable and OnDestroy for the behaviours that got them, then the object equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.Shutdown();
                }
                c._gameObject.components.Remove(c);
                c._destroyed = true;
            }
            else
            {
                obj._destroyed = true;
            }
        }

        /// <summary>Keeps the object's root GameObject when another scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null)
            {
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        // ---- Scene searches ----

        /// <summary>The first live component of type T on an active object in the scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in AllLive<T>())
            {
                return found;
            }
            return null;
        }

        /// <summary>Every live component of the type on active objects in the scene, as an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<object>();
            foreach (Component c in AllLive<Component>())
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        /// <summary>Components of type T (class or interface) on active scene objects, in creation order.</summary>
        internal static IEnumerable<T> AllLive<T>()
        {
            // Only components are yielded, never the GameObjects themselves, so a search for
            // GameObject finds nothing in this stub, unlike Unity, which returns the active
            // GameObjects.
            List<GameObject> all = GameObject.s_all;
            for (int i = 0; i < all.Count; i++)
            {
                GameObject go = all[i];
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                for (int j = 0; j < go.components.Count; j++)
                {
                    if (!go.components[j]._destroyed && go.components[j] is T t)
                    {
                        yield return t;
                    }
                }
            }
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, Placement.Original, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays ? Placement.World : Placement.Local, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, Placement.Given, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, Placement.Given, position, rotation);
        }

        private enum Placement { Original, Local, World, Given }

        /// <summary>
        /// Copies the original's whole GameObject tree (or the ScriptableObject); references to objects inside the
        /// tree point at their copies, others stay. The copy is a live scene object: Awake/OnEnable run for its active parts.
        /// </summary>
        private static T Clone<T>(T original, Transform parent, Placement placement, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                var copy = (Object)CreateInstanceOf(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, true);
                copy._name = original.name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    so.Created();
                }
                return (T)copy;
            }

            GameObject root = source.CopyShell(map);
            root._isPrefab = true; // no lifecycle until the copy is complete
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, pair.Value, map, true);
                }
            }
            root._name = source.name + "(Clone)";
            Transform t = root.transform;
            Transform originalTransform = source.transform;
            switch (placement)
            {
                case Placement.Original:
                    t.localPosition = originalTransform.position;
                    t.localRotation = originalTransform.rotation;
                    break;
                case Placement.Local:
                    t.SetParentRaw(parent);
                    break;
                case Placement.World:
                    t.SetParentRaw(parent);
                    t.position = originalTransform.position;
                    t.rotation = originalTransform.rotation;
                    break;
                case Placement.Given:
                    t.SetParentRaw(parent);
                    t.position = position;
                    t.rotation = rotation;
                    break;
            }
            root._isPrefab = false;
            root.Sync();
            return (T)map[original];
        }

        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The instance fields that a copy takes, from the type up to the engine's own base classes.</summary>
        private static FieldInfo[] FieldsOf(Type type)
        {
            if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform)
                    && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Private fields without [SerializeField] are copied too, unlike Unity,
                        // whose Instantiate copies only serialized fields and leaves the others as
                        // the clone's constructor and initializers set them.
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0)
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                s_fields[type] = fields;
            }
            return fields;
        }

        /// <summary>
        /// Copies every field (public and private, inherited too) except [NonSerialized] ones and library objects other
        /// than strings and collections (left as the copy's constructor made them); on engine objects
        /// event/delegate fields are not copied either (run-time subscriptions, as in Unity).
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map, bool engineObject)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to)._enabled = b._enabled;
            }
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                if (engineObject && typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                object value = f.GetValue(from);
                if (value != null && IsLibraryType(value.GetType()) && !value.GetType().IsValueType && !(value is string || value is Type
                    || value is MemberInfo || value is Delegate || value is Array || value is IList || value is IDictionary))
                {
                    // Unity does not serialize other library objects (HashSet, Queue...): the copy keeps its own.
                    continue;
                }
                f.SetValue(to, CopyValue(value, map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            Type type = value.GetType();
            if (value is Object || value is string || type.IsValueType || value is Type || value is MemberInfo)
            {
                return value;
            }
            // A delegate held by a copied [Serializable] object is carried over here, with its
            // targets moved to their copies, whereas Unity does not serialize delegate fields.
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    Delegate call = one;
                    if (one.Target != null && map.TryGetValue(one.Target, out object target))
                    {
                        call = Delegate.CreateDelegate(one.GetType(), target, one.Method);
                    }
                    result = Delegate.Combine(result, call);
                }
                return result;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Dictionaries are copied entry by entry here, unlike Unity, whose serializer does not
            // store Dictionary fields, so a clone there keeps the field's initial value.
            if (value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
                }
                return copy;
            }
            // An object of a game class without [Serializable] is shared by reference with the
            // copy here, while Unity does not serialize such a field, so its clone keeps whatever
            // its initializer gives.
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || IsLibraryType(type))
            {
                return value;
            }
            // A [Serializable] class of the game or of a stand-in: copied by value, as Unity's serializer does.
            object plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = plain;
            CopyFields(value, plain, map, false);
            return plain;
        }

        private static bool IsLibraryType(Type type)
        {
            string assembly = type.Assembly.GetName().Name;
            return type.Assembly == typeof(object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft")
                || assembly.StartsWith("Newtonsoft") || assembly.StartsWith("MoonSharp") || assembly == "netstandard";
        }

        internal static object CreateInstanceOf(Type type)
        {
            object instance = Activator.CreateInstance(type, true);
            FillSerializedFields(instance, 0);
            return instance;
        }

        /// <summary>
        /// (host API for objects the host makes with new) What Unity's serializer gives a new component or asset: serialized fields left null get an empty
        /// string, list, array, dictionary (Odin), event or [Serializable] object, nested up to 7 levels.
        /// </summary>
        public static void FillSerializedFields(object target)
        {
            FillSerializedFields(target, 0);
        }

        private static void FillSerializedFields(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                        || field.GetValue(target) != null)
                    {
                        continue;
                    }
                    Type type = field.FieldType;
                    object value = null;
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    else if (depth < 7 && type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                        && (type.Attributes & TypeAttributes.Serializable) != 0 && !IsLibraryType(type)
                        && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        value = Activator.CreateInstance(type, true);
                        FillSerializedFields(value, depth + 1);
                    }
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }
    }
}
