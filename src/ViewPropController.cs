using MiniJson;
using UnityEngine;

/// <summary>
/// The battle stats the player is registered with in the budo tournament (reply of 24001). The
/// update button registers the current stats again (24004), which moves the update time. Closing
/// calls the finish callback.
/// </summary>
public class ViewPropController : UIComponent
{
	private const string GUI_PATH = "GUI/Budo/ViewPropPanel";

	public PropView propView;

	private SystemDelegate.VoidDelegate finishCallback_;

	public static ViewPropController Create(JsonValue json)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		ViewPropController controller = obj.GetComponent<ViewPropController>();
		controller.Init(json);
		return controller;
	}

	public void Init(JsonValue json)
	{
		BattleInfo info = new BattleInfo();
		info.Init(json);
		propView.Refresh(info);
	}

	public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback)
	{
		finishCallback_ = finishCallback;
	}

	public void OnUpdate()
	{
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_UPDATE_ATTR, OnUpdateSuccess);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(command);
	}

	private void OnUpdateSuccess(JsonValue json)
	{
		long updatedAt = json.Get("updatedAt").GetLong();
		if (updatedAt != 0)
		{
			BudoManager.GetInstance().SetUpdateAt(updatedAt);
		}
		Init(json);
	}

	public void OnClose()
	{
		End();
		if (finishCallback_ != null)
		{
			finishCallback_();
		}
	}
}
