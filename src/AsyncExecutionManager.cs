/// <summary>
/// Non-blocking request executor: tasks run concurrently; delivery as in ExecutionManager.
/// </summary>
public class AsyncExecutionManager : ExecutionManager
{
    private static AsyncExecutionManager instance_;

    private AsyncExecutionManager() : base(int.MaxValue) {
    }

    public static new AsyncExecutionManager GetInstance() {
        if(instance_ == null) {
            instance_ = new AsyncExecutionManager();
        }
        return instance_;
    }
}
