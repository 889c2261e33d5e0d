/*
 * Builds one reward row for a pay event. Create makes the row under the given parent and stores
 * the cell, then Init fills the title, diamond and reward slots. Refresh sets the button label
 * from the event's state and type. The owning panel calls Refresh again after any reward claim.
 */
using UnityEngine;

public class PayEventListItemController : ListItemController
{
	private static string GUI_PATH = "GUI/Shop/PayEventListItem";

	/// <summary>
	/// Number of reward slots. Rewards past the sixth are dropped by AddItem.
	/// </summary>
	private static int MAX_SLOT = 6;
	
	/// <summary>
	/// Index of the next free slot. It only grows, so each row is filled once, in Init.
	/// </summary>
	private int currentSloatIndex_ = 0;

	private PayEvent payEvent_;

	/// <summary>
	/// Stored from the panel. Nothing shown here invokes it.
	/// </summary>
	private SystemDelegate.VoidDelegate finalCallback_;

	public Transform titleTrans;
	
	public UISprite sptDiamond;

	public WidgetsSequence widgetsSequence;

	public GameObject[] slotObjs = new GameObject[MAX_SLOT];

	public Transform buttonLabel;

	private PayEventCell cell_;
	
	public static PayEventListItemController Create(PayEvent payEvent, SystemDelegate.VoidDelegate callback, PayEventCell cell, GameObject parent)
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(gameObject, parent);
		// Sets local z to -1 and keeps x and y as the prefab has them.
		gameObject.transform.localPosition = NGUIUtility.GetRefineVec(gameObject.transform.localPosition, Vector3Flag.z, -1f);
		PayEventListItemController item = gameObject.GetComponent<PayEventListItemController>();
		// cell_ must be set before Init, because Init ends with Refresh, and Refresh reads cell_
		// for SinglePay events.
		item.cell_ = cell;
		item.Init(payEvent, callback);
		return item;
	}
	
	private void Init(PayEvent payEvent, SystemDelegate.VoidDelegate callback)
	{
		payEvent_ = payEvent;
		finalCallback_ = callback;
		NGUIUtility.SetLabelText(payEvent_.GetName(), titleTrans);
		payEvent_.SetDiamondSpriteName(sptDiamond);
		if(!payEvent_.IsDiamondShow())
		{
			// With no diamond shown, the title moves to local x 0 in place of the spot beside the
			// icon.
			titleTrans.localPosition = NGUIUtility.GetRefineVec(titleTrans.localPosition, Vector3Flag.x, 0);
		}

		widgetsSequence.Refresh();

		// Slots fill in a fixed order: coin, money and physical power (each only if above zero),
		// then extra items. For example, coin, money and 5 extras give 7 candidates, and only the
		// first 6 are shown.
		if (payEvent_.GetReward().GetCoin() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Coin, payEvent_.GetReward().GetCoin()));
		}
		if (payEvent_.GetReward().GetMoney() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.Money, payEvent_.GetReward().GetMoney()));
		}
		if (payEvent_.GetReward().GetPhysicalPower() > 0)
		{
			AddItem(KnapsackItem.Create(KnapsackType.PhysicalPower, payEvent_.GetReward().GetPhysicalPower()));
		}
		if (payEvent_.GetReward().HasExtraItems())
		{
			foreach (KnapsackItem k in payEvent_.GetReward().GetItems())
			{
				AddItem(k);
			}
		}
		Refresh();
	}

	public void Refresh()
	{
		switch (payEvent_.GetState())
		{
		// A Specify event in state None leaves the button label as it was.
		case PayEventState.None:
			if(payEvent_.GetEventType() != PayEventType.Specify)
			{
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_not_reach_standard"), buttonLabel);
			}
			break;

		// Finish and End give the same text. Specify shows the event-over text. SinglePay shows a
		// count from cell_.GetHadSendNum over the event's low and high targets. Other types show a
		// plain sent text.
		case PayEventState.Finish:
			if(payEvent_.GetEventType() == PayEventType.Specify)
			{
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_event_over_send_gift"), buttonLabel);
			}
			else if(payEvent_.GetEventType() == PayEventType.SinglePay)
			{
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_had_send_gift_count"), cell_.GetHadSendNum(payEvent_.GetLowTargetValue(), payEvent_.GetUpTargetValue())), buttonLabel);
			}
			else
			{
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_had_send_gift"), buttonLabel);
			}
			break;

		case PayEventState.End:
			if(payEvent_.GetEventType() == PayEventType.Specify)
			{
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_event_over_send_gift"), buttonLabel);
			}
			else if(payEvent_.GetEventType() == PayEventType.SinglePay)
			{
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_had_send_gift_count"), cell_.GetHadSendNum(payEvent_.GetLowTargetValue(), payEvent_.GetUpTargetValue())), buttonLabel);
			}
			else
			{
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_had_send_gift"), buttonLabel);
			}
			break;
		}
	}
	
	private void AddItem(KnapsackItem k)
	{
		if (currentSloatIndex_ >= MAX_SLOT) return;
		// The slot is switched on before its StoryRewardController is initialised with the item.
		slotObjs[currentSloatIndex_].gameObject.active = true;
		slotObjs[currentSloatIndex_].GetComponent<StoryRewardController>().Init(k);
		currentSloatIndex_ ++;
		
	}
}
