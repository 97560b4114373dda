// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener lists shared by UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized]
        private List<Delegate> _calls;

        // Listeners set in the editor (by the host, where the editor would): Instantiate copies them, pointed at the
        // copy's own components, as Unity does.
        private List<Delegate> _persistentCalls;

        private List<Delegate> Calls
        {
            get { return _calls ?? (_calls = new List<Delegate>()); }
        }

        protected void AddPersistentCall(Delegate call)
        {
            (_persistentCalls ?? (_persistentCalls = new List<Delegate>())).Add(call);
        }

        protected void AddCall(Delegate call)
        {
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>The listeners as they are now, the editor's first; listeners added or removed while invoking take effect next time.</summary>
        protected Delegate[] Snapshot()
        {
            var calls = new List<Delegate>(_persistentCalls ?? new List<Delegate>());
            calls.AddRange(Calls);
            return calls.ToArray();
        }

        /// <summary>Removes the listeners added at run time; the editor's stay, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            Calls.Clear();
        }
    }
}
