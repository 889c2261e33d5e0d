/*
 * Builds and runs the popup for a single story stage. Create instantiates the prefab and Init
 * fills in the title, enemy portrait, star badge, cost and reward labels and reward slots, and
 * hides the sweep buttons for stages the player has not yet passed. The attack button goes through
 * OnBattle to StartBattle, whose success handler loads the battle scene. The sweep buttons set
 * sweepTimes_ and then pass through the OnQuickBattleConfirm checks to StartQuickBattle.
 * sweepTimes_ is shared state that the button handlers must set before confirming. SocietyOccupy
 * runs later on the "NextFrame" event and reads IsMySocietyOccupy_, so SetIsMySocietyOccupy must
 * be called before that event fires.
 */
using UnityEngine;
using MiniJson;
using System;
using Holoville.HOTween;

public class StoryController:UIMaskComponent
{
	private const string GUI_PATH = "GUI/Transcript/StoryPanel";
	private const string STAR_PATH = "GUI/Transcript/StoryStar/SailorStar{0}";
	private const int MAX_SLOT = 6;
	private const string MONEY_NOTIFY_KEY = "QuickBattle";
	private const string LABEL_FORMAT = "{0}: ";
	private const string TITLE_FORMAT = "{0} - {1}";
	private const string SOCIETYADD_FORMAT = "+{0}";
	private const string LABEL_ADD_EXP_FORMAT = "{0}[8ec562] x{1}[-]";
	
	public Transform titleTrans;
	public Transform headPortraitTrans; 
	
	/// <summary>
	/// Reward slots are filled in order, fixed reward items first and then drop items, and there
	/// are MAX_SLOT of them.
	/// </summary>
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];
	
	public GameObject startPoint;
	public Transform nameTrans;
	public UILabel tokenLabel;
	public Transform levelTrans;
	public Transform engTrans;
	public Transform engLabelTrans; 
	public UILabel engSocietyAdd;
	public Transform coinTrans;
	public Transform coinLabelTrans; 
	public UILabel coinSocietyAdd;
	public Transform expTrans; 
	public Transform expLabelTrans;
	public UILabel expSocietyAdd;
	public UILabel lbSocietyOccupyCoin;
	public UILabel lbSocietyOccupyExp;
	public GameObject societyObj;
	public Transform  attackLabelTrans; 
	
	public GameObject quickAttackMoneyObj;
	public GameObject quickAttack5MoneyObj;
	public GameObject  quickAttackCardObj;
	public GameObject quickAttack5CardObj;
	public Transform quickAttackLabelTrans;
	public Transform quick5AttackLabelTrans;
	public Transform descLabelTrans;
	public Transform rewardLabelTrans;
	public Transform rewardNotifyLabelTrans;
	public WidgetsSequence rewardSequence;
	
	public Transform  attackTrans;
	public GameObject quickAttackObj;
	public GameObject quick5AttackObj;
	public UITable uiTable;
	
	public Transform descBgTrans;
	public UIPanel centerPanel;
	
	private  Story story_;
	private  bool IsMySocietyOccupy_ = false;
	private GameObject starObject_;
	/// <summary>
	/// Init always sets this to a non-null delegate. When none is passed, the default stores a
	/// StoryPage for the stage's chapter.
	/// </summary>
	private SystemDelegate.VoidDelegate callback_;
	/// <summary>
	/// This holds either 1 or 5. It multiplies the money and physical power costs and is compared
	/// against the quick battle card count.
	/// </summary>
	private int sweepTimes_ = 1;
	
	public static StoryController Create(Story story,SystemDelegate.VoidDelegate callback=null)
	{
		// A new instance of the prefab is loaded on every call, and Init runs on it at once, so
		// the returned controller is already filled in.
		GameObject go = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)));
		StoryController storyController = go.GetComponent<StoryController>();
		storyController.Init(story,callback);
		return storyController;
	}
	
	public override void Awake()
	{
		base.Awake();
		// RefreshIcon is subscribed here and unsubscribed in OnDestroy, so the sweep icons follow
		// outside card-count changes only while the popup exists.
		EventNotificationCenter.GetInstance().AddListener(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE, RefreshIcon);
	}
	
	public override void NextFrame()
	{
		HOTween.To(descBgTrans,0.25f,new TweenParms().Prop("localScale",new Vector3(1,1,1))).Play();
		HOTween.To(centerPanel,1,new TweenParms().Prop("alpha",1)).Play();
	}
	
	void  OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener(GlobalConfig.REFRESH_STORY_SWEEP_IMG_STATUE, RefreshIcon);
	}
	
	public void Init(Story story,SystemDelegate.VoidDelegate callback)
	{
		story_ = story; 
		callback_ = callback;
		if(callback_ == null)
		{
			callback_ = delegate(){
				StoryPage page = new StoryPage(story_.GetChapterId());
				SessionManager.GetInstance().SetStoryPage(page);
			};
		}
		
		// The chapter and index are both derived from the story id, giving a title in the form
		// "chapter - index".
		NGUIUtility.SetLabelText(string.Format(TITLE_FORMAT,GlobalConfig.CalChapter(story_.GetStoryId()),GlobalConfig.CalStoryIndex(story_.GetStoryId())),titleTrans);
		
		StoryEnemy enemy = story_.GetLastEnemy();
		int enemyStar = 0;
		// Without a last enemy, the portrait, star badge, name, ownership hint and level keep
		// whatever the prefab shows.
		if(enemy != null)
		{	
			NGUIUtility.SetSprite(enemy.GetIconImage(),headPortraitTrans);
			enemyStar = enemy.GetStar();
			// The badge shows the player's current star result for this stage, not the enemy's
			// star.
			AddStar(TranscriptManager.GetInstance().GetCurStar(story_.GetStoryId()));
			NameIconHelper.GetInstance().SetName(enemy.GetLocalName(),enemy.GetStar(),nameTrans,true);
			bool isHad = PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(enemy.GetIcon());
			// The ownership hint key is chosen only when the current ship already has a sailor
			// whose id matches the enemy's icon.
			string hintKey = isHad ? LanguageWarshipKey.dialog_cur_ship_had.ToString() : string.Empty;
			NGUIUtility.SafeSetLabelText(tokenLabel,LanguageManager.GetInstance().GetText(hintKey));
			NGUIUtility.SetLabelText(enemy.GetLevel().ToString(),levelTrans);
		}
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_use_physical_power")),engLabelTrans);
		NGUIUtility.SetLabelText(story_.GetCostPhysicalPower().ToString(),engTrans);
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_get_coin")),coinLabelTrans);
		NGUIUtility.SetLabelText(story_.GetRewardCoin().ToString(),coinTrans);
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("dialog_label_get_exp")),expLabelTrans);
		int discount = SessionManager.GetInstance().GetDiscount(10);
		// With a non-100 discount, the multiplier is the discount divided by 10 and is wrapped in
		// NGUI colour tags. For example, 200 exp with a discount of 150 shows "200[8ec562]
		// x15[-]".
		if(discount != 100)
		{
			NGUIUtility.SetLabelText(string.Format(LABEL_ADD_EXP_FORMAT,story_.GetRewardExp().ToString(),discount / 10.0f),expTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(story_.GetRewardExp().ToString(),expTrans);
		}
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_attack"),attackLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_elite_story_sweep_btn"),quickAttackLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_quick_battle_btn_label"),quick5AttackLabelTrans);
		NGUIUtility.SetLabelText(story.GetLocalDesc(),descLabelTrans);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_reward_label"),rewardLabelTrans);
		
		// The notice appears only when this discount differs from 100. The sequence is refreshed
		// after the label is made visible so its layout includes it.
		if(SessionManager.GetInstance().GetDiscount(11) != 100)
		{
			NGUITools.SetActive(rewardNotifyLabelTrans.gameObject,true);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_normal_story_discount_notify"),rewardNotifyLabelTrans);
			rewardSequence.Refresh();
		}
		else
		{
			NGUITools.SetActive(rewardNotifyLabelTrans.gameObject,false);
		}
		lbSocietyOccupyCoin.text = LanguageManager.GetInstance().GetText("dialog_society_occupy_add_title");
		lbSocietyOccupyExp.text = LanguageManager.GetInstance().GetText("dialog_society_occupy_add_title");

		// 未通关不用显示快速战斗按钮
		if(story_.GetStoryId() >= PlayerInfo.GetInstance().GetStoryId())
		{
			NGUITools.SetActive(quickAttackObj,false);
			NGUITools.SetActive(quick5AttackObj,false);
			attackTrans.localPosition = NGUIUtility.GetRefineVec(attackTrans.localPosition,Vector3Flag.y,-255);
		}
		else
		{
			NGUITools.SetActive(quickAttackObj,true);
			NGUITools.SetActive(quick5AttackObj,true);
		}
		// index carries on across both loops, so drop items fill the slots after the fixed
		// rewards. The two lists together must fit in slotObjs, and slots that are never reached
		// keep their prefab state.
		int index = 0;
		foreach(KnapsackItem item in story_.GetRewardInfo().GetItems())
		{
			slotObjs[index].gameObject.active = true;
			slotObjs[index].GetComponent<StoryRewardController>().Init(item);
			index ++;
		}

		foreach(KnapsackItem item in story_.GetRewardDropInfo().GetItems())
		{
			slotObjs[index].gameObject.active = true;
			slotObjs[index].GetComponent<StoryRewardController>().Init(item);
			index ++;
		}
		uiTable.Reposition();
		
		InitIcon();
		// The society bonus is not applied here but on the "NextFrame" event, keyed by this
		// instance's id.
		eventCache_.AddEventListener("NextFrame", SocietyOccupy,GetInstanceID().ToString());
	}
	
	private void RefreshIcon()
	{
		InitIcon();
	}
	
	/// <summary>
	/// The bonus uses integer percentage math that truncates: 120 coins at a ratio of 10 gives
	/// 120*10/100 = 12, shown as "+12".
	/// </summary>
	public void SocietyOccupy (GameObject Ojb) 
	{
		if ( IsMySocietyOccupy_ ) 
		{
			societyObj.SetActive (true);
			coinSocietyAdd.gameObject.SetActive (true);
			expSocietyAdd.gameObject.SetActive (true);
			coinSocietyAdd.text = string.Format(SOCIETYADD_FORMAT,story_.GetRewardCoin() * GlobalConfigManager.AdditionCoinRatioOfStory / 100);
			int expVal = story_.GetRewardExp() * GlobalConfigManager.AdditionExpRatioOfStory / 100;
			expSocietyAdd.text = string.Format(SOCIETYADD_FORMAT,expVal);
		} 
		else 
		{
			societyObj.SetActive (false);
		}
	}

	public void SetIsMySocietyOccupy(bool value)
	{
		IsMySocietyOccupy_ = value;
	}
	
	/// <summary>
	/// The chat widget is shown again, if one exists, before the masked close.
	/// </summary>
	public void OnClose(GameObject target)
	{
		if(UIManager.GetInstance().chatWidget_ != null)
		{
			UIManager.GetInstance().chatWidget_.gameObject.active = true;
		}
		EndWithMask();
	}
	
	/// <summary>
	/// For a single sweep, owning any card skips the money dialog. Otherwise the dialog quotes one
	/// sweep's price and calls OnQuickBattleConfirm on acceptance.
	/// </summary>
	public void OnQuickBattle(GameObject target)
	{
		sweepTimes_ = 1;
		if(KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard) == true)
		{
			OnQuickBattleConfirm(gameObject);
		}
		else
		{
			UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY,OnQuickBattleConfirm,null,
											string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_notify"),
											GlobalConfigManager.QuickBattleStoryMoneyNum));
		}
	}
	
	/// <summary>
	/// A five-fold sweep is refused first by VIP level. It then needs at least five cards to skip
	/// the money dialog, and the dialog quotes five times the single price.
	/// </summary>
	public void OnQuick5Battle(GameObject target)
	{
		sweepTimes_ = 5;
		if(PlayerInfo.GetInstance().GetVipLevel() < GlobalConfigManager.Quick5BattleNeedVip)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_need_vip_level"),GlobalConfigManager.Quick5BattleNeedVip));
			return;
		}
		if(KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) >= sweepTimes_)
		{
			OnQuickBattleConfirm(gameObject);
		}
		else
		{
			UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY,OnQuickBattleConfirm,null,
											string.Format(LanguageManager.GetInstance().GetText("dialog_quick_battle_notify"),
											GlobalConfigManager.QuickBattleStoryMoneyNum * sweepTimes_));
		}
	}
	
	public void OnQuickBattleConfirm(GameObject go)
	{
		// The checks run in order: funds, then physical power, then stars. The funds check fails
		// only when the cards fall short of sweepTimes_ and the money for all sweeps is also
		// short. For example, a cost of 6 power with 5 sweeps needs 30 power.
		if(KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) < sweepTimes_
			&& PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.QuickBattleStoryMoneyNum * sweepTimes_) == false)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
			return;
		}
		if(PlayerInfo.GetInstance().IsPhysicalPowerEnough(story_.GetCostPhysicalPower() * sweepTimes_) == false)
		{
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
			return;
		}
		if(TranscriptManager.GetInstance().GetCurStar(story_.GetStoryId()) < GlobalConfigManager.SweepStoryStar)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_story_need_3_star"),GlobalConfigManager.SweepStoryStar));
			return;	
		}
		StartQuickBattle();
	}
	
	private void StartQuickBattle()
	{
		SocketNetCommand sc = new SocketNetCommand(this, NetProtocol.ON_QUICK_BATTLE, QuickBattleSuccess, OnStoryFail);
		sc.AddField("storyId", story_.GetStoryId());
		// The card type field is sent only when the cards cover every sweep. Otherwise the request
		// carries just the story id and the sweep count.
		if(KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) >= sweepTimes_)
		{
			sc.AddField("type", (int)KnapsackType.QuickBattleCard);
		}
		sc.AddField("sweepTimes",sweepTimes_);
		SocketManager.GetInstance().Send(sc);
	}
	
	private void QuickBattleSuccess(JsonValue jsonData)
	{
		// The server's "pp" value replaces the local physical power before the reward window
		// opens. The icons are refreshed afterwards because the card count may have changed.
		PlayerInfo.GetInstance().SetPhysicalPower(jsonData.Get("pp").GetInt());
		StorySweepRewardController.Create(jsonData);
		SweepOver();
	}
	
	public void SweepOver()
	{
		InitIcon();
	}
	
	public void OnBattle()
	{
		// Physical power is checked before the loading check, so a click while a scene loads can
		// still open the buy dialog. Otherwise repeated clicks during loading are ignored.
		if(PlayerInfo.GetInstance().IsPhysicalPowerEnough(story_.GetCostPhysicalPower()) == false)
		{
			GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();		
			return;
		}
		if(HTSceneManager.GetInstance().IsLoadingScene() == true)
		{
			return;
		}
		StartBattle();
	}
	
	private void StartBattle()
	{		
		// The callback runs before the request is sent and is skipped while the guide is working.
		if(GuideManager.GetInstance().IsWorking() == false && callback_ != null)
		{
			callback_();
		}

		SocketNetCommand sc = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnStroyStartFight, OnStoryFail);
		// The participant list holds only the current player's id.
		JsonValue gpIds = JsonValue.Array();
		gpIds.Add(PlayerInfo.GetInstance().GetUserId());
		sc.AddField("gpIds",gpIds);
		sc.AddField("battleInfo", BattleChapterController.WrapBattleInfo(story_.GetStoryId()));
		SocketManager.GetInstance().Send(sc);
	}

	private void OnStroyStartFight(JsonValue json)
	{
		// The scene is added to the wrapped battleInfo before the BattleScene is built from that
		// data.
		JsonValue data = BattleChapterController.Wrap(json.Get("root"), story_.GetStoryId());
		data.Get("battleInfo").Add("scene",story_.GetScene());
		string sceneName = BattleSceneFactory.GetSceneName(story_.GetScene());
		BattleScene scene = new BattleScene(data, sceneName);
		HTSceneManager.GetInstance().LoadScene(scene);
	}

	private JsonValue MakeFakeBattle()
	{
		string folder = "BattleTest/";
		string path = folder + "TempBattleTB_magellan_loop";
		JsonValue battle = HTUtility.ReadJsonFromFile(path);
		return battle.Get("root");
	}
	
	private void OnStoryFail(JsonValue json)
	{
		// Only these two status codes show a tip; any other failure status produces no message.
		int status = NetUtility.GetStatusCode(json);
		if(status == (int)StatusCode.NO_ENOUGH_SPACE_IN_PRISON)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_prison")); 
		}
		if(status == (int)StatusCode.CHAPTER_MISS_FIRST)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_story_need_3_star")); 
		}
	}

	private void InitIcon()
	{
		// The single-sweep icon shows a card when any card is owned, and the five-sweep icon shows
		// a card only with at least five. For example, 3 cards show the card icon on the single
		// button and the money icon on the five-fold one.
		bool isHasItem = KnapsackManager.GetInstance().HasItem(KnapsackType.QuickBattleCard);
		bool isShowCardNotify = KnapsackManager.GetInstance().GetItemNum(KnapsackType.QuickBattleCard) < 5;
		NGUITools.SetActive(quickAttackCardObj,isHasItem);
		NGUITools.SetActive(quickAttackMoneyObj,!isHasItem);
		NGUITools.SetActive(quickAttack5CardObj,!isShowCardNotify);
		NGUITools.SetActive(quickAttack5MoneyObj,isShowCardNotify);
	}
	
	private void AddStar(int star)
	{
		// Any previous badge is detached and destroyed so repeated calls leave only one badge
		// under startPoint.
		if (starObject_ != null) 
		{
			starObject_.transform.parent = null;
			UnityEngine.Object.Destroy(starObject_);
			starObject_ = null;
		}
		
		// Stages with no star record load the zero-star prefab whatever star value is passed.
		if (TranscriptManager.GetInstance().GetIsHasStar(story_.GetStoryId())) 
		{
			starObject_ = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load(string.Format(STAR_PATH,star))));
		} 
		else 
		{
			starObject_ = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load(string.Format(STAR_PATH,0))));
		}
		
		NGUIUtility.SetParent(starObject_,startPoint);
	}
}
