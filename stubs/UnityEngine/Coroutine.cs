// Stand-in for UnityEngine.Coroutine, YieldInstruction, CustomYieldInstruction and WaitForSeconds(Realtime) (Unity engine):
// a started IEnumerator advanced once a frame by Engine.Tick.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Runs the routine up to its next yield once what it waits for is ready.
        internal void Step()
        {
            while (!done && ready())
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Exception in coroutine of " + owner.GetType().Name + ": " + e);
                    done = true;
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w: float until = Time.time + w.seconds; ready = () => Time.time >= until; return;
                    case WaitForSecondsRealtime r: float real = Time.unscaledTime + r.seconds; ready = () => Time.unscaledTime >= real; return;
                    case CustomYieldInstruction c: ready = () => !c.keepWaiting; return;
                    case Coroutine other: ready = () => other.done; return;
                    case IEnumerator nested: stack.Push(nested); ready = () => true; break;
                    default: ready = () => Time.frameCount > frame; return;
                }
            }
        }
    }
}
