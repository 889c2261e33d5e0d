/*
 * Shows a popup with one daily task's title, description and up to three rewards. Create
 * instantiates the prefab and calls Init, which fills the labels and then calls ShowReward.
 * ShowReward offers the rewards in a fixed order to AddRewardItem, which fills the next free slot
 * of rewardItemObjs and ignores anything past the third. OnBtnDown closes the popup.
 */
using UnityEngine;

public class DailyTaskDetailsController : UIRootComponent
{
	private const int MAX_SIZE = 3;
	private const string LABEL_NAME = "Label";
	private const string ICON_NAME = "IconSprite";
	private const string NUM_FORMAT = "x{0}";

	public UILabel remindLb1;
	public UILabel remindLb2;
	public UILabel remindLb3;
	/// <summary>
	/// Slots are filled front to back by AddRewardItem, so the prefab must assign at least MAX_SIZE
	/// objects here.
	/// </summary>
	public GameObject[] rewardItemObjs = new GameObject[MAX_SIZE];
	
	private DailyTaskInfo info_;
	private CurDailyTaskInfo curInfo_;
	private int currentIndex_ = 0;

	private static string GUI_PATH = "GUI/DailyTask/DailyTaskDetailPanel";
	/// <summary>
	/// Wraps the text in an NGUI colour tag; [-] ends the colour. Only the first argument given to
	/// this format appears in the result.
	/// </summary>
	private static string TITLE_FORMAT = "[eea642]{0}[-]";
	public static DailyTaskDetailsController Create(CurDailyTaskInfo curInfo, DailyTaskInfo info)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		DailyTaskDetailsController controller = obj.GetComponent<DailyTaskDetailsController> ();

		controller.Init (curInfo, info);

		return controller;
	}
	
	public void Init(CurDailyTaskInfo curInfo, DailyTaskInfo info)
	{
		curInfo_ = curInfo;
		info_ = info;
		string title = string.Format(TITLE_FORMAT, info.GetTitle(), curInfo.GetDailyTaskValue(), info.GetTargetValue());
		remindLb1.text = string.Format(LanguageManager.GetInstance().GetText("dialog_daily_task_title_label"), title);
		remindLb2.text = LanguageManager.GetInstance().GetText("dialog_daily_task_reward_label");
		remindLb3.text = string.Format(LanguageManager.GetInstance().GetText("dialog_daily_task_content_label"), info.GetContent());
		ShowReward();
	}
	
	/// <summary>
	/// The order decides what survives the three-slot limit: coin, money, physical power, manager
	/// exp, extra items, then task exp. For example, if coin, money and power are all positive,
	/// every slot is used and both exp entries are dropped.
	/// </summary>
	public void ShowReward()
	{
		RewardInfo rewardInfo = info_.GetReward();
		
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
		
		// This exp is read without a task id, so every task shows the same value here; the
		// per-task exp from curInfo_ is offered last.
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

		if(curInfo_.GetExp()>0)
		{
			AddRewardItem(KnapsackItem.Create(KnapsackType.Exp, curInfo_.GetExp()));
		}
	}

	private void AddRewardItem(KnapsackItem k) {
		// Once the third slot is used, further rewards are skipped without notice. currentIndex_
		// is not reset in this class, so a second ShowReward call finds fewer free slots.
		if( currentIndex_ >= MAX_SIZE ) {
			return ;
		}
		NGUITools.SetActive(rewardItemObjs[currentIndex_], true);
		Transform labelTrans = rewardItemObjs[currentIndex_].transform.FindChild( LABEL_NAME );
		Transform iconTrans = rewardItemObjs[currentIndex_].transform.FindChild( ICON_NAME );
		
		// Coin amounts go through CurrencyUtility.CutDownNum; other types print the raw number,
		// e.g. 5 becomes "x5".
		if( k.GetItemType() == KnapsackType.Coin ) {
			NGUIUtility.SetLabelText( string.Format(NUM_FORMAT, CurrencyUtility.CutDownNum(k.GetNum())), labelTrans );
		} else {
			NGUIUtility.SetLabelText( string.Format(NUM_FORMAT, k.GetNum().ToString()), labelTrans );
		}

		NGUIUtility.SetSprite( KnapsackItemHelper.Create(k).GetIcon(), iconTrans, true );

		currentIndex_++;
	}
	
	public void OnBtnDown()
	{
		EndWithMask();
	}
}
