// Stand-in for Unity's coroutines: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame and the scheduler that resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Coroutines.Wait wait;
        internal int readyFrame;
        internal double resumeAt;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Nested
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static bool inEndOfFramePhase;

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            // Unity throws a NullReferenceException for a null routine. This stub only logs an
            // error and returns null.
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if ((object)mb.owner == null || !mb.IsAlive || !mb.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            running.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine to its next yield and decides when it resumes.
        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Engine.LogException(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                Finish(co);
                return;
            }
            object y = co.routine.Current;
            co.readyFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w)
            {
                co.wait = Wait.Seconds;
                co.resumeAt = Time.scaledNow + w.seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.wait = Wait.EndOfFrame;
                co.readyFrame = inEndOfFramePhase ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (y is Coroutine child)
            {
                WaitFor(co, child);
            }
            else if (y is IEnumerator nested)
            {
                WaitFor(co, Start(co.owner, nested, null));
            }
            else
            {
                co.wait = Wait.NextFrame;
            }
        }

        private static void WaitFor(Coroutine co, Coroutine child)
        {
            if (child == null || child.done)
            {
                co.wait = Wait.NextFrame;
                return;
            }
            co.wait = Wait.Nested;
            if (child.waiters == null)
            {
                child.waiters = new List<Coroutine>();
            }
            child.waiters.Add(co);
        }

        // A finished coroutine resumes the ones waiting for it at once.
        private static void Finish(Coroutine co)
        {
            co.done = true;
            if (co.waiters == null)
            {
                return;
            }
            foreach (Coroutine w in co.waiters)
            {
                if (!w.done && w.wait == Wait.Nested && Runnable(w))
                {
                    Advance(w);
                }
            }
            co.waiters = null;
        }

        private static bool Runnable(Coroutine co) => co.owner.IsAlive && co.owner.owner.activeInHierarchy;

        internal static void RunPhase(bool endOfFrame)
        {
            inEndOfFramePhase = endOfFrame;
            int frame = Time.frameCount;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Runnable(co))
                {
                    co.done = true;
                    continue;
                }
                if (co.readyFrame > frame)
                {
                    continue;
                }
                bool ready = endOfFrame
                    ? co.wait == Wait.EndOfFrame
                    : co.wait == Wait.NextFrame || (co.wait == Wait.Seconds && Time.scaledNow + 1e-9 >= co.resumeAt);
                if (ready)
                {
                    Advance(co);
                }
            }
            running.RemoveAll(c => c.done);
            inEndOfFramePhase = false;
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, mb))
                {
                    co.done = true;
                }
            }
        }

        // Stops the coroutines of destroyed or inactive objects.
        internal static void StopInactive()
        {
            foreach (Coroutine co in running)
            {
                if (!co.done && !Runnable(co))
                {
                    co.done = true;
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
            inEndOfFramePhase = false;
        }
    }
}
