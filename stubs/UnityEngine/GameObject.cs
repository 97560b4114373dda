// Stand-in for Unity's UnityEngine.GameObject: components, active state, tag, layer, component searches, SendMessage, Find, prefabs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed (scene objects and assets), in creation order.</summary>
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isPrefab;
        internal bool _dontDestroyOnLoad;
        private bool _destroying;
        private string _tag = "Untagged";
        private int _layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            components.Add(_transform);
            s_all.Add(this);
            Transform.s_roots.Add(_transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>
        /// host API: a prefab asset: not in the scene, gets no lifecycle messages (nor do objects parented under it),
        /// not found by Find/FindObjectOfType(s), survives scene loads. Instantiate it to get a live copy.
        /// </summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { _isPrefab = true };
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        /// <summary>Active itself and all its parents, and in the scene (not an asset).</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed)
                {
                    return false;
                }
                Transform parent = _transform._parent;
                return (object)parent == null ? !_isPrefab : parent._gameObject.activeInHierarchy;
            }
        }

        /// <summary>Active itself and all its parents, whether scene object or asset (for the component searches).</summary>
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int layer
        {
            get { return _layer; }
            // Any int is kept here, unlike Unity, which only accepts layers 0 to 31 and reports an
            // error for any other value.
            set { _layer = value; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is kept as the tag here, unlike Unity, which rejects a tag that is not
            // defined in the project's tag list with an error.
            set { _tag = value; }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so a tag that is not defined just gives false
            // here, unlike Unity, which reports an error for it.
            return _tag == tag;
        }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            Sync();
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and the ones it requires); Awake and OnEnable run now if the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (_destroyed)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to a destroyed GameObject.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return componentType.IsInstanceOfType(_transform) ? _transform : ReplaceTransform(componentType);
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && (object)GetComponent(componentType) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + _name + " because it already has one.");
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && (object)GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = AddComponentRaw(componentType);
            (component as MonoBehaviour)?.SyncState();
            return component;
        }

        /// <summary>Adds the component with no lifecycle message and no required components.</summary>
        internal Component AddComponentRaw(Type componentType)
        {
            var component = (Component)CreateInstanceOf(componentType);
            component._gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Puts a Transform of a derived type (RectTransform) in place of the current one.</summary>
        private Transform ReplaceTransform(Type type)
        {
            Transform old = _transform;
            var replacement = (Transform)CreateInstanceOf(type);
            replacement._gameObject = this;
            replacement.TakeOver(old);
            components[0] = replacement;
            _transform = replacement;
            old._destroyed = true;
            return replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>The component whose type has this name (short or full), or null.</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Name == type || t.FullName == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>This object's component, else its descendants', depth first; inactive objects only if asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || ActiveChain)
            {
                T found = GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            foreach (Transform child in _transform.children)
            {
                T found = child._gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                if (t._gameObject.ActiveChain)
                {
                    T found = t._gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (Transform t = _transform; (object)t != null; t = t._parent)
            {
                t._gameObject.Collect(found, !includeInactive);
            }
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool activeOnly)
        {
            if (activeOnly && !ActiveChain)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            Collect(found, !includeInactive);
            foreach (Transform child in _transform.children)
            {
                child._gameObject.CollectInChildren(found, includeInactive);
            }
        }

        // ---- Messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>
        /// Calls the method of that name (public or private, with no parameter or one) on every MonoBehaviour of this
        /// object, if the object is active; with RequireReceiver, no receiver is an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            int receivers = 0;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed)
                    {
                        MethodInfo method = MonoBehaviour.FindMethod(mb.GetType(), methodName, value != null)
                            ?? MonoBehaviour.FindMethod(mb.GetType(), methodName, true);
                        if (method != null)
                        {
                            receivers++;
                            ParameterInfo[] parameters = method.GetParameters();
                            object[] args = parameters.Length == 0 ? null : new[] { Argument(value, parameters[0].ParameterType) };
                            mb.Call(method, args);
                        }
                    }
                }
            }
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static object Argument(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (!type.IsInstanceOfType(value) && value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type);
            }
            return value;
        }

        // ---- Searches ----

        /// <summary>The first active object in the scene with this name (or path "a/b/c"), in hierarchy order; else null.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 0)
            {
                return null;
            }
            foreach (Transform root in Transform.s_roots.ToArray())
            {
                GameObject found = FindIn(root, path, !name.StartsWith("/"));
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindIn(Transform t, string[] path, bool anyDepth)
        {
            if (!t._gameObject.activeInHierarchy)
            {
                return null;
            }
            if (t._gameObject._name == path[0])
            {
                Transform at = t;
                for (int i = 1; i < path.Length && (object)at != null; i++)
                {
                    Transform next = null;
                    foreach (Transform child in at.children)
                    {
                        if (child._gameObject._name == path[i] && child._gameObject.activeInHierarchy)
                        {
                            next = child;
                            break;
                        }
                    }
                    at = next;
                }
                if ((object)at != null)
                {
                    return at._gameObject;
                }
            }
            if (anyDepth)
            {
                foreach (Transform child in t.children.ToArray())
                {
                    GameObject found = FindIn(child, path, true);
                    if ((object)found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // ---- Engine internals ----

        /// <summary>Brings every behaviour in this tree in line with its active and enabled state (Awake, OnEnable, OnDisable).</summary>
        internal void Sync()
        {
            if (_destroyed)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                (c as MonoBehaviour)?.SyncState();
            }
            foreach (Transform child in _transform.children.ToArray())
            {
                child._gameObject.Sync();
            }
        }

        /// <summary>Destroys this tree now: OnDisable and OnDestroy where due, then everything in it equals null.</summary>
        internal void DestroyTree()
        {
            if (_destroying || _destroyed)
            {
                return;
            }
            _destroying = true;
            foreach (Component c in components.ToArray())
            {
                (c as MonoBehaviour)?.Shutdown();
            }
            foreach (Transform child in _transform.children.ToArray())
            {
                child._gameObject.DestroyTree();
            }
            _transform.SetParentRaw(null);
            Transform.s_roots.Remove(_transform);
            s_all.Remove(this);
            foreach (Component c in components)
            {
                c._destroyed = true;
            }
            _destroyed = true;
        }

        /// <summary>A copy of this tree (objects and empty components, recorded in map), with no lifecycle message yet.</summary>
        internal GameObject CopyShell(Dictionary<object, object> map)
        {
            var copy = new GameObject(_name) { _activeSelf = _activeSelf, _tag = _tag, _layer = _layer };
            map[this] = copy;
            Transform t = copy._transform;
            if (_transform.GetType() != typeof(Transform))
            {
                t = copy.ReplaceTransform(_transform.GetType());
            }
            t.CopyPose(_transform);
            map[_transform] = t;
            foreach (Component c in components)
            {
                if (!(c is Transform) && !c._destroyed)
                {
                    map[c] = copy.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in _transform.children)
            {
                child._gameObject.CopyShell(map)._transform.SetParentRaw(t);
            }
            return copy;
        }
    }
}
