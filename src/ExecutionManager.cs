/*
 * Tasks queued by SubmitAndManage go into a locked list, and StartPending hands up to maxRunning_
 * of them, in list order, to the thread pool. Run awaits the call there and puts the task on a
 * concurrent queue. Each frame, the hidden Pump drains that queue for every registered executor on
 * the main thread. A task still in the list is removed, the next ones are started, and then its
 * handler is called.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blocking request executor: tasks run one at a time in submission order, their I/O on a worker
/// thread; each finished task is removed and then gets exactly one SuccessCallback or FailCallback,
/// on the main thread from a hidden object's Update.
/// </summary>
public class ExecutionManager
{
    private static ExecutionManager instance_;
    /// <summary>
    /// Each constructor adds its executor here. The Pump reads the list every frame.
    /// </summary>
    private static readonly List<ExecutionManager> executors_ = new List<ExecutionManager>();
    private static GameObject pumpObject_;

    private class NetTask
    {
        public NetCallable callable;
        public NetCallableHandler handler;
        /// <summary>
        /// This is set under the tasks_ lock. It makes sure a task is handed to a worker only once,
        /// however often StartPending runs.
        /// </summary>
        public bool started;
        /// <summary>
        /// This stays null when CallAsync throws, which makes Update call FailCallback.
        /// </summary>
        public NetResponse response;
    }

    private readonly int maxRunning_;
    private readonly List<NetTask> tasks_ = new List<NetTask>();
    /// <summary>
    /// Worker threads enqueue here and only the main-thread Update dequeues, so no lock is needed.
    /// </summary>
    private readonly ConcurrentQueue<NetTask> finished_ = new ConcurrentQueue<NetTask>();

    protected ExecutionManager(int maxRunning) {
        maxRunning_ = maxRunning;
        lock(executors_) {
            executors_.Add(this);
        }
    }

    public static ExecutionManager GetInstance() {
        if(instance_ == null) {
            instance_ = new ExecutionManager(1);
        }
        return instance_;
    }

    public void Init() {
        EnsurePump();
    }

    /// <summary>
    /// Drops queued and running tasks without callbacks; answers still on their way are ignored.
    /// </summary>
    public void Clear() {
        lock(tasks_) {
            tasks_.Clear();
        }
    }

    public void ClearAllTasks() {
        Clear();
    }

    public bool HasTask() {
        lock(tasks_) {
            return tasks_.Count > 0;
        }
    }

    public void SubmitAndManage(NetCallable callable, NetCallableHandler handler) {
        EnsurePump();
        NetTask task = new NetTask();
        task.callable = callable;
        task.handler = handler;
        lock(tasks_) {
            tasks_.Add(task);
            StartPending();
        }
    }

    private void StartPending() {
        // The callers hold the tasks_ lock. The first maxRunning_ entries count as running whether
        // or not they are started. For example, with a limit of 1 and tasks A (started) and B: A
        // makes running 1, so the loop returns before B.
        int running = 0;
        foreach(NetTask task in tasks_) {
            if(running >= maxRunning_) {
                return;
            }
            if(!task.started) {
                task.started = true;
                System.Threading.Tasks.Task.Run(() => Run(task));
            }
            running++;
        }
    }

    private async System.Threading.Tasks.Task Run(NetTask task) {
        try {
            task.response = await task.callable.CallAsync();
        } catch(System.Exception e) {
            Debug.Log("[ExecutionManager] request " + task.callable.GetRequest().Code + " failed: " + e.Message);
        }
        finished_.Enqueue(task);
    }

    /// <summary>
    /// Main thread: delivers the finished tasks.
    /// </summary>
    public void Update() {
        NetTask task;
        while(finished_.TryDequeue(out task)) {
            lock(tasks_) {
                // A task dropped by Clear is gone from the list, so its late answer is skipped
                // with no callback.
                if(!tasks_.Remove(task)) {
                    continue;
                }
                StartPending();
            }
            // Callbacks run after the lock is released, so handler code never runs while tasks_ is
            // held.
            if(task.response != null) {
                task.handler.SuccessCallback(task.response);
            } else {
                task.handler.FailCallback();
            }
        }
    }

    private static void EnsurePump() {
        if(pumpObject_ == null) {
            pumpObject_ = new GameObject("_NetExecutionPump");
            pumpObject_.hideFlags = HideFlags.HideInHierarchy;
            pumpObject_.AddComponent<Pump>();
            // This keeps the pump, and with it every executor's delivery, alive across scene
            // loads.
            Object.DontDestroyOnLoad(pumpObject_);
        }
    }

    private class Pump : MonoBehaviour
    {
        private void Update() {
            ExecutionManager[] executors;
            lock(executors_) {
                // The list is copied under the lock, so executors created during a callback don't
                // change the list being iterated.
                executors = executors_.ToArray();
            }
            foreach(ExecutionManager executor in executors) {
                executor.Update();
            }
        }
    }
}
