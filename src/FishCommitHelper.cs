using UnityEngine;

/// <summary>
/// Sends a finished fishing round to the server: the coin scene (1) with command 22202, the
/// material scene (2) with 22203. The finish callback gets the reply whether the commit succeeded
/// or failed, so the caller can always close the round; a network error goes through the usual
/// retry handling instead.
/// </summary>
public class FishCommitHelper
{
	private FishInfo fishInfo_;
	private string userId_;
	private SystemDelegate.NetDelegate finishCallback_;

	public FishCommitHelper(FishInfo fishInfo, string userId)
	{
		fishInfo_ = fishInfo;
		userId_ = userId;
	}

	public void SetFinishCallback(SystemDelegate.NetDelegate finishCallback)
	{
		finishCallback_ = finishCallback;
	}

	/// <summary>
	/// With a null mono the reply is delivered even after the page that sent it is gone.
	/// </summary>
	public void Send(MonoBehaviour mono)
	{
		short code = GetCommandCode();
		SocketNetCommand command = mono == null
			? new SocketNetCommand(code, OnFinish, OnFinish)
			: new SocketNetCommand(mono, code, OnFinish, OnFinish);
		command.AddField("gpId", userId_);
		command.AddField("id", fishInfo_.GetId());
		command.AddField("sceneId", fishInfo_.GetSceneId());
		command.AddField("score", fishInfo_.GetScore());
		command.AddField("isNull", fishInfo_.IsNull() ? 1 : 0);
		command.AddField("fishes", fishInfo_.Save().Get("fishes"));
		SocketManager.GetInstance().Send(command);
	}

	private short GetCommandCode()
	{
		return fishInfo_.GetSceneId() == 2 ? NetProtocol.ON_NEW_FISH_COMMIT : NetProtocol.ON_FISH_COMMIT;
	}

	private void OnFinish(MiniJson.JsonValue json)
	{
		if (finishCallback_ != null)
		{
			finishCallback_(json);
		}
	}
}
