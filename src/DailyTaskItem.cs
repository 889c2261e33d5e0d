/*
 * Renders one row of the daily task list and handles its buttons. Init stores the static config
 * and the player's progress, lets DailyTaskManager process tasks, and calls RefreshUI, which
 * writes the texts, up to two reward slots and the row layout. RefreshItemUI picks one of three
 * layouts: in progress, claimable or claimed. Claiming sends a request; on success the manager's
 * state is updated, the row is redrawn and the owner's callback runs.
 */
using UnityEngine;
using MiniJson;

public class DailyTaskItem : MonoBehaviour
{
	private const string TITLE_FORMAT = "{0}[{1}/{2}]";
	private const string LABEL_FORMAT = "{0}: ";
	private const int MAX_SIZE = 2;
	private const string LABEL_NAME = "Label";
	private const string ICON_NAME = "IconSprite";
	private const string NUM_FORMAT = "x{0}";
	

	public Transform rewardLabelTrans;
	public Transform taskTitleTrans;
	public Transform buttonBg;
	public Transform buttonLabelTrans;
	public GameObject btnObj;
	public Transform spriteBg;
	public UILabel lbProcess;
	public GameObject overIconObj;
	public GameObject rewardBgObj;
	/// <summary>
	/// Only MAX_SIZE (two) slots are used, so extra rewards never appear in the row.
	/// </summary>
	public GameObject[] rewardItemObjs = new GameObject[MAX_SIZE];
	public GameObject skipObj;
	
	private DailyTaskInfo config_;
	private CurDailyTaskInfo curDailyTaskInfo_;
	/// <summary>
	/// Index of the next free reward slot; ResetRewardItems sets it back to 0 before each fill.
	/// </summary>
	private int currentIndex_ = 0;
	
	/// <summary>
	/// Set by SetCallBack and run after a successful claim, only when it is not null.
	/// </summary>
	private SystemDelegate.VoidDelegate callback_ = null;

	/// <summary>
	/// Background sprite names. START_STATE serves both the in-progress and claimable layouts, and
	/// FINISH_STATE is used once the reward is claimed.
	/// </summary>
	private static string START_STATE = "rizidiliang";
	private static string FINISH_STATE = "rizidian";

	public void Init(DailyTaskInfo config, CurDailyTaskInfo curDailyTaskInfo)
	{
		config_ = config;
		curDailyTaskInfo_ = curDailyTaskInfo;
		// Runs for each row created, so it repeats once per item whenever the list is rebuilt.
		DailyTaskManager.GetInstance ().ProcessTask ();
		RefreshUI();
	}
	
	private void RefreshUI()  // 任务界面UI显示
	{
		DailyTaskInfo config = config_;

		NGUIUtility.SetLabelText(string.Format(TITLE_FORMAT, config.GetTitle(), curDailyTaskInfo_.GetDailyTaskValue(), config.GetTargetValue()), taskTitleTrans);
		lbProcess.text = LanguageManager.GetInstance().GetText("task_state_start"); 
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_daily_get_reward"), buttonLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_achieve_reward_text"), rewardLabelTrans);

		// Resetting first hides slots left from an earlier fill. With two slots, positive coin and
		// money fill both, and every later reward is dropped.
		ResetRewardItems();
		
		RewardInfo rewardInfo = config.GetReward();
		if( rewardInfo.GetCoin() > 0 )
		{
			AddRewardItem( KnapsackItem.Create(KnapsackType.Coin, rewardInfo.GetCoin()) );
		}

		if( rewardInfo.GetMoney() > 0 )
		{
			AddRewardItem( KnapsackItem.Create(KnapsackType.Money, rewardInfo.GetMoney()) );
		}

		if( rewardInfo.GetPhysicalPower() > 0 )
		{
			AddRewardItem( KnapsackItem.Create(KnapsackType.PhysicalPower, rewardInfo.GetPhysicalPower()) );
		}

		if(DailyTaskManager.GetInstance().GetAddExp()>0)
		{
			AddRewardItem( KnapsackItem.Create(KnapsackType.Exp, DailyTaskManager.GetInstance().GetAddExp())  );
		}

		if( rewardInfo.HasExtraItems() )
		{
			foreach( KnapsackItem item in rewardInfo.GetItems() )
			{
				AddRewardItem(item);
			}
		}

		if(curDailyTaskInfo_.GetExp()>0)
		{
			AddRewardItem(KnapsackItem.Create(KnapsackType.Exp, curDailyTaskInfo_.GetExp()));
		}

		RefreshItemUI ();
	}
	
	private void RefreshItemUI()
	{
		int dailyTaskValue_ = curDailyTaskInfo_.GetDailyTaskValue ();
		int targetValue = config_.GetTargetValue ();
		// The done icon is hidden first; only DailyOver turns it back on.
		NGUITools.SetActive(overIconObj, false);
		// Example: value 3 against target 5 gives the in-progress layout. Value 5 with state false
		// is claimable, and with state true it is claimed. The state is checked only once the
		// target is reached.
		if(dailyTaskValue_ >= targetValue)
		{
			if(curDailyTaskInfo_.GetState())//已领取
			{
				DailyOver();
			}
			else
			{
				DailyReward();
			}
		} 
		else
		{
			DailyProcess();
		}
	}
	
	private void ResetRewardItems()
	{
		currentIndex_ = 0;
		for( int i = 0; i < MAX_SIZE; i++ )
		{
			NGUITools.SetActive(rewardItemObjs[i], false);
		}
	}
	
	private void AddRewardItem(KnapsackItem k)
	{
		if( currentIndex_ >= MAX_SIZE ) return ;
		
		NGUITools.SetActive(rewardItemObjs[currentIndex_], true);
		Transform labelTrans = rewardItemObjs[currentIndex_].transform.FindChild( LABEL_NAME );
		Transform iconTrans = rewardItemObjs[currentIndex_].transform.FindChild( ICON_NAME );

		if(k.GetItemType() == KnapsackType.Coin)
		{
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT,CurrencyUtility.CutDownNum(k.GetNum())), labelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, k.GetNum().ToString()), labelTrans);
		}

		NGUIUtility.SetSprite(KnapsackItemHelper.Create(k).GetIcon(), iconTrans, true);
		
		currentIndex_++;

	}
	
	/// <summary>
	/// Public handler for the claim button; it only starts the request.
	/// </summary>
	public void OnHunt()
	{
		GetReward();	
	}
	
	private void DailyOver()
	{
		NGUITools.SetActive(rewardBgObj.gameObject, false);
		NGUIUtility.SetSprite(FINISH_STATE, spriteBg);
		NGUITools.SetActive(lbProcess.gameObject, false);
		NGUITools.SetActive(btnObj, false);
		NGUITools.SetActive(overIconObj, true);	
		NGUITools.SetActive (skipObj, false);
	}

	private void DailyProcess()
	{
		NGUITools.SetActive(rewardBgObj.gameObject, false);
		NGUIUtility.SetSprite(START_STATE, spriteBg);
		NGUITools.SetActive(lbProcess.gameObject, true);
		NGUITools.SetActive(btnObj, false);
		NGUITools.SetActive(overIconObj, false);
		NGUITools.SetActive(skipObj, true);
	}

	private void DailyReward()
	{
		NGUITools.SetActive(rewardBgObj.gameObject, true);
		NGUIUtility.SetSprite(START_STATE, spriteBg);
		NGUITools.SetActive(lbProcess.gameObject, false);
		NGUITools.SetActive(btnObj, true);
		NGUITools.SetActive(overIconObj, false);	
		NGUITools.SetActive (skipObj, false);
	}

	//领取每日任务奖励

	private void GetReward()
	{
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_DAILY_TASK_GET_REWARD, GetRewardSuccess, GetRewardFail);
		command.AddField("gpId",PlayerInfo.GetInstance().GetUserId());
		command.AddField("taskId",config_.GetID());
		SocketManager.GetInstance().Send( command );
	}

	private void GetRewardSuccess(JsonValue jsonData)
	{
		// Marking the task claimed before RefreshItemUI is what makes the redraw pick the claimed
		// layout.
		DailyTaskManager.GetInstance().SetStateByTaskId(curDailyTaskInfo_.GetDailyTaskID(),true);
		DailyTaskManager.GetInstance().AddReceivedTask(curDailyTaskInfo_.GetDailyTaskID());
		DailyTaskManager.GetInstance().DisplayIcon();
		// The manager's current data is replaced only when the reply carries dailyTaskInfo;
		// otherwise the local state change above is all that updates.
		if(!jsonData.Get("dailyTaskInfo").IsNull())
		{
			DailyTaskManager.GetInstance().RefreshCurData(jsonData);
		}
		RefreshItemUI();
		// In the list panel, this callback rebuilds the grid and destroys this row immediately.
		// The steps after it use only the reply and PlayerInfo.
		if(callback_ != null) callback_();
		// Currency rewards are parsed from the reply and applied to the player after the UI
		// updates.
		RewardInfo rewardInfo = NetUtility.ProcessCurrency(jsonData, true);
		PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(rewardInfo);
	}
	
	private void GetRewardFail(JsonValue jsonData)
	{	
		int status = NetUtility.GetStatusCode(jsonData);
		// Only the "already received" status produces a tip; other failures show nothing here.
		if(status == NetStatusCode.REWARD_TASK_HAD_RECEIVED)
		{
			WeakTipController.Create( LanguageManager.GetInstance ().GetText("level_reward_has_received")); 
		}
	}
	
	
	public void SetCallBack(SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;
	}

	public void OnButtonDown()
	{
		// Opens the detail popup with the same progress and config this row uses.
		DailyTaskDetailsController.Create(curDailyTaskInfo_, config_);
	}
	/// <summary>
	/// OpenPage closes all UI first, including the panel that holds this row.
	/// </summary>
	public void OnSkip()
	{
		//执行对应的寻路
		config_.OpenPage();
    }
}
