/*
 * Buffers server messages and shows them one at a time as tips or dialogs while display is
 * enabled. AddMsgs and AddMsg sort each message by type into the tip queue, the dialog queue, the
 * level-up list or the guide queue. UpdateMsg starts a tip or dialog when none is running. Each
 * shown tip or dialog calls ShowTipMsg or ShowDialogMsg again when it finishes, so the queues
 * drain in a chain. Dialog order is queued dialogs first, then the newest level-up, then a guide,
 * then the one-shot dialog callback.
 */
using System.Collections.Generic;
using System.Collections;
using MiniJson;
using System;
using UnityEngine;

/// <summary>
/// Message manager.
/// </summary>
public class MessageManager : MonoBehaviour
{
	/// <summary>
	/// Set by Awake, so GetInstance returns null until an instance has awoken. A second instance
	/// logs an error and replaces the first.
	/// </summary>
	private static MessageManager instance_;

	/// <summary>
	/// These flags mark a tip or dialog in progress; while a flag is set, UpdateMsg starts nothing
	/// new on that channel.
	/// </summary>
	private bool isTipWorking_;
	private bool isDialogWorking_;
	/// <summary>
	/// While false, UpdateMsg, ShowTipMsg and ShowDialogMsg return without showing anything, but
	/// AddMsg still queues.
	/// </summary>
	private bool isDisplay_;

	private Queue<MsgInfo> tipMsgQueue_ = new Queue<MsgInfo>();
	private Queue<MsgInfo> dialogMsgQueue_ = new Queue<MsgInfo>();
	/// <summary>
	/// Only the newest entry is ever shown; ShowLevelUpDialog clears the rest.
	/// </summary>
	private List<MsgInfo> levelUpMsgList = new List<MsgInfo> ();
	private Queue<MsgInfo> guideMsgList = new Queue<MsgInfo>();
	private SystemDelegate.VoidDelegate dialogMsgCallback_;

	public void Awake()
	{
		if( instance_ )
		{
			BJDebug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static MessageManager GetInstance()
	{
		return instance_;
	}

	public void InitConfig ()
	{
		// Times Init and logs the seconds only in develop mode.
		System.TimeSpan start = new System.TimeSpan(System.DateTime.Now.Ticks);
		
		Init ();
		
		System.TimeSpan end = new System.TimeSpan(System.DateTime.Now.Ticks);
		
		System.TimeSpan sp = end.Subtract(start).Duration();
		
		string can = sp.TotalSeconds.ToString();
		if (SystemConstant.DEVELOP_MODE)
		{
			BJDebug.Log(GetType().Name + " : " + can);        
		}
		
	}

	//测试消息中心
	private void TestTip()
	{
		// Builds ten horn messages, alternately long and short, to exercise the tip queue.
		JsonValue json = JsonValue.Array();
		for(int i=0; i<10; ++i)
		{
			JsonValue value = JsonValue.Object();
			value.Add("type", (int)MsgInfo.MsgType.HornMsg);
			if(i%2 == 0)
			{			
				value.Add("msg","Test msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalbaTest msg balabalba " + i);
			}
			else
			{			
				value.Add("msg","Test msg balabalba " + i)		;
			}
			json.Add(value);
		}
		GetInstance().AddMsgs(json);
	}

	//测试升级
	private void TestDialog()
	{
		// Builds one level-up message with sample stats and a new skill to exercise the level-up
		// dialog.
		JsonValue json = JsonValue.Array();
		JsonValue value = JsonValue.Object();
		value.Add("type", (int)MsgInfo.MsgType.LevelUp);
		value.Add("hp1", 100);
		value.Add("hp2", 200);
		value.Add("attack1", 50);
		value.Add("attack2", 200);
		value.Add("armor1", 40);
		value.Add("armor2", 60);
		value.Add("motion1", 60);
		value.Add("motion2", 60);
		value.Add("pp1", 60);
		value.Add("pp2", 90);
		value.Add("newSkill", 2);
		value.Add("isOpenCabinGroup", true);
		json.Add(value);
		GetInstance().AddMsgs(json);
	}

	//测试第一次充值成功
	private void TestBuyMoneyDialog()
	{
		// deltaMoney exceeds orinalDeltaMoney here, so the purchase dialog shows a gift row.
		JsonValue json = JsonValue.Array();
		JsonValue value = JsonValue.Object();
		value.Add("type", (int)MsgInfo.MsgType.BuyMoney);
		value.Add("orderNo", "1234567");
		value.Add("deltaMoney", 14000);
		value.Add("orinalDeltaMoney", 7000);
		json.Add(value);
		GetInstance().AddMsgs(json);
	}

	public void Init()
	{
	}

	public void EnableDisplay()
	{
		isDisplay_ = true;
	}

	public void DisableDisplay()
	{
		isDisplay_ = false;
		// The tip flag is cleared so that after EnableDisplay the next UpdateMsg restarts tips;
		// the dialog flag is kept.
		isTipWorking_ = false;
	}

	public void Clear()
	{
		// Drops every pending message; the working flags and the dialog callback keep their
		// values.
		isDisplay_ = false;

		dialogMsgQueue_.Clear();
		tipMsgQueue_.Clear();
		levelUpMsgList.Clear();
		guideMsgList.Clear();
	}

	public void AddMsgs( JsonValue json )
	{
		// A null payload adds nothing; otherwise each array element goes through AddMsg in order.
		if( json.IsNull() )
		{
			return;
		}

		for( int i = 0; i < json.GetLength(); i++ )
		{
			AddMsg( json.Get(i));
		}
	}

	public void AddMsg( JsonValue json )
	{
		MsgInfo msg = new MsgInfo();
		msg.Init( json );
		// A level-up also counts as a dialog, so it is excluded here and taken by its own branch.
		// Types matched by none of the branches, such as Friend or Society, are dropped.
		if( msg.IsDialog() && !msg.IsLevelUp() )
		{
			dialogMsgQueue_.Enqueue( msg );
		}
		else if( msg.IsTip() )
		{
			tipMsgQueue_.Enqueue( msg );
		}
		else if(msg.IsDialog() && msg.IsLevelUp())
		{
			int level = msg.GetData().Get("level").GetInt();
			// A level the player already saw is not queued; HandleDialogMsg checks again at show
			// time.
			if(!PlayerInfo.GetInstance().WasLevelUp(level))
			{
				levelUpMsgList.Add(msg);
			}
		}
		else if(msg.IsGuide())
		{
			guideMsgList.Enqueue( msg );
		}
	}

	public void UpdateMsg()
	{
		if( !isDisplay_ )
		{
			return;
		}

		// Dialog is tried before tip, and both may start in the same call.
		if( !isDialogWorking_ )
		{
			ShowDialogMsg();
		}


		if( !isTipWorking_ )
		{
			ShowTipMsg();
		}
	}

	public void ShowTipMsg()
	{
		if( !isDisplay_ )
		{
			return;
		}

		if( tipMsgQueue_.Count <= 0 )
		{
			isTipWorking_ = false;
			return;
		}

		// Set before the tip is created so UpdateMsg does not start another. The tip's callback
		// ShowTipMsg shows the next tip or clears the flag on an empty queue.
		isTipWorking_ = true;

		MsgInfo msg = tipMsgQueue_.Dequeue();
		if(msg.IsHornMsg())
		{
			HornTipController.Create(msg.GetContent(), ShowTipMsg);
		}
		else if( msg.IsArenaInfo() )
		{
			// Arena info tips are dequeued without being shown; the next UpdateMsg starts the
			// following tip.
			isTipWorking_ = false;
			return;
		}
		else
		{
			// System, WorldRob and Recipe tips use the top tip panel.
			TopTipController.Create(msg.GetContent(), ShowTipMsg );				
		}
	}

	public void SetDialogMsgCallback(SystemDelegate.VoidDelegate callback)
	{
		dialogMsgCallback_ = callback;
	}

	public void ShowDialogMsg()
	{
		if( !isDisplay_ )
		{
			return;
		}

		if( dialogMsgQueue_.Count <= 0 )
		{
			// With no queued dialog, the newest level-up comes next, then a guide. Only when both
			// are empty does the callback run and the dialog flag clear.
			if(ShowLevelUpDialog())
			{
				return;
			}

			if(ShowGuideDialog())
			{
				return;
			}
 
			if(dialogMsgCallback_ != null)
			{
				dialogMsgCallback_();
				// Cleared after one call, so SetDialogMsgCallback must be called again for each
				// wait.
				dialogMsgCallback_ = null;
			}

			isDialogWorking_ = false;
			return;
		}

		isDialogWorking_ = true;

		// The flag stays set until a later ShowDialogMsg finds everything empty; dialog
		// controllers call ShowDialogMsg when they close.
		HandleDialogMsg(dialogMsgQueue_.Dequeue());
	}

	public bool ShowLevelUpDialog()
	{
		if(levelUpMsgList.Count > 0)
		{
			isDialogWorking_ = true;
			// For example, level-ups for 5, 6 and 7 added in that order show only the dialog for
			// 7.
			HandleDialogMsg(levelUpMsgList[levelUpMsgList.Count - 1]);
			levelUpMsgList.Clear();
			return true;
		}

		return false;
	}

	public bool ShowGuideDialog()
	{
		if(guideMsgList.Count > 0)
		{
			isDialogWorking_ = true;
			HandleDialogMsg(guideMsgList.Dequeue());
			// Only the first guide message is shown; the others are discarded.
			guideMsgList.Clear();
			return true;
		}
			
		return false;
	}

	public bool HasDialogMsg()
	{
		return dialogMsgQueue_.Count > 0;
	}
	
	private void HandleDialogMsg( MsgInfo msg )
	{
		Debug.Log("HandleDialogMsg and type is "+msg.GetType().ToString());
		if( msg.IsLevelUp() )
		{		
			JsonValue data = msg.GetData();
			int level = data.Get("level").GetInt();

			// Reaching the pillage base level while inside the ship also runs the show-rob command
			// before the dialog opens.
			if(level == GlobalConfigManager.BaseLevelOfPillage
                && HTSceneManager.GetInstance().GetCurrentScene().GetName() == "ShipInside")
			{
				NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_SHOW_ROB_OBJ);
			}
			
			// Checked again at show time; RefreshLevelUpTipList is then given the level just
			// shown.
			if(!PlayerInfo.GetInstance().WasLevelUp(level))
			{
				LevelUpTipController.Create( msg );
				PlayerInfo.GetInstance().RefreshLevelUpTipList(level);
			}
		}
		else if( msg.IsBuyMoney() )
		{			
			BuyMoneyTipController.Create( msg );
			              
		}
		else if( msg.IsAppRate())
		{
			UIConfirmController.CreateAppRate( AppRateCallback, AppRateCancelCallback, LanguageManager.GetInstance().GetText("dialog_app_rate_notify") );
		}
		else if(msg.IsGuideLevel())
		{
			// Levels 4, 6 and 10 each close all UI and prepare a different guide. At level 10 the
			// player is first sent into the ship unless already inside.
			if(PlayerInfo.GetInstance().GetLevel() == 4)
			{
				UIManager.GetInstance().CloseAllUI();
				GuideManager.GetInstance().PrepareSendShipToPlayerGuide();				
			}

			if(PlayerInfo.GetInstance().GetLevel() == 6)
			{
				UIManager.GetInstance().CloseAllUI();
				GuideManager.GetInstance().PrepareMainTaskGuide();				
			}

			if(PlayerInfo.GetInstance().GetLevel() == 10)
			{
				if(!HTSceneManager.GetInstance().IsShipInside())
				{
					NavigatorManager.GetInstance().RunCommand(NavigatorManager.BASE_COMMAND_ENTERSHIP);
				}
				UIManager.GetInstance().CloseAllUI();
				GuideManager.GetInstance().PreparePreArenaGuide();				
			}
		}
		else if(msg.IsPromotion())
		{
			NewPromotionController.Create();
		}
	}

	private IEnumerator DelayShowGuide()
	{
		yield return 30;
	}

	private void AppRateCallback(GameObject go)
	{		
		// Confirm sends the rating request with the platform's store id. Success, failure and
		// cancel all continue with the next dialog through ShowDialogMsg.
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_APP_RATE, AppRateSuccess, AppRateFail);
		cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
		SocketManager.GetInstance().Send(cmd);
	}

	private void AppRateCancelCallback(GameObject go)
	{
		GetInstance().ShowDialogMsg();
	}

	private void AppRateSuccess(JsonValue jsonData)
	{
		// Marking the rating done stops later HandleAppRate checks from matching.
		PlayerInfo.GetInstance().SetAppRate(true);
		MobileSDK.RateApp();
		GetInstance().ShowDialogMsg();
	}

	private void AppRateFail(JsonValue jsonData)
	{
		GetInstance().ShowDialogMsg();
	}

	public void SetIsDialogWorking(bool isDialogWorking)
	{
		// Lets other code set or clear the dialog flag directly, which decides whether UpdateMsg
		// starts the next dialog.
		isDialogWorking_ = isDialogWorking;
	}
}
