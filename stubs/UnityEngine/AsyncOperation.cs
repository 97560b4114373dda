// Stand-in for Unity's UnityEngine.AsyncOperation: work that finishes later; a coroutine that yields it waits while !isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>Set by whoever does the work (stand-ins in this assembly).</summary>
        public bool isDone { get; internal set; }
    }
}
