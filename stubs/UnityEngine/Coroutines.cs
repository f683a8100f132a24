// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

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
        internal IEnumerator root;
        internal string methodName;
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

        public virtual void Reset()
        {
        }
    }

    // Waits unscaled (simulated real) seconds, counted from the first time it is checked.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double waitUntil = -1;

        public float waitTime { get; set; }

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

        public override void Reset()
        {
            waitUntil = -1;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    // Host-side: runs coroutines and Invoke timers for the frame loop.
    internal static class Coroutines
    {
        private sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float repeatRate;
        }

        // Frame times are floats, so a wait of 0.1 s over 0.02 s frames may land a hair short of its end.
        internal const double TimeTolerance = 1e-5;

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();

        internal static void Reset()
        {
            running.Clear();
            invocations.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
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
            Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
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

        // After Update: yield null, WaitForSeconds, custom instructions, async operations; then Invoke timers.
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
            foreach (Invocation inv in invocations.ToArray())
            {
                if (!invocations.Contains(inv) || Time.timeAsDouble < inv.due - TimeTolerance)
                {
                    continue;
                }
                if (Object.IsNull(inv.owner))
                {
                    invocations.Remove(inv);
                    continue;
                }
                if (inv.repeatRate > 0f)
                {
                    inv.due += inv.repeatRate;
                }
                else
                {
                    invocations.Remove(inv);
                }
                MethodInfo m = Messages.FindParameterless(inv.owner.GetType(), inv.methodName);
                if (m != null)
                {
                    Messages.Invoke(inv.owner, m, null);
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

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (Messages.FindParameterless(owner.GetType(), methodName) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invocations.Add(new Invocation { owner = owner, methodName = methodName, due = Time.timeAsDouble + time, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invocations.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invocations.Exists(i => i.owner == (object)owner && i.methodName == methodName);
        }
    }
}
