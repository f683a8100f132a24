// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            NextFrame,
            ScaledSeconds,
            FixedUpdate,
            EndOfFrame,
            OtherCoroutine,
            Operation
        }

        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int waitFrame;
        internal double waitUntil;
        internal AsyncOperation operation;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // Waits unscaled (simulated real) seconds, counted from the first time it is checked.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double waitUntil = -1;

        private readonly float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0)
                {
                    waitUntil = Time.realtimeAsDouble + waitTime;
                }
                if (Time.realtimeAsDouble < waitUntil - Coroutines.TimeTolerance)
                {
                    return true;
                }
                waitUntil = -1;
                return false;
            }
        }
    }

    // Host-side: runs coroutines for the frame loop.
    internal static class Coroutines
    {
        // Frame times are floats, so a wait of 0.1 s over 0.02 s frames may land a hair short of its end.
        internal const double TimeTolerance = 1e-5;

        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Reset()
        {
            running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in owner.coroutines.ToArray())
            {
                Finish(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            co.done = true;
            co.stack.Clear();
            co.owner.coroutines.Remove(co);
            running.Remove(co);
            // Coroutines waiting on this one go on at once.
            foreach (Coroutine waiter in co.waiters.ToArray())
            {
                if (!waiter.done && waiter.wait == Coroutine.Wait.OtherCoroutine)
                {
                    waiter.wait = Coroutine.Wait.None;
                    Step(waiter);
                }
            }
            co.waiters.Clear();
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                co.waitFrame = Time.frameCount;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        co.wait = Coroutine.Wait.ScaledSeconds;
                        co.waitUntil = Time.timeAsDouble + w.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.done)
                        {
                            continue;
                        }
                        co.wait = Coroutine.Wait.OtherCoroutine;
                        other.waiters.Add(co);
                        return;
                    case AsyncOperation op:
                        co.wait = Coroutine.Wait.Operation;
                        co.operation = op;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        // After Update: yield null, WaitForSeconds, custom instructions, async operations.
        internal static void ResumeFrame()
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || co.waitFrame >= frame)
                {
                    continue;
                }
                bool ready = co.wait == Coroutine.Wait.NextFrame
                    || (co.wait == Coroutine.Wait.ScaledSeconds && Time.timeAsDouble >= co.waitUntil - TimeTolerance)
                    || (co.wait == Coroutine.Wait.Operation && co.operation.isDone);
                if (ready)
                {
                    co.wait = Coroutine.Wait.None;
                    Step(co);
                }
            }
        }

        internal static void ResumeFixed()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.FixedUpdate)
                {
                    co.wait = Coroutine.Wait.None;
                    Step(co);
                }
            }
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame)
                {
                    co.wait = Coroutine.Wait.None;
                    Step(co);
                }
            }
        }
    }
}
