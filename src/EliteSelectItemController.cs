/*
 * Shows one elite chapter as a list entry: title, remaining attempts, reward icons, a portrait,
 * and fight and sweep buttons whose state depends on unlock and fighting status. Fighting opens an
 * EliteStoryController for the chapter. Sweeping first checks attempts and physical power. It then
 * pays with quick battle cards when the player holds enough, or else asks the player to confirm a
 * money cost, and sends a sweep request to the server. The server reply sets physical power and
 * remaining attempts and shows the reward dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class EliteSelectItemController :MonoBehaviour
{	
	
    private const string MONEY_NOTIFY_KEY = "QuickBattle";
    public GameObject unLockObj;
    public GameObject lockObj;

	public UILabel titleLabel;

    public UISprite iconSprite;
    public UILabel dropLabel;
    public UILabel remainFightTimeLabel;

    public UILabel fightLabel;
    public GameObject fightObj;
    public GameObject sweepObj;
    public UILabel sweepLabel;
    public UISprite sweepSprite;


    public UIGrid uiGrid;
    public GameObject preObj;
	
	
	static string GUI_PATH = "GUI/Transcript/EliteSelectItemPanel";

	EliteStory eliteStory_;
	
	public static EliteSelectItemController Create(EliteStory eliteStory, GameObject parent)
	{
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));

		NGUIUtility.SetParent (obj,parent);
		obj.name = eliteStory.GetChapterId().ToString();


		Vector3 pos = obj.transform.localPosition;
		pos.z = -1;
		obj.transform.localPosition = pos;
		
		EliteSelectItemController controller = obj.GetComponent<EliteSelectItemController>();
		
		controller.Init(eliteStory);
		
		return controller;
	}

    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so a destroyed entry stops receiving the
        // sweep-icon refresh event.
        EventNotificationCenter.GetInstance().AddListener(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE, RefreshIcon);
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE, RefreshIcon);
    }
	
	void Init(EliteStory eliteStory)
	{
		eliteStory_ = eliteStory;
        if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(eliteStory_.GetChapterId()))
        {
		    this.fightLabel.text = LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn");
            this.fightObj.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            this.fightLabel.text = LanguageManager.GetInstance().GetText("dialog_elite_story_challenge_btn_disabled");
            this.fightLabel.color = new Color32(226, 219, 219, 255);
            this.fightLabel.effectColor = new Color32(137, 116, 125, 255);
            this.fightObj.GetComponent<UIButton>().isEnabled = false;
            // Besides disabling the button, the collider is removed so the locked button cannot
            // receive touches at all.
            Destroy(fightObj.GetComponent<Collider>());

        }

        string name = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(eliteStory_.GetChapterId()));
        // Integer division drops the last two digits of the chapter id, e.g. chapter 1203 is shown
        // as 12 with its name.
        this.titleLabel.text =  string.Format( LanguageManager.GetInstance().GetText("dialog_elite_story_small_title"), this.eliteStory_.GetChapterId() / 100, name);
        this.dropLabel.text = LanguageManager.GetInstance().GetText("elite_story_reward_intro");
        this.sweepLabel.text = LanguageManager.GetInstance().GetText("dialog_elite_story_sweep_btn");

		RefreshFightTime ();

        // The reward template is active only while cloned, so copies start active and the template
        // itself stays hidden.
        this.preObj.active = true;

		
		foreach (KnapsackItem item in eliteStory_.GetRewardInfo().GetItems()) 
		{
			StoryRewardController rewardItem = StoryRewardController.CreateByPrefab(this.preObj,item,true);
			
			NGUIUtility.SetParent(rewardItem.gameObject,uiGrid.gameObject);
		}

        this.preObj.active = false;

		uiGrid.Reposition ();
		
		
		List<StoryEnemy> storyEnemies = eliteStory_.GetEnemies();
        // The portrait comes from the second-to-last enemy, so the list needs at least two enemies
        // or the index is out of range.
        NGUIUtility.SetPlayerIcon(this.iconSprite.transform, storyEnemies[storyEnemies.Count - 2].GetIcon(), false);

        // Sweep is offered only for unlocked chapters that IsFighting reports false for.
        if (EliteStoryManager.GetInstance().IsEliteStoryUnlock(eliteStory_.GetChapterId()) &&
            !EliteStoryManager.GetInstance().IsFighting(eliteStory_.GetChapterId()))
	    {
	        this.sweepObj.SetActive(true);
	    }
        else
        {
            this.sweepObj.SetActive(false);
        }
	    
	}

    void RefreshIcon()
    {
        bool hasCarbonCard = KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard);

        // Card icon when HasItem reports a quick battle card, diamond icon otherwise.
        string iconAssetName = hasCarbonCard ? "carbonCard" : "diamond";
        NGUIUtility.SafeSetSprite(sweepSprite, iconAssetName);
    }

    /// <summary>
    /// Also resets the sweep icon; it is handed to the sweep reward dialog as a callback so the
    /// count can be redrawn after a sweep.
    /// </summary>
    void RefreshFightTime()
    {
        bool hasCarbonCard = KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard);

        string iconAssetName = hasCarbonCard ? "carbonCard" : "diamond";
        NGUIUtility.SafeSetSprite(sweepSprite, iconAssetName);

        string text = LanguageManager.GetInstance().GetText("elite_story_remain_fight_time");
        text = string.Format(text, this.eliteStory_.GetAvailableCount().ToString());
        this.remainFightTimeLabel.text = text;
        
    }
	
	public void OnFight()
	{
		// Zero or fewer remaining attempts blocks the fight with a short tip.
		if (this.eliteStory_.CouldFight () == false)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_count"));
			return;
		}

        GUIHelpManager.GetInstance().SetMapController(null);

        EliteStoryController.Create(this.eliteStory_.GetChapterId ());
	}
	
	public void OnSweep()
	{
		if (this.eliteStory_.CouldFight () == false)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_no_count"));
			return;
		}
		
        if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(this.eliteStory_.GetCostPhysicalPower()))
        {
            GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
            return;
        }

        // With enough cards the confirmation is skipped. Otherwise the player confirms the money
        // cost first, e.g. if the required number were 1 and the player held 0 cards, the dialog
        // is shown.
        if (KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) >= GlobalConfigManager.QuickEliteBattleStoryMoneyNum)
        {
            OnQuickBattleConfirm(this.gameObject);
        }
        else
        {
            UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY,
                                        OnQuickBattleConfirm,
                                        null,
                                        string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_notify"), GlobalConfigManager.QuickEliteBattleStoryMoneyNum));
        }
		
	}

    /// <summary>
    /// Reached directly or through the money dialog, so both checks are repeated against current
    /// state. Money is required only when cards fall short: with too few cards and too little money
    /// the sweep stops.
    /// </summary>
    void OnQuickBattleConfirm(GameObject go)
    {
        if (KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) < GlobalConfigManager.QuickEliteBattleStoryMoneyNum &&
            !PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.QuickEliteBattleStoryMoneyNum))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
            return;
        }
			
        if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(this.eliteStory_.GetCostPhysicalPower()))
        {
            GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
            return;
        }

        StartQuickBattle();
    }
	
	void StartQuickBattle()
	{
		
		SocketNetCommand command = new SocketNetCommand(this, 
		                                      NetProtocol.ON_ELITE_STORY_SWEEP, 
		                                      QuickBattleSuccess, 
		                                      OnStoryFail);
		command.AddField("chapterId", this.eliteStory_.GetChapterId());

        // Same card test as OnSweep; the extra type field is sent only on the card path, and a
        // money sweep sends the chapter id alone.
        if (KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) >= GlobalConfigManager.QuickEliteBattleStoryMoneyNum)
		{
            command.AddField("type", 2406);
		}
        SocketManager.GetInstance().Send(command);
	}
	
	
	void QuickBattleSuccess(MiniJson.JsonValue jsonData)
	{
		// Physical power and remaining attempts take the server's values instead of being computed
		// locally.
		PlayerInfo.GetInstance ().SetPhysicalPower (jsonData.Get("pp").GetInt());
		
		this.eliteStory_.SetAvailaleCount(jsonData.Get("availCount").GetInt());
		
		
		RewardInfo reward = NetUtility.ProcessCurrency (jsonData);




        PlayerInfo.GetInstance().ReceiveRewardForQuickBattle(reward);
		
		BattleSweepRewardController.Create(reward, RefreshFightTime);
	}
	
	void OnStoryFail(MiniJson.JsonValue json)
	{
		int code = NetUtility.GetStatusCode(json);
		
		// Only the full-jail status shows a tip; other failure codes end here without feedback.
		if (code == NetStatusCode.FULL_OF_JAIL)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison"));
		}
	}
	

	
	
	
}
