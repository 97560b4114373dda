// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list shared by UnityEvent and UnityEvent<T0>.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized]
        private List<Delegate> _calls;

        private List<Delegate> Calls
        {
            get { return _calls ?? (_calls = new List<Delegate>()); }
        }

        protected void AddCall(Delegate call)
        {
            Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>The listeners as they are now; listeners added or removed while invoking take effect next time.</summary>
        protected Delegate[] Snapshot()
        {
            return Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }
    }
}
