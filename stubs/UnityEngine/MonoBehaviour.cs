// Stand-in for Unity's UnityEngine.MonoBehaviour: scripts, their messages found by name (public or private), coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
        private bool _shutdown;
        private Messages _messages;

        internal Messages messages => _messages ?? (_messages = Messages.For(GetType()));

        // ---- Coroutines ----

        /// <summary>Runs the routine now up to its first yield, then on as EngineLoop.Frame says; null if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (_destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineLoop.s_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this))
            {
                routine.done = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.s_coroutines)
            {
                if (ReferenceEquals(c.owner, this) && ReferenceEquals(c.routine, routine))
                {
                    c.done = true;
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }

        // ---- Invoke ----

        /// <summary>Calls the method (no parameter) after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_invokes.Add(new EngineLoop.Invocation(this, methodName, time, 0f));
        }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds (scaled time).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.s_invokes.Add(new EngineLoop.Invocation(this, methodName, time, repeatRate));
        }

        public void CancelInvoke()
        {
            EngineLoop.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }

        // ---- Lifecycle (engine internals) ----

        /// <summary>
        /// Brings the script in line with its object's state: Awake the first time the object is active, OnEnable
        /// and OnDisable as (active and enabled) changes; an inactive object's coroutines stop.
        /// </summary>
        internal void SyncState()
        {
            if (_destroyed || _shutdown)
            {
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                if (_onEnabled)
                {
                    _onEnabled = false;
                    Call(messages.OnDisable);
                }
                StopAllCoroutines();
                return;
            }
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.s_behaviours.Add(this);
                Call(messages.Awake);
                if (_destroyed || _shutdown || !gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (_enabled && !_onEnabled)
            {
                _onEnabled = true;
                Call(messages.OnEnable);
            }
            else if (!_enabled && _onEnabled)
            {
                _onEnabled = false;
                Call(messages.OnDisable);
            }
        }

        /// <summary>Start, once, before the first Update (a Start that returns IEnumerator runs as a coroutine).</summary>
        internal void RunStart()
        {
            _started = true;
            Call(messages.Start);
        }

        /// <summary>On destroy: OnDisable if enabled, coroutines and invokes stopped, OnDestroy if it was awake.</summary>
        internal void Shutdown()
        {
            if (_shutdown)
            {
                return;
            }
            _shutdown = true;
            if (_onEnabled)
            {
                _onEnabled = false;
                Call(messages.OnDisable);
            }
            StopAllCoroutines();
            CancelInvoke();
            if (_awoken)
            {
                Call(messages.OnDestroy);
            }
        }

        /// <summary>Calls a method of this script; an exception is logged, as Unity does, and does not stop the frame.</summary>
        internal void Call(MethodInfo method, object[] args = null)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(this, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
        }

        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>
        /// The instance method of that name declared lowest in the script's class chain, public or private, taking no
        /// parameter (or, if oneParameter, one parameter; then one-parameter overloads come first).
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, bool oneParameter)
        {
            if (s_methods.TryGetValue((type, name, oneParameter), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 0 && found == null)
                    {
                        found = m;
                    }
                    else if (count == 1 && oneParameter && (found == null || found.GetParameters().Length == 0))
                    {
                        found = m;
                    }
                }
            }
            s_methods[(type, name, oneParameter)] = found;
            return found;
        }

        /// <summary>The message methods of one script class (null where it has none).</summary>
        internal sealed class Messages
        {
            private static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();

            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;

            public static Messages For(Type type)
            {
                if (!s_cache.TryGetValue(type, out Messages m))
                {
                    m = new Messages
                    {
                        Awake = FindMethod(type, "Awake", false),
                        OnEnable = FindMethod(type, "OnEnable", false),
                        Start = FindMethod(type, "Start", false),
                        FixedUpdate = FindMethod(type, "FixedUpdate", false),
                        Update = FindMethod(type, "Update", false),
                        LateUpdate = FindMethod(type, "LateUpdate", false),
                        OnDisable = FindMethod(type, "OnDisable", false),
                        OnDestroy = FindMethod(type, "OnDestroy", false),
                    };
                    s_cache[type] = m;
                }
                return m;
            }
        }
    }
}
