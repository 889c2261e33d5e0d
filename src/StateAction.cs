/// <summary>
/// Base for login states: OnEnter and OnUpdate are virtual hooks, and Update calls OnUpdate each
/// frame until StopUpdate clears isUpdate_.
/// </summary>
public class StateAction {
    protected bool isUpdate_ = true;
    public StateAction() {

    }

    public virtual void OnEnter() {
    }

    public void Update() {
        if (isUpdate_) {
            OnUpdate();    
        }
    }

    public virtual void OnUpdate() {

    }

    public void OnExit() {
    }

    public void StopUpdate() {
        isUpdate_ = false;
    }
}
