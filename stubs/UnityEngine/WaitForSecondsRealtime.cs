// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime: a coroutine waits this many seconds of unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }
}
