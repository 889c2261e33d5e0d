/*
 * Builds one row for claiming a friend's PP gift. Create instantiates the prefab, parents it and
 * calls Init, which fills the name, icon, level and button labels. A tap sends a claim request
 * with the gift's ID. On success the row hides itself and passes the server's remaining count to
 * the owner's callback.
 */
using UnityEngine;

public class FriendReceivePPItem : MonoBehaviour
{
	public Transform iconTrans;
	public Transform nameTrans;
	public Transform levelTrans;
	public Transform receiveTrans;

	private ReceivePPInfo receiveInfo_;
	/// <summary>
	/// Remaining claims. Create seeds it, and each successful claim replaces it with the server's
	/// value. Zero or less blocks the request locally without contacting the server.
	/// </summary>
	private int availableCount_ = 0;

	/// <summary>
	/// Joins the localized label and the level with no separator, so a label "L" and level 12 give
	/// "L12".
	/// </summary>
	private static string LEVEL_FORMAT = "{0}{1}";

	public ReceiveDelegate callBack_ = null; 

	public delegate void ReceiveDelegate(int count,int canReceivePp);

	public static FriendReceivePPItem Create(ReceivePPInfo receiveInfo,GameObject preObj,GameObject parent,ReceiveDelegate callBack,int availableCount)
	{
		GameObject obj = Instantiate(preObj) as GameObject;
		NGUIUtility.SetParent(obj,parent);

		FriendReceivePPItem contrl = obj.GetComponent<FriendReceivePPItem>();
		contrl.Init(receiveInfo,callBack,availableCount);
		return contrl;
	}

	private void Init(ReceivePPInfo receiveInfo,ReceiveDelegate callBack,int availableCount)
	{
		receiveInfo_ = receiveInfo;
		callBack_ = callBack;
		availableCount_ = availableCount;
		NameIconHelper.GetInstance().SetName(receiveInfo_.GetName(),receiveInfo_.GetNobilityLevel(),nameTrans);
		NGUIUtility.SetPlayerIcon(iconTrans,receiveInfo_.GetIcon());

		string levelLabel = LanguageManager.GetInstance().GetText("dialog_label_level");
		NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT,levelLabel,receiveInfo_.GetLevel()),levelTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"),receiveTrans);
	}

	public void OnReceiveOnePP()
	{
		if(availableCount_ <=0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_receive_count"));
			return;
		}
		SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_RECEIVE_FRIEND_PP_ONE,ReceiveOnePPSuccess,ReceiveOnePPFail);
		command.AddField("id", receiveInfo_.GetID());
		SocketManager.GetInstance().Send(command);
	}

	private void ReceiveOnePPSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData,true);
		// The server's count overwrites the local one, so the callback below receives the value
		// the server returned rather than a local decrement.
		availableCount_ = jsonData.Get("availableCount").GetInt();
		int costPp = jsonData.Get("canRecvPp").GetInt();
		int countPp = jsonData.Get("canPresentBack").GetInt();
		if(countPp >0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_presentback_success"));
		}
		else
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_presentback_fail"));
		}

		RedTipManager.GetInstance ().ResetRecvPpRed ();

		// The row is only deactivated, not destroyed, and the callback still runs afterwards with
		// the new count and the canRecvPp value.
		End();

		if(callBack_ !=null)
		{
			callBack_(availableCount_,costPp);
		}
	
	}

	private void ReceiveOnePPFail(MiniJson.JsonValue jsonData)
	{
		int statusCode = NetUtility.GetStatusCode(jsonData);
		// Only this status code shows a tip; any other failure leaves the row as it was with no
		// feedback.
		if(statusCode == 8303)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_receive_count"));
		}
	}

	public void End()
	{
		NGUITools.SetActive(this.gameObject,false);
	}
}
