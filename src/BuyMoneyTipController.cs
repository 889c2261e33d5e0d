/*
 * Shows the purchase-success dialog from a message's JSON data, with a base amount and an optional
 * extra gift amount. Create loads the prefab and calls Init, which stores both amounts. OnEnter
 * sends a sync request; its reply reaches SyncBasicOver, which reloads basic data, shows money
 * tips from the stored amounts and then closes the dialog.
 */
using UnityEngine;
using MiniJson;

/// <summary>
/// Buy Money Dialog.
/// </summary>
public class BuyMoneyTipController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Message/BuyMoneyTipPanel";
	private const string VALUE_FORMAT = "+ {0}";
	public Transform titleLabelTrans;
	public Transform enterLabelTrans;
	public Transform descLabelTrans;
	public Transform valueTrans;
	public Transform GiftvalueTrans;

	public GameObject doubleLabelObj;
	public GameObject ExtraGiftObj;

	private int deltaMoney_;
	/// <summary>
	/// Base amount; the gift part is deltaMoney_ minus this value.
	/// </summary>
	private int originDeltaMoney_;
	private bool isDouble_;

	public static BuyMoneyTipController Create(MsgInfo msg)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		BuyMoneyTipController bmtc = go.GetComponent<BuyMoneyTipController>();
		bmtc.Init(msg);

		return bmtc;
	}

	public void Init( MsgInfo msg )
	{
		JsonValue json = msg.GetData();
		deltaMoney_ = json.Get("deltaMoney").GetInt();
		originDeltaMoney_ = json.Get("orinalDeltaMoney").GetInt();

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_buy_money_title"),titleLabelTrans);

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_buy_money_success_notify"), descLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterLabelTrans);

		NGUIUtility.SetLabelText(string.Format(VALUE_FORMAT, originDeltaMoney_), valueTrans);

		// Only a positive difference shows a gift row. For example, deltaMoney 14000 and
		// orinalDeltaMoney 7000 show "+ 7000" as base and "+ 7000" as gift, while equal values
		// hide ExtraGiftObj.
		if(deltaMoney_ - originDeltaMoney_ > 0)
		{
			NGUIUtility.SetLabelText(string.Format(VALUE_FORMAT, deltaMoney_ - originDeltaMoney_), GiftvalueTrans);
		}
		else
		{
			NGUITools.SetActive (ExtraGiftObj, false);
		}

		NGUITools.SetActive(doubleLabelObj, false); 
	}

	public void OnEnter()
	{
		SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncBasicOver);
		SocketManager.GetInstance().Send( cmd );
	}

	private void SyncBasicOver(JsonValue json)
	{
		SignInInitManager.GetInstance().LoadBasicData(json);

		// Base and gift are added as separate tips, matching the split shown in the dialog.
		WeakTipManager.GetInstance().AddMoney(originDeltaMoney_);

		if(deltaMoney_ - originDeltaMoney_ > 0)
		{
			WeakTipManager.GetInstance().AddMoney(deltaMoney_ - originDeltaMoney_);
		}

		NavigatorManager.GetInstance().ShowFirstPayIcon();
		PlayerInfo.GetInstance().SetPromotion(false);

		MessageManager.GetInstance().ShowDialogMsg();
		// The next queued dialog is requested before this one closes. With more than two UIs open
		// it ends through EndWithMask, otherwise through End.
		if(UIManager.GetInstance().GetUICount() > 2)
		{	
			this.EndWithMask();
		}
		else
		{
			this.End();
		}
	}	
}
