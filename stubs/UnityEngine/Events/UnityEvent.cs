// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T0>: listeners added at run time, called in order by Invoke.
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
