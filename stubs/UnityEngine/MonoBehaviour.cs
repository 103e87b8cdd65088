// Plain stand-in for the UnityEngine engine API: MonoBehaviour and its coroutines (yield null = next
// frame, WaitForSeconds = game time, CustomYieldInstruction, nested IEnumerator, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> running = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutine.Advance();
            if (!coroutine.done)
            {
                running.Add(coroutine);
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in running) c.done = true;
            running.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }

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

    // Polled once a frame, from the frame it is yielded, until keepWaiting turns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        double resumeAt = double.MinValue;
        int frame = -1;
        Coroutine waitingFor, waiter;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Runs the routine up to its next wait; a yielded IEnumerator runs nested inside it.
        internal void Advance()
        {
            if (done || !owner || !owner.gameObject.live)
            {
                done = true;
                return;
            }
            // Resumes at most once a frame (one started this frame goes on from the next).
            if (waitingFor != null && !waitingFor.done || Time.now < resumeAt || frame == Time.frameCount) return;
            frame = Time.frameCount;
            waitingFor = null;
            try
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case IEnumerator nested:
                            stack.Push(nested);
                            continue;
                        case WaitForSeconds wait:
                            resumeAt = Time.now + wait.seconds;
                            return;
                        case Coroutine other when !other.done:
                            waitingFor = other;
                            other.waiter = this;
                            return;
                        case Coroutine _:
                            continue;
                        default:
                            return;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
            owner.running.Remove(this);
            // A routine waiting for this one goes on in the same frame.
            waiter?.Advance();
        }
    }
}
