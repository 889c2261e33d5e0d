/*
 * A thin wrapper around a TaskToolManager.TaskState: it forwards start, stop and pause calls and
 * re-raises the state's Finished event. Constructing one starts the coroutine unless autoStart is
 * false.
 */
using System.Collections;

public class Task {
  private TaskToolManager.TaskState task;
  public event FinishedHandler Finished;
 
  public delegate void FinishedHandler(bool manual);
 
  public Task(IEnumerator c, bool autoStart = true) {
    task = TaskToolManager.CreateTask(c);
    task.Finished += TaskFinished;
    if (autoStart) Start();
  }
 
  public bool Running {
    get { return task.Running; }
  }
 
  public bool Paused {
    get { return task.Paused; }
  }
 
  public void Start() { task.Start(); }
  public void Stop() { task.Stop(); }
  public void Pause() { task.Pause(); }
  public void Unpause() { task.Unpause(); }
 
  private void TaskFinished(bool manual) {
    // manual is true when Stop ended the task and false when the coroutine ran to its end.
    if (Finished != null) Finished(manual);
  }
}
