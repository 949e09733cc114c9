// Stand-in for UnityEngine.Coroutine, WaitForSeconds and WaitForSecondsRealtime (Unity engine):
// a started IEnumerator advanced once a frame by Engine.Tick.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly IEnumerator routine;
        Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Runs the routine up to its next yield once what it waits for is ready: a time, a WWW, else the next frame.
        internal void Step()
        {
            if (done || !ready()) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in coroutine of " + owner.GetType().Name + ": " + e);
                done = true;
                return;
            }
            if (done |= !more) return;
            int frame = Time.frameCount;
            switch (routine.Current)
            {
                case WaitForSeconds w: float until = Time.time + w.seconds; ready = () => Time.time >= until; break;
                case WaitForSecondsRealtime r: float real = Time.unscaledTime + r.seconds; ready = () => Time.unscaledTime >= real; break;
                case WWW www: ready = () => www.isDone; break;
                default: ready = () => Time.frameCount > frame; break;
            }
        }
    }
}
