// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction and
// AsyncOperation: working replacement; EngineLoop's coroutine scheduler reads them.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>The handle StartCoroutine returns; the scheduler keeps the running state in it.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
        internal object waitingOn;       // what the top of the stack yielded
        internal double resumeTime;      // WaitForSeconds: scaled time to resume at
        internal int yieldFrame;         // the frame it yielded in (no resuming in that frame's pass)
        internal bool yieldedAtEndOfFrame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }
}
