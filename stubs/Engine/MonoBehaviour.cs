// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledLive;

        internal void Wake() { if (!awoken) { awoken = true; Engine.Call(this, "Awake"); } }
        internal void DoEnable() { if (!enabledLive) { enabledLive = true; Engine.Call(this, "OnEnable"); } }
        internal void DoDisable() { if (enabledLive) { enabledLive = false; Engine.Call(this, "OnDisable"); } }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        /// <summary>
        /// Unity also offers StopCoroutine overloads that take the returned Coroutine or a method
        /// name, but this stub only stops coroutines whose IEnumerator is the same reference that
        /// was passed to StartCoroutine on this behaviour.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this).ToArray()) c.Stop(); }

    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal void Stop() { done = true; Engine.coroutines.Remove(this); }

        /// <summary>Whether the thing this coroutine yielded has happened; end-of-frame waits only count at the frame's end.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (wait)
            {
                case null: return frame < Time.frameCount;
                case WaitForSeconds w: return Time.time >= until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return frame < Time.frameCount;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + seconds;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
