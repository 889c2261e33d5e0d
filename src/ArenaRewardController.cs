/*
 * Shows the periodic arena reward popup. Create loads the panel prefab and Init fills four
 * reminder labels from the reward JSON. ShowReward then turns each positive currency and any extra
 * items into icon-and-count slots through AddRewardItem. Slots fill in order through currentIndex_
 * until all three are used.
 */
using MiniJson;
using UnityEngine;

public class ArenaRewardController : UIRootComponent 
{
    const int MAX_SIZE = 3;
    const string LABEL_NAME = "Label";
    const string ICON_NAME = "IconSprite";
    
    public UILabel remindLb1;
    public UILabel remindLb2;
    public UILabel remindLb3;
    public UILabel remindLb4;
    /// <summary>
    /// Index of the next free reward slot. It only moves forward.
    /// </summary>
    private int currentIndex_ = 0;
    
    public GameObject[] rewardItemObjs = new GameObject[MAX_SIZE];

    public ArenaRewardController()
	{
	    
	}

	private static string GUI_PATH = "GUI/Warfare/ArenaRewardPanel";

	public static ArenaRewardController Create(JsonValue json)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		
		ArenaRewardController mailController = obj.GetComponent<ArenaRewardController>();
		mailController.Init(json);

		return mailController;
	}
	
	public void Init(JsonValue json)
	{
	    // "rank" and "myTopRank" are read from the top level of the payload, and the reward itself
	    // from "reward".
	    int rank = json.Get("rank").GetInt();
	    int myTopRank = json.Get("myTopRank").GetInt();
        remindLb1.text = string.Format(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_reward_remind1), rank);
        remindLb2.text = string.Format(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_reward_remind2), GlobalConfigManager.ArenaRewardTime);
        remindLb3.text = string.Format(LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_reward_remind3), myTopRank);
        remindLb4.text = LanguageManager.GetInstance().GetText(LocalKeyConsts.dialog_arena_reward_remind4);
	    
	    ShowReward(json.Get("reward"));
	}
	
	/// <summary>
	/// Slots fill in this order: coin, money, physical power, experience, then extra items. Only
	/// the first three shown ever appear.
	/// </summary>
	public void ShowReward(JsonValue json)
	{
	    RewardInfo rewardInfo = new RewardInfo();
	    rewardInfo.Init(json);
	    if (rewardInfo.GetCoin() > 0)
	    {
		    AddRewardItem(KnapsackItem.Create(KnapsackType.Coin, rewardInfo.GetCoin()));
	    }
	    if (rewardInfo.GetMoney() > 0)
	    {
	        AddRewardItem(KnapsackItem.Create(KnapsackType.Money, rewardInfo.GetMoney()));
	    }
	    if (rewardInfo.GetPhysicalPower() > 0)
	    {
	        AddRewardItem(KnapsackItem.Create(KnapsackType.PhysicalPower, rewardInfo.GetPhysicalPower()));
	    }
	    if (rewardInfo.GetExp() > 0)
	    {
	        AddRewardItem(KnapsackItem.Create(KnapsackType.Exp, rewardInfo.GetExp()));
	    }

	    if (rewardInfo.HasExtraItems())
	    {
	        foreach (var item in rewardInfo.GetItems())
	        {
	            AddRewardItem(item);
	        }
	    }
	}

	/// <summary>
	/// Calls after the third slot return without effect. With coin, money, experience and one extra
	/// item, the item is not shown.
	/// </summary>
	private void AddRewardItem(KnapsackItem k)
	{
	    if (currentIndex_ >= MAX_SIZE)
	    {
	        return;
	    }
	    NGUITools.SetActive(rewardItemObjs[currentIndex_], true);
	    Transform labelTrans = rewardItemObjs[currentIndex_].transform.FindChild(LABEL_NAME);
	    Transform iconTrans = rewardItemObjs[currentIndex_].transform.FindChild(ICON_NAME);
	    // Coin counts go through CurrencyUtility.CutDownNum, while other counts print in full.
	    if (k.GetItemType() == KnapsackType.Coin)
	    {
	        NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(k.GetNum()), labelTrans);
	    }
	    else
	    {
	        NGUIUtility.SetLabelText(k.GetNum().ToString(), labelTrans);
        }
	    NGUIUtility.SetSprite(KnapsackItemHelper.Create(k).GetIcon(), iconTrans, true);
	    currentIndex_++;
	}
	
	public void OnBtnDown()
	{
        EndWithMask();
	}
}
