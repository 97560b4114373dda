/*
 * Runs long jobs written as iterators one slice at a time, within a per-frame time budget. AddTask
 * and ScheduleTask wrap an operation whose delegate target is a MonoBehaviour in a GameTask and
 * queue it. Each frame, Update starts a coroutine that, at end of frame, moves queued tasks into
 * the active list and steps them. The budget is measured by a stopwatch restarted in the first
 * FixedUpdate of each frame, and a task past its maxTime runs to the end whatever the budget.
 * Finished repeating tasks are queued again with their period as the new delay, and tasks whose
 * object has been destroyed are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameTaskManager : Manager<GameTaskManager> {
    /// <summary>
    /// Each yield marks a point where the work may pause until a later frame.
    /// </summary>
    public delegate IEnumerable Operation ();

    /// <summary>
    /// Budget in milliseconds, measured from the stopwatch start, after which due tasks may pause.
    /// </summary>
    public float maxFrameMS = 15f;
    public int taskCount;
    public float lastFrameTime;
    /// <summary>
    /// When set, AddTask runs each task to completion on the spot; ScheduleTask ignores this flag.
    /// </summary>
    public bool executeImmediate;

    [System.NonSerialized]
    private Stopwatch stopwatch;

    private class GameTask {
        public float startDelay;
        public float maxTime;
        /// <summary>
        /// Accumulates unscaled real seconds since the task was queued, so tasks keep aging while
        /// the game is paused.
        /// </summary>
        public float elapsed;
        public bool done;
        public GameObject invoker;
        public float period;
        public bool repeat;

        private IEnumerator enumerator;
        private Operation operation;

        public GameTask(Operation op, GameObject invoker, float startDelay = 0f, float maxTime = 1f, float period = 1f, bool repeat = false) {
            this.operation = op;
            // The operation is called here to get its enumerator; for an iterator method, the body
            // runs only as Step advances it.
            this.enumerator = op().GetEnumerator();
            this.startDelay = startDelay;
            this.maxTime = maxTime;
            this.invoker = invoker;
            this.period = period;
            this.repeat = repeat;
            this.elapsed = 0f;
        }

        public Operation Operation => operation;

        /// <summary>
        /// Advances to the next yield, returning false and marking the task done when the sequence
        /// ends.
        /// </summary>
        public bool Step() {
            if(enumerator.MoveNext()) {
                return true;
            }
            done = true;
            return false;
        }

        public override string ToString() {
            return "GameTask " + operation.Method + " on " + operation.Target;
        }
    }

    private List<GameTask> tasks = new List<GameTask>();
    private List<GameTask> pending = new List<GameTask>();

    public static void AddTask(Operation todo, float delay = 0f, float maxTime = 1f) {
        // Only delegates whose target is a MonoBehaviour are accepted, because that object's
        // GameObject decides when the task is cancelled; static methods have a null target and are
        // rejected.
        object target = todo.Target;
        if (target is MonoBehaviour)
        {
            var go = (target as MonoBehaviour).gameObject;
            var task = new GameTask(todo, go, delay, maxTime);
            
            if (Instance.executeImmediate)
            {
                while (task.Step()) ;
            }
            else
            {
                Instance.pending.Add(task);
            }
        }
        else
        {
            Debug.LogError("The target of a GameTask must be a Monobehaviour");
        }
    }

    public static void ScheduleTask(Operation todo, float period, float initialDelay, float maxTime = 1f) {
        object target = todo.Target;
        if (target is MonoBehaviour)
        {
            var go = (target as MonoBehaviour).gameObject;
            var task = new GameTask(todo, go, initialDelay, maxTime, period, true);
            Instance.pending.Add(task);
        }
        else
        {
            Debug.LogError("The target of a GameTask must be a Monobehaviour");
        }
    }

    void RepeatTask(GameTask task) {
        // The new GameTask calls the operation again for a fresh enumerator and waits one period
        // before starting.
        var newTask = new GameTask(task.Operation, task.invoker, task.period, task.maxTime, task.period, true);
        Instance.pending.Add(newTask);
    }

    public static void Clear() {
        Instance.tasks.Clear();
        Instance.pending.Clear();
    }

     private void Awake() {
        stopwatch = new System.Diagnostics.Stopwatch();
    }

    private static int currentFrame = 0;
    private static float currentFrameStart = 0.0f;

    void FixedUpdate()
    {
        if(stopwatch == null)
        {
            Debug.LogWarning("No stopwatch, skipping");
            return;
        }
        // Restarted only on the first FixedUpdate of a frame; in a frame with no FixedUpdate, the
        // stopwatch and frame start keep counting from an earlier frame.
        if(currentFrame != Time.frameCount) {
            currentFrame = Time.frameCount;
            currentFrameStart = Time.realtimeSinceStartup;
            stopwatch.Reset();
            stopwatch.Start();
        }
    }

    void Update()
    {
        // A new coroutine starts each frame, so tasks run once per frame after rendering.
        StartCoroutine(EndOfFrame());
    }

    IEnumerator EndOfFrame() {
        yield return new WaitForEndOfFrame();
        float preTasks = Time.realtimeSinceStartup - currentFrameStart; 
        RunTasks();
        float postTasks = Time.realtimeSinceStartup - currentFrameStart;
        this.lastFrameTime = postTasks;
        var gameTaskTime = postTasks - preTasks;
        // Warns when the tasks alone took more than half a second.
        if (gameTaskTime > 0.5f)
        {
            Warn("GameTasks took " + gameTaskTime);
        }
    }

    void RunTasks() {
        // Tasks queued while RunTasks is running, including repeats, stay pending until the next
        // frame.
        tasks.AddRange(pending);
        pending.Clear();
        foreach(var task in tasks) {
            // A destroyed GameObject compares equal to null, so its task is marked done without
            // running and is removed during cleanup.
            if(task.invoker == null) {
                // the invoked monobehaviour has been destroyed. Cancel this task
                task.done = true;
                continue;
            }
            task.elapsed += Time.unscaledDeltaTime;
            // if we are out of time for this frame, we must at least run
            // any overdue tasks
            if(stopwatch.ElapsedMilliseconds > maxFrameMS) {
                // Over budget, only tasks past both their delay and their maxTime run, and they
                // run to completion. For example, with maxTime 1, a task at elapsed 0.4 waits,
                // while one at 1.2 finishes.
                if(task.elapsed > task.startDelay && task.elapsed > task.maxTime) {
                    while(task.Step());
                }
                continue;
            }
            // if this task is due, run it until it runs out of time
            if(task.elapsed >= task.startDelay) {
                while(task.Step()) {
                    if(stopwatch.ElapsedMilliseconds > maxFrameMS) {
                        // Pauses only while the task is still under its maxTime; a task at or past
                        // maxTime keeps stepping to the end even over budget.
                        if(task.elapsed < task.maxTime) {
                            // if we are not out of time, we can let this task pause
                            break;
                        }
                    }
                }
            }
        }
        // cleanup
        for(int i = tasks.Count-1; i >= 0; --i) {
            // Iterating from the end lets RemoveAt run without shifting entries still to be
            // visited.
            var task = tasks[i];
            if(task.done) {
                // Repeating tasks are queued again only while their object still exists.
                if(task.repeat && task.invoker != null) {
                    // is a repeating task
                    RepeatTask(task);
                }
                tasks.RemoveAt(i);
            }
        }

        taskCount = tasks.Count;
        if (taskCount > 200)
        {
            Warn("Task count: " + taskCount);
        }
    }

    void Warn(string message) {
        Debug.LogWarning(message);
    }
}
