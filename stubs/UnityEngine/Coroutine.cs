// Stand-in for Unity's UnityEngine.Coroutine: a running routine of a MonoBehaviour, resumed by EngineLoop.Frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        /// <summary>The points of a frame where waiting coroutines are resumed.</summary>
        internal enum Phase { Fixed, Update, EndOfFrame }

        private enum Wait { NextFrame, Seconds, Realtime, Fixed, EndOfFrame, Condition }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private List<Coroutine> _waiters;
        private Wait _wait;
        private object _on;
        private double _until;
        private int _frame;
        private int _serial;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            _stack.Push(routine);
        }

        /// <summary>Resumes the coroutine if what it waits for has come in this phase; stops it if its object is gone or inactive.</summary>
        internal void Tick(Phase phase)
        {
            if (done)
            {
                return;
            }
            if (owner._destroyed || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            bool ready;
            try
            {
                ready = Ready(phase);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return;
            }
            if (ready)
            {
                Step();
            }
        }

        private bool Ready(Phase phase)
        {
            bool nextFrame = phase == Phase.Update && Time.frameCount > _frame;
            switch (_wait)
            {
                case Wait.NextFrame:
                    return nextFrame;
                case Wait.Seconds:
                    return nextFrame && Time.s_time + 1e-6 >= _until;
                case Wait.Realtime:
                    return nextFrame && Time.s_unscaledTime + 1e-6 >= _until;
                case Wait.Condition:
                    return nextFrame && !Waiting(_on);
                case Wait.Fixed:
                    return phase == Phase.Fixed && _serial < EngineLoop.s_phaseSerial;
                default:
                    return phase == Phase.EndOfFrame && _serial < EngineLoop.s_phaseSerial;
            }
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested, at once.</summary>
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (owner._destroyed || !owner.gameObject.activeInHierarchy)
                {
                    done = true; // its object went away while it ran
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Finish();
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                SetWait(yielded);
                bool waiting;
                try
                {
                    waiting = yielded is AsyncOperation || !(_wait == Wait.Condition) || Waiting(yielded);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!waiting)
                {
                    continue; // a condition already met does not wait
                }
                if (yielded is Coroutine awaited)
                {
                    (awaited._waiters ?? (awaited._waiters = new List<Coroutine>())).Add(this);
                }
                return;
            }
        }

        /// <summary>Ends the routine; coroutines that yielded this one go on at once.</summary>
        private void Finish()
        {
            done = true;
            if (_waiters == null)
            {
                return;
            }
            foreach (Coroutine waiter in _waiters)
            {
                if (!waiter.done && ReferenceEquals(waiter._on, this) && !waiter.owner._destroyed && waiter.owner.gameObject.activeInHierarchy)
                {
                    waiter.Step();
                }
            }
            _waiters = null;
        }

        private void SetWait(object yielded)
        {
            _on = yielded;
            _frame = Time.frameCount;
            _serial = EngineLoop.s_phaseSerial;
            switch (yielded)
            {
                case WaitForSeconds w:
                    _wait = Wait.Seconds;
                    _until = Time.Now + w.seconds;
                    break;
                case WaitForSecondsRealtime w:
                    _wait = Wait.Realtime;
                    _until = Time.s_unscaledTime + w.seconds;
                    break;
                case WaitForFixedUpdate _:
                    _wait = Wait.Fixed;
                    break;
                case WaitForEndOfFrame _:
                    _wait = Wait.EndOfFrame;
                    break;
                case WaitUntil _:
                case WaitWhile _:
                case Coroutine _:
                case AsyncOperation _:
                    _wait = Wait.Condition;
                    break;
                default:
                    _wait = Wait.NextFrame;
                    break;
            }
        }

        private static bool Waiting(object on)
        {
            switch (on)
            {
                case WaitUntil w:
                    return !w.predicate();
                case WaitWhile w:
                    return w.predicate();
                case Coroutine c:
                    return !c.done;
                case AsyncOperation a:
                    return !a.isDone;
                default:
                    return false;
            }
        }
    }
}
