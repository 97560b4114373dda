// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>: listeners set in the editor and added at run time, called in order by Invoke.
namespace UnityEngine.Events
{
    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>A listener as the editor sets it on a scene or prefab object (the host calls this where the editor would).</summary>
        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Snapshot())
            {
                call();
            }
        }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Snapshot())
            {
                call(arg0);
            }
        }
    }
}
