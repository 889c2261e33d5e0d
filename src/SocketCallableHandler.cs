/*
 * Routes the outcome of one socket request back to its SocketNetCommand. A reply whose code
 * matches the command passes its body on. A maintenance reply or a timeout becomes a made-up error
 * JSON instead. Both paths then run FinalCallback, which closes the wait layer and lets a waiting
 * guide step end once ExecutionManager has no tasks left.
 */
using UnityEngine;

public class SocketCallableHandler : NetCallableHandler{
    private SocketNetCommand command_;
    public SocketCallableHandler(SocketNetCommand command){
        this.command_ = command;
    }

    public void SuccessCallback(NetResponse response){
        // A reply with a different code that is not a maintenance notice gives the command no
        // response at all.
        if (command_.GetCommandCode() == response.Code) {
            command_.Response(response.Body);
        } else {
            if (response.Code == NetProtocol.ON_MAINTAIN) {
                Error("server_maintain");
            }
        }

        // The success-only guide check below runs after FinalCallback. A guide step waiting for a
        // successful reply therefore ends only on this path, never from FailCallback.
        FinalCallback();
        if (!ExecutionManager.GetInstance().HasTask()) {
            if (GuideManager.GetInstance().IsWorking()) {
                if (GuideManager.GetInstance().IsWaitNetSuccessAction()) {
                    GuideManager.GetInstance().EndAction();
                }
            }
        }
    }
    public void FailCallback(){
        BJDebug.Log("[SocketCallableHandler] FailCallback");
        Error("server_timeout");
        FinalCallback();
    }

    public void FinalCallback(){
        if (!ExecutionManager.GetInstance().HasTask()) {
            SocketManager.GetInstance().CloseWaitLayer();
            if (GuideManager.GetInstance().IsWorking ()) {
                if (GuideManager.GetInstance().IsWaitNetAction()) {
                    GuideManager.GetInstance().EndAction();
                }
            }
        } 
    }

    /// <summary>
    /// Builds a JSON holding the localized message under errorMsg and sc = -2000. It is fed to the
    /// command as though the server had sent it, so the command's normal response handling sees the
    /// error.
    /// </summary>
    private void Error(string errorStr){
        MiniJson.JsonValue jsonData = new MiniJson.JsonValue ();
        jsonData.Add ("errorMsg", LanguageManager.GetInstance ().GetText (errorStr));
        jsonData.Add ("sc", -2000);
        command_.Response (MiniJson.JsonUtility.ToString (jsonData));
        BJDebug.Log ("[SocketCallableHandler] net has a error: " + errorStr);
    }
}
