// Stand-in for Unity's player loop (no Unity type of this name): host API that runs one frame at a time, in Unity's order.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>host API: the frame loop. The host calls Frame(); nothing advances time otherwise.</summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly List<Action> s_deferred = new List<Action>();
        private static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        internal static int s_phaseSerial;

        /// <summary>host API: set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// host API: runs one frame of 1/60 s: Start for new scripts, the fixed steps (FixedUpdate, Physics.Simulate,
        /// WaitForFixedUpdate), deferred actions, Start, Update, coroutines, Invoke timers, LateUpdate,
        /// WaitForEndOfFrame, then the pending Destroys.
        /// </summary>
        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            RunStarts();

            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-9 && Time.fixedDeltaTime > 0f)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb._onEnabled && mb._started && !mb._destroyed)
                    {
                        mb.Call(mb.messages.FixedUpdate);
                    }
                }
                try
                {
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                TickCoroutines(Coroutine.Phase.Fixed);
                Time.s_inFixedStep = false;
            }

            List<Action> deferred = new List<Action>(s_deferred);
            s_deferred.Clear();
            foreach (Action action in deferred)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            RunStarts();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb._onEnabled && mb._started && !mb._destroyed)
                {
                    mb.Call(mb.messages.Update);
                }
            }
            TickCoroutines(Coroutine.Phase.Update);
            RunInvokes();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb._onEnabled && mb._started && !mb._destroyed)
                {
                    mb.Call(mb.messages.LateUpdate);
                }
            }
            TickCoroutines(Coroutine.Phase.EndOfFrame);
            RunDestroys();

            s_behaviours.RemoveAll(mb => mb._destroyed);
            s_coroutines.RemoveAll(c => c.done);
        }

        /// <summary>host API (also used by Animator): runs the action at the start of the next frame, after the fixed steps.</summary>
        public static void Defer(Action action)
        {
            s_deferred.Add(action);
        }

        /// <summary>
        /// host API: a fresh start in the same process: every object destroyed (without messages), scenes,
        /// time, input, resources, screen settings and the PlayerPrefs cache cleared, the random state seeded anew.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                foreach (Component c in go.components)
                {
                    c._destroyed = true;
                }
                go._destroyed = true;
            }
            GameObject.s_all.Clear();
            Transform.s_roots.Clear();
            foreach (Coroutine c in s_coroutines)
            {
                c.done = true;
            }
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_deferred.Clear();
            s_destroys.Clear();
            QuitRequested = false;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Cursor.visible = true;
            Random.InitState(0);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb._onEnabled && !mb._started && !mb._destroyed)
                {
                    mb.RunStart();
                }
            }
        }

        private static void TickCoroutines(Coroutine.Phase phase)
        {
            s_phaseSerial++;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                c.Tick(phase);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(invocation) || Time.frameCount <= invocation.frame || Time.s_time + 1e-6 < invocation.at)
                {
                    continue;
                }
                MonoBehaviour owner = invocation.owner;
                if (owner._destroyed)
                {
                    s_invokes.Remove(invocation);
                    continue;
                }
                if (invocation.repeatRate > 0f)
                {
                    invocation.at += invocation.repeatRate;
                    invocation.frame = Time.frameCount;
                }
                else
                {
                    s_invokes.Remove(invocation);
                }
                var method = MonoBehaviour.FindMethod(owner.GetType(), invocation.method, false);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + invocation.method + " couldn't be called.");
                }
                owner.Call(method);
            }
        }

        /// <summary>Destroys what is due (Destroy called this frame, or a delay that has run out), until nothing is left.</summary>
        private static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_destroys.Count; i++)
                {
                    if (s_destroys[i].Value <= Time.s_time + 1e-6)
                    {
                        due.Add(s_destroys[i].Key);
                        s_destroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    Object.DestroyNow(obj);
                }
            }
        }

        /// <summary>A pending Invoke or InvokeRepeating.</summary>
        internal sealed class Invocation
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public readonly float repeatRate;
            public double at;
            public int frame;

            public Invocation(MonoBehaviour owner, string method, float delay, float repeatRate)
            {
                this.owner = owner;
                this.method = method;
                this.repeatRate = repeatRate;
                at = Time.Now + delay;
                frame = Time.frameCount;
            }
        }
    }
}
