/// <summary>
/// Finishes a blocking socket request: after the base callbacks run, it hides the wait layer and
/// ends a guide step waiting on the network, but only once ExecutionManager reports no pending
/// task.
/// </summary>
public class BlockCallableHandler : SimpleCallableHandler {
    public BlockCallableHandler(SocketNetCommand command) : base(command) {
    }

    public override void SuccessCallback(NetResponse response) {
        base.SuccessCallback(response);

        FinalCallback();

        // Only a success also ends a guide step that waits for a successful reply; the failure
        // path never reaches this check.
        if (!ExecutionManager.GetInstance().HasTask() && GuideManager.GetInstance().IsWorking() && GuideManager.GetInstance().IsWaitNetSuccessAction()) {
            GuideManager.GetInstance().EndAction();
        }
    }

    public override void FailCallback() {
        base.FailCallback();
        FinalCallback();
    }

    public override void FinalCallback() {
        if (!ExecutionManager.GetInstance().HasTask()) {
            SocketManager.GetInstance().CloseWaitLayer();

            if (GuideManager.GetInstance().IsWorking() && GuideManager.GetInstance().IsWaitNetAction()) {
                GuideManager.GetInstance().EndAction();
            }
        }
    }
}
