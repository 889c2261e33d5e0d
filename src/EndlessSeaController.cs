/*
 * Drives the endless-sea panel: it loads its state from the server, mirrors each reply into
 * EndlessSeaManager and private fields, and redraws a left stat panel, a right floor, reward and
 * sweep panel, and a 3D ship or boss for the current floor. Create instantiates the prefab and
 * runs Init for the static labels; NextFrame sends the init request, and its success handler
 * SetData fills in everything else. Reset, buy, encourage, sweep, stop-sweep and battle actions
 * each send a socket command and apply the reply in a matching handler. While a sweep runs, Update
 * counts down to the total sweep time and asks for the next floor when the next-step time passes.
 * Closing re-enables the other screens and sends a time sync.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Debug = BJDebug;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class EndlessSeaController : UIComponent 
{
	#region UI Object
	public PropBarAnimation btnLeftAnimation_;
	public PropBarAnimation btnRightAnimation_;
	public Transform titleTrans;
	public Transform resetCountTrans;
	public Transform resetTrans;

	public GameObject inspriteUpObj;

	public Transform attributeTitleTrans;
	public Transform inspriteTrans;
	public Transform[] skillsTrans;
	
	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	public Transform hitLabelTrans;
	public Transform hitTrans;
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;
	public Transform criLabelTrans;
	public Transform criTrans;
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;

	public UITable uiTable;

	public GameObject rightSideObj;
	public Transform curFloorTitleTrans;
	public Transform myRecordTrans;
	public Transform rankTrans;
	public Transform firstPassTwiceTrans;
	public Transform curFloorRewardTrans;
	public Transform totalRewardTrans;
	public Transform getRewardTrans;
	public Transform remainReliveTrans;
	public GameObject rewardItem;
	public UIGrid rewardGrid;

	public UIGrid uiGrid;

	public Transform sweepOverTrans;
	public Transform sweepTrans;
	public GameObject sweepObj;
	public GameObject startBattleObj;
	public Transform startBattleTrans;
	public Transform sweepRemainTimeTrans;

	public Camera shipCamera;
	public UIShipContainer shipObj;
	public UIShipContainer bossObj;
	public GameObject shipOrBossObj;
	public GameObject surfObj;
	public GameObject bossSurfObj;
	#endregion

	// 时间离散格式
	private const string SHIELD_TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";

	/// <summary>
	/// Selected skills keyed by slot index; filled in RefreshLeftSideUI and read by OnShowSkill, so
	/// a skill click before the first refresh falls into OnShowSkill's catch.
	/// </summary>
	private Dictionary<int, int> selectedSkills_;
	/// <summary>
	/// Multiplier applied to every displayed stat: 1 without encouragement, 1 plus
	/// EncourageSeaBattleProp / 1000 with it, kept in step with the manager's add rate.
	/// </summary>
	private float addRate;
	private bool isInsprite;
	private MiniJson.JsonValue totalRewardInfo;
	private long totalSweepTime;
	private long nextSweepTime;
	private bool isShowTime_;
	/// <summary>
	/// These server-mirrored counters hold -1 until the first init, reset or sweep reply overwrites
	/// them.
	/// </summary>
	private int myRecordNum = -1;
	private int resetNum = -1;
	private int reliveNum = -1;
	private int curFloor = -1;
	private int availableBuyCount = -1;
	/// <summary>
	/// Set when a next-floor sweep request goes out and cleared only by OnStartSweepSuccess, so
	/// Update sends at most one such request at a time.
	/// </summary>
	private bool canReqNext_;
	/// <summary>
	/// Blocks OnSweep for three seconds after a stop-sweep succeeds; DelayClickBtn clears it.
	/// </summary>
	private bool captainHaveRest;
	/// <summary>
	/// Becomes true when the ship's entry tween completes and stays set for the life of the panel;
	/// OnShipClick ignores clicks until then.
	/// </summary>
	private bool isShipMoveOver_;
	private ShipBehaviour rightShipBeh;

	public Renderer cloudRenderer;
	public Material cloudNightMat;
	public Color nightBgColor;

	// 是否是第一次
	private bool isFirstSweep_;

	#region UI初始化

	private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaPanel";
	/// <summary>
	/// Appends a colon to a localized stat name, so "HP" becomes "HP:".
	/// </summary>
	private static string LABEL_FORMAT = "{0}:";

	/// <summary>
	/// Loads and instantiates the panel prefab; Awake runs during Instantiate, before Init, so the
	/// other screens are disabled before any label is set.
	/// </summary>
	public static EndlessSeaController Create()
	{
		GameObject panelObj = (GameObject)Instantiate( Resources.Load(GUI_PATH));
		EndlessSeaController panel = panelObj.GetComponent<EndlessSeaController>();
		panel.Init();
		return panel;
	}

	/// <summary>
	/// Hides the other screens while this panel is open; OnClose turns them back on.
	/// </summary>
	public override void Awake() 
	{
		UIManager.GetInstance().EnableScreens (false);
		base.Awake();
 	}

	/// <summary>
	/// Sets only text that needs no server data and opens or closes the left panel to match the
	/// saved state; the values arrive later through NextFrame and SetData.
	/// </summary>
	private void Init() 
	{
		UIManager.GetInstance().Enable3DCamera(false);
		UIManager.GetInstance().HideMaskLayer();
		addRate = EndlessSeaManager.GetInstance().GetAddRate();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_attribute"), attributeTitleTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hit")), hitLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_dodge")), dodgeLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_crit")), criLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_tenacity")), tenacityLabelTrans);
		ShowProp();
	}

	/// <summary>
	/// Runs only while a sweep countdown is showing. When the total sweep time is reached, it
	/// clears the flag and rebuilds the right side, which swaps the sweep controls back to the
	/// start-battle button through SetState.
	/// </summary>
	void Update()
	{
		if (!isShowTime_)
		{
			return;
		}
		else if (isShowTime_ && EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() <= 0)
		{
			isShowTime_ = false;
			InitRightSide();
			return;
		}
		long curTime = GameManager.GetInstance().GetCurrentTime();
		long totalTime = EndlessSeaManager.GetInstance().GetTotalSweepTime();
		long nextTime = EndlessSeaManager.GetInstance().GetNextSweepTime();
		
		long remaindBeginTime = totalTime - curTime;
		// This fires once the clock reaches or passes the server's next-step time. canReqNext_ stays true
		// from the request until its success handler runs, so later frames send no second floor
		// request, and a refused one is not sent again.
		if (curTime >= nextTime && !canReqNext_)
		{
			OnNextFloorSweep();
		}

		// Example: 3725 seconds left gives 1 hour, 2 minutes, 5 seconds, shown as "01:02:05";
		// Hours is the hour component only, so whole days do not appear.
		TimeSpan span = TimeSpan.FromSeconds(remaindBeginTime);
		string shieldTimeStr = string.Format(SHIELD_TIME_FORMAT, span.Hours, span.Minutes, span.Seconds);
		string text = string.Format(LanguageManager.GetInstance().GetText("endless_sea_remain_time"), shieldTimeStr);

		isShowTime_ = true;
		NGUIUtility.SetLabelText(text, sweepRemainTimeTrans);
	}

	/// <summary>
	/// The label shows EncourageSeaBattleProp / 10 while the stat multiplier uses / 1000, so a
	/// value of 100 shows as 10 and scales stats by 1.1; inspriteUpObj is visible only once
	/// encouraged.
	/// </summary>
	private void SetInspriteTxt()
	{
		if (EndlessSeaManager.GetInstance().GetIsInsprite())
		{
			NGUITools.SetActive(inspriteUpObj, true);
			NGUIUtility.SetLabelText(
				string.Format(LanguageManager.GetInstance().GetText("endless_sea_had_insprite_add"), GlobalConfigManager.EncourageSeaBattleProp / 10), 
				inspriteTrans);
		}
		else
		{
			NGUITools.SetActive(inspriteUpObj, false);
			NGUIUtility.SetLabelText(
				string.Format(LanguageManager.GetInstance().GetText("endless_sea_not_insprite_click"), GlobalConfigManager.EncourageSeaBattleProp / 10),
				inspriteTrans);

		}
	}

	/// <summary>
	/// Requests the panel's state for this user; the reply is applied by SetData, and a failure
	/// leaves the panel with only the static labels from Init.
	/// </summary>
	public override void NextFrame() 
	{
		UIManager.GetInstance().HideMaskLayer ();
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_SEA_INIT, OnInitReqSuccess, OnInitReqFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}

	// 初始化船
	private void InitShip() 
	{
		// The ship data is looked up by the current floor. A non-empty boss id selects the boss
		// container, boss surf and BossFactory; otherwise the ship container, ordinary surf and
		// ShipFactory are used. In both cases the model is moved to the layer the ship camera
		// draws.
		WarShipInfo shipData = EndlessSeaManager.GetInstance().GetWarShipInfoById(EndlessSeaManager.GetInstance().GetCurFloor());
		if (shipData.GetBossId() != string.Empty) 
		{
			NGUITools.SetActive(bossSurfObj, true);
			NGUITools.SetActive(surfObj, false);
			NGUITools.SetActive(shipObj.gameObject, false);
			NGUITools.SetActive(bossObj.gameObject, true);
			rightShipBeh = BossFactory.GetInstance().CreateBoss(shipData.GetBossId());
			bossObj.SetShipBehaviour(rightShipBeh.transform.gameObject);
			HTUtility.ChangeLayer(bossObj.gameObject, "endlessSeaShip", true);
			SetBossSacle(shipData.GetBossId());
			rightShipBeh.transform.localPosition = Vector3.zero;
		}
		else 
		{
			NGUITools.SetActive(surfObj, true);
			NGUITools.SetActive(bossSurfObj, false);
			NGUITools.SetActive(shipObj.gameObject, true);
			NGUITools.SetActive(bossObj.gameObject, false);
			rightShipBeh = ShipFactory.GetInstance().BuildShip(shipData, 0, 0, 0);
			shipObj.SetShipBehaviour(rightShipBeh.transform.gameObject);
			HTUtility.ChangeLayer(shipObj.gameObject, "endlessSeaShip", true);
			rightShipBeh.transform.localPosition = Vector3.zero;
		}
		// Pushes the container out to z = 1000 and tweens it back to its resting position over 2
		// seconds; ShipMoveOver then enables ship clicks.
		Vector3 startPos = shipOrBossObj.transform.localPosition;
		Vector3 targetPos = startPos;
		startPos.z = 1000f;
		shipOrBossObj.transform.localPosition = startPos;
		HOTween.To(shipOrBossObj.transform, 2f, new TweenParms().Prop("localPosition", targetPos).OnComplete(ShipMoveOver)).Play();
	}

	private void ShipMoveOver() 
	{
		isShipMoveOver_ = true;
	}

	/// <summary>
	/// Sets scale, and for some ids position, by boss id; an id not in the switch keeps the
	/// container's current scale and position.
	/// </summary>
	public void SetBossSacle(string bossId) 
	{
		Vector3 vector = bossObj.transform.localScale;
		switch(bossId)
		{
		case "boss1" : {
			vector = new Vector3(1.5f,1.5f,1.5f);
			bossObj.transform.rotation = Quaternion.Euler(0,270,0);
			break;
		}
		case "boss2" : {
			vector = new Vector3(2,2,2);
			bossObj.transform.rotation = Quaternion.Euler(0,270,0);
			break;
		}
		case "boss3" : {
			vector = Vector3.one;
			bossObj.transform.rotation = Quaternion.Euler(0,260,0);
			bossObj.transform.localPosition = new Vector3(0,-63,0);
			break;
		}
		case "boss4" : {
			vector = new Vector3(10,10,10);
			bossObj.transform.rotation = Quaternion.Euler(0,270,0);
			bossObj.transform.localPosition = new Vector3(0,60,0);
			break;
		}
		}
		bossObj.transform.localScale = vector;
		bossObj.transform.rotation = Quaternion.Euler(0,270,0);


	}

	/// <summary>
	/// Destroys the previous model before building the one for the current floor. Zeroing bossObj's
	/// position first keeps the offsets SetBossSacle gives boss3 and boss4 from carrying over to
	/// the next boss.
	/// </summary>
	private void ResetShip() 
	{
		if (rightShipBeh != null)
		{
			Destroy(rightShipBeh.gameObject);
			rightShipBeh = null;
		}
		bossObj.transform.localPosition = new Vector3(0,0,0);
		InitShip();
	}

	private void OnInitReqSuccess (MiniJson.JsonValue jsonData) 
	{
		SetData (jsonData);
	}

	private void OnInitReqFail(MiniJson.JsonValue jsonData) 
	{

	}

	/// <summary>
	/// Copies the server fields into the private fields and the manager; the manager must be
	/// updated first because every refresh below reads from it rather than from the reply.
	/// </summary>
	private void SetData(MiniJson.JsonValue jsonData) 
	{
		// 左侧属性的数据
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		MiniJson.JsonValue totalRewardJsonInfo = new MiniJson.JsonValue();
		// The manager receives the reward list wrapped under a "rewardInfo" key, not the raw
		// value.
		totalRewardJsonInfo.Add("rewardInfo", totalRewardInfo);
		myRecordNum = jsonData.Get("maxSeaId").GetInt();
		resetNum = jsonData.Get("resetCount").GetInt();
		reliveNum = jsonData.Get("reviveCount").GetInt();
		isInsprite = jsonData.Get("isEncouraged").GetInt() > 0 ? true : false;
		curFloor = jsonData.Get("curSeaId").GetInt();
		availableBuyCount = jsonData.Get("availableBuyCount").GetInt();
		totalSweepTime = jsonData.Get("totalSweepTime").GetLong();
		nextSweepTime = jsonData.Get("nextSweepTime").GetLong();

		EndlessSeaManager.GetInstance().SetTotalRewardInfo(totalRewardJsonInfo);
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		EndlessSeaManager.GetInstance().SetReliveNum(reliveNum);
		EndlessSeaManager.GetInstance().SetIsInsprite(isInsprite);
		EndlessSeaManager.GetInstance().SetMyRecordNum(myRecordNum);
		EndlessSeaManager.GetInstance().SetAvailableButCount(availableBuyCount);
		EndlessSeaManager.GetInstance().SetTotalSweepTime(totalSweepTime);
		EndlessSeaManager.GetInstance().SetNextSweepTime(nextSweepTime);
		// This only turns the countdown on; a finished sweep leaves isShowTime_ as it was, which
		// is false on a fresh panel.
		if (EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			isShowTime_ = true;
		}
		// These run after SetIsInsprite so the label text and the add rate reflect this reply's
		// encouragement state.
		SetInspriteTxt();
		SetLeftPropertyData();

		// Runs after isShowTime_ is set, because SetState inside it picks the sweep or
		// start-battle controls from that flag.
		InitRightSide();

		RefreshOtherUI();
		
		ResetShip();
	}
	#endregion

	#region 右侧UI初始化
	/// <summary>
	/// Rebuilds the floor labels, the sweep or battle controls and the current floor's reward icons
	/// from manager state; it runs after every reply that changes the floor or sweep times, and
	/// when the countdown ends.
	/// </summary>
	private void InitRightSide()
	{
		InitData();
		InitCurReward();
	}

	private void InitData()
	{
		// 已经全部通关
		if (!EndlessSeaManager.GetInstance().GetIsPass()) 
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_cur_floor_title"), EndlessSeaManager.GetInstance().GetCurFloor()), curFloorTitleTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"), curFloorTitleTrans);
		}
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_my_record"), EndlessSeaManager.GetInstance().GetMyRecordNum()), myRecordTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sailor_rank_btn_name"), rankTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_cur_level_reward"), curFloorRewardTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_total_reward"), totalRewardTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_get_reward"), getRewardTrans);
		// The first-pass banner appears only for a floor above the player's record, that is, one
		// not yet cleared.
		if (EndlessSeaManager.GetInstance().GetCurFloor() <= EndlessSeaManager.GetInstance().GetMyRecordNum())
		{
			NGUITools.SetActive(firstPassTwiceTrans.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(firstPassTwiceTrans.gameObject, true);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_first_pass_reward_twice"), firstPassTwiceTrans);
		}
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_remain_relive_count"), EndlessSeaManager.GetInstance().GetReliveNum()), remainReliveTrans);
		// 服务器根据消耗复活次数判断是否有复活次数，如果有复活次数，显示复活次数
		// 如果没有复活次数，显示0， 如果剩余次数为-1显示-1，如果为-2显示0
		if (EndlessSeaManager.GetInstance().GetReliveNum() == -2) 
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_remain_relive_count"), 0), remainReliveTrans);
		}

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_sweep_over"), sweepOverTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_start_battle"), startBattleTrans);
		SetState();
	}

	// 根据扫荡的时间判断显示“开始扫荡”或是“继续扫荡” 
	private void SetState()
	{
		if (isShowTime_)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_cancel_sweep"), sweepTrans);
			NGUITools.SetActive(sweepRemainTimeTrans.gameObject, true);
			NGUITools.SetActive(sweepObj, true);
			NGUITools.SetActive(startBattleObj, false);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_start_sweep"), sweepTrans);
			NGUITools.SetActive(sweepRemainTimeTrans.gameObject, false);
			NGUITools.SetActive(sweepObj, false);
			NGUITools.SetActive(startBattleObj, true);
		}	
	}

	/// <summary>
	/// Once every floor is passed this returns before touching the grid, so the previous floor's
	/// reward icons stay in place.
	/// </summary>
	private void InitCurReward()
	{
		EndlessSeaInfo info = EndlessSeaManager.GetInstance().GetDataById(EndlessSeaManager.GetInstance().GetCurFloor());
		if (EndlessSeaManager.GetInstance().GetIsPass())
		{
			return;
		}
		RewardInfo rewardInfo = info.GetRewardInfo();
		List<KnapsackItem> rewards = new List<KnapsackItem>();
		rewards = rewardInfo.GetItems();
		KnapsackItem coinItem = null;
		if (info.GetAddCoin() > 0) 
		{
			// A floor coin reward is added as an extra coin item so it appears as an icon after
			// the listed items.
			coinItem = KnapsackItem.Create(KnapsackType.Coin, info.GetAddCoin());
			rewards.Add(coinItem);
		}
		// Old icons are removed first so repeated refreshes do not stack them.
		ResetCurRewardItems();
		// The template is activated only while it is cloned, so each clone starts active while the
		// template itself stays hidden in the grid.
		NGUITools.SetActive(rewardItem.gameObject, true);
		foreach (KnapsackItem item in rewards)
		{
			StoryRewardController reward = StoryRewardController.CreateByPrefab(rewardItem, item, false);
			NGUIUtility.SetParent(reward.gameObject, rewardGrid.gameObject);
		}
		NGUITools.SetActive(rewardItem.gameObject, false);
		rewardGrid.Reposition();
		// The coin entry appended above is taken out again, leaving rewards with only what
		// GetItems returned.
		if (coinItem != null && rewards.Contains(coinItem))
		{
			rewards.Remove(coinItem);
		}
	}

	private void InitTotalRewards()
	{
		ResetTotalRewardItems();
		StartCoroutine(InitTotalRewardItem());
	}

	/// <summary>
	/// Yielding a plain value resumes on the next frame, after the children destroyed in
	/// ResetTotalRewardItems have gone, so the grid repositions only the new icons.
	/// </summary>
	IEnumerator InitTotalRewardItem()
	{
		yield return 5;
		RewardInfo info = EndlessSeaManager.GetInstance().GetTotalRewardInfo();
		List<KnapsackItem> data = info.GetItems();
		foreach (KnapsackItem item in data)
		{
			StoryRewardController reward = StoryRewardController.Create(item);
			NGUIUtility.SetParent(reward.gameObject, uiGrid.gameObject);
		}
		uiGrid.repositionNow = true;
	}

	private void ResetCurRewardItems()
	{
		// DestroyImmediate lowers childCount at once; with Destroy, which waits until the end of
		// the frame, this loop would never see the count drop.
		while (rewardGrid.transform.childCount > 0)
		{
			DestroyImmediate(rewardGrid.transform.GetChild(0).gameObject);
		}
	}
	
	private void ResetTotalRewardItems()
	{
		// Destroy waits until the end of the frame, so indices stay valid while this loop walks
		// the children.
		Transform tr = uiGrid.transform;
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform childTr = tr.GetChild(i);
			GameObject.Destroy(childTr.gameObject);
		}
	}
	#endregion

	private void SetLeftPropertyData()
	{
		if (EndlessSeaManager.GetInstance().GetIsInsprite()) 
		{
			// Example: an EncourageSeaBattleProp of 50 gives a rate of 1.05; without encouragement
			// the rate is exactly 1.
			EndlessSeaManager.GetInstance().SetAddRate(1f + GlobalConfigManager.EncourageSeaBattleProp / 1000f);
		}
		else
		{
			EndlessSeaManager.GetInstance().SetAddRate(1);
		}
		RefreshLeftSideUI();
	}

	/// <summary>
	/// Reads the add rate back from the manager, so it shows whatever SetLeftPropertyData or
	/// OnSpriteSuccess stored last.
	/// </summary>
	private void RefreshLeftSideUI() 
	{
		addRate = EndlessSeaManager.GetInstance().GetAddRate();
		selectedSkills_ = PlayerInfo.GetInstance().GetSelectedSkills();
		int i = 0;
		// Slots are filled in the dictionary's enumeration order, one skillsTrans entry per value,
		// so skillsTrans needs at least as many entries as there are selected skills.
		foreach(int skill in selectedSkills_.Values)
		{
			NGUITools.SetActive(skillsTrans[i].parent.gameObject, true);
			UISprite sprite = skillsTrans[i].GetComponent<UISprite>();
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skill), skillsTrans[i]);
			
			Transform box = skillsTrans[i].transform.parent.Find("box").transform;
			// Main skills get the "zdx" frame and all other cast times get "bdx".
			string boxName = SkillManager.GetInstance().GetSkillCastTime(skill) == BattleSkillCastTime.MainSkill ? "zdx" : "bdx";
			NGUIUtility.SetSprite(boxName, box);
			// Skill id 0 marks an empty slot, and its whole slot is hidden.
			if (skill == 0)
			{
				NGUITools.SetActive(skillsTrans[i].parent.gameObject, false);
				sprite.alpha = 0.3f;
			}
			else
			{
				sprite.alpha = 1;
			}
			i++;
		}
		uiTable.Reposition();

		//生命值显示为当前生命值（英雄属性+当前英雄残血属性）乘以NG加成比例后的数值
		//护甲值、鱼雷伤害值、火炮伤害值、命中值、射速值、闪避值、暴击值、韧性值，同理。
		//显示时去掉小数点后数值
		BattleInfo data = PlayerManager.GetInstance().GetBattleInfo(PlayerInfo.GetInstance().GetLevel());
		// The cast truncates: an hp of 1234 at rate 1.05 gives 1295.7, shown as 1295.
		NGUIUtility.SetLabelText(((int)(data.hp_ * addRate)).ToString(), hpTrans);
		NGUIUtility.SetLabelText(((int)(data.armor_ * addRate)).ToString(), armorTrans);
		NGUIUtility.SetLabelText(((int)(data.motion_ * addRate)).ToString(), motionTrans);
		NGUIUtility.SetLabelText(((int)(data.attack_ * addRate)).ToString(), attackTrans);
		NGUIUtility.SetLabelText(((int)(data.hit_ * addRate)).ToString(), hitTrans);
		NGUIUtility.SetLabelText(((int)(data.dodge_ * addRate)).ToString(), dodgeTrans);
		NGUIUtility.SetLabelText(((int)(data.critical_ * addRate)).ToString(), criTrans);
		NGUIUtility.SetLabelText(((int)(data.tenacity_ * addRate)).ToString(), tenacityTrans);
	}	

	// 刷新其他地方UI
	private void RefreshOtherUI()
	{
		// The same button reads as reset or buy depending on the manager's reset state;
		// OnResetOrBuy decides what a click does from the reset count instead.
		if (EndlessSeaManager.GetInstance().GetIsResetState()) 
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("endless_sea_reset_name"), resetTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_buy"), resetTrans);
		}
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("endless_sea_reset_count_title"), EndlessSeaManager.GetInstance().GetResetNum()), resetCountTrans);
	}

	#region 点击事件处理

	public void OnRank()
	{
		EndlessSeaRankController.CreateRank(HideMaskLayer);
	}

	public void OnReward()
	{
		//判断server推过来的数据，如果为空，则不弹出奖励信息
		if (EndlessSeaManager.GetInstance().GetTotalRewardInfo().GetItems().Count == 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_total_reward"));
			return;
		}
		EndlessSeaTotalRewardController.Create(HideMaskLayer);
	}

	public void OnBattle()
	{
		OnBattleRequest();
	}

	/// <summary>
	/// Starts an endless battle against the current floor; OnReqSuccess loads the battle scene from
	/// the reply.
	/// </summary>
	private void OnBattleRequest()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnReqSuccess, OnReqFail);
		MiniJson.JsonValue arrayValue = MiniJson.JsonValue.Array();
		arrayValue.Add(PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("gpIds", arrayValue);
		cmd.AddField("battleInfo", BattleSceneResultController.WrapBattleInfo(BattleFightId.endless, "enemyId"
		                                                                     , EndlessSeaManager.GetInstance().GetCurFloor(), 0));
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnReqSuccess(MiniJson.JsonValue jsonData)
	{
		// The session page is recorded only outside the guide.
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetPage(SessionManager.Page.EndSea);
		}
		MiniJson.JsonValue root = BattleEndlessController.Wrap(jsonData.Get("root"), EndlessSeaManager.GetInstance().GetCurFloor());
		
		string bossId = root.Get("defendUserInfos").Get("boss").GetString();
		bool isBossBattle = !string.IsNullOrEmpty(bossId);
		// A non-empty boss id in the reply selects the boss scene; otherwise the scene comes from
		// the data that GetDataById returns for -1, and that scene name is also written into
		// battleInfo.
		string levelName = isBossBattle ? BattleSceneFactory.GetBossSceneName(bossId) : BattleSceneFactory.GetSceneName(EndlessSeaManager.GetInstance().GetDataById(-1).GetScene());
		if (!isBossBattle) 
		{
			root.Get("battleInfo").Add("scene", EndlessSeaManager.GetInstance().GetDataById(-1).GetScene());
		}
		BattleScene battleScene = new BattleScene (root, levelName);
		HTSceneManager.GetInstance().LoadScene(battleScene);
	}

	private void OnReqFail(MiniJson.JsonValue jsonData) 
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_HAVE_RELIVE_COUNT) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
		}
	}

	/// <summary>
	/// The clicked object's name is split on '_' and the second part is used as the skill-slot key,
	/// so "skill_2" reads slot 2. Bad names, missing keys and a null dictionary are all absorbed by
	/// the empty catch, and ids of 0 or less open nothing.
	/// </summary>
	public void OnShowSkill(GameObject target) 
	{
		try 
		{
			string[] names = target.name.Split ("_"[0]);
			int index = int.Parse (names [1]);
			int skillId = selectedSkills_[index];
			if(skillId > 0)
			{
				UIComponent skillDetail = SkillManager.GetInstance().ShowSkill(skillId);
			}
		}
		catch (System.Exception)
		{
		}

	}
	#endregion

	#region 左右动画

	/// <summary>
	/// Puts the left panel in the state stored in the manager without changing that state.
	/// </summary>
	public void ShowProp()
	{
		if (EndlessSeaManager.GetInstance().GetIsLeftOpen())
		{
			StartCoroutine(btnLeftAnimation_.PlayRevertAnimation());
		}
		else
		{
			StartCoroutine(btnLeftAnimation_.PlayAnimation());
		}
	}

	/// <summary>
	/// Clicks during a running animation are ignored, so the stored open flag always matches the
	/// last animation that was started.
	/// </summary>
	public void OnShowProp()
	{
		if (btnLeftAnimation_.IsFinish())
		{
			if (EndlessSeaManager.GetInstance().GetIsLeftOpen())
			{
				StartCoroutine(btnLeftAnimation_.PlayAnimation());
				EndlessSeaManager.GetInstance().SetIsLeftOpen(false);
			}
			else 
			{
				StartCoroutine(btnLeftAnimation_.PlayRevertAnimation());
				EndlessSeaManager.GetInstance().SetIsLeftOpen(true);
			}
		}
	}

	public void OnSkill() 
	{
		UITabsComponent skillPanel = UITabsComponent.Create("GUI/Skill/SkillTabPanel");
		skillPanel.SetCloseCallback(OnCloseSkill);
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSkill);
	}

	/// <summary>
	/// The skill panel may change the selected skills, so the left side is redrawn when it closes.
	/// </summary>
	private void OnCloseSkill() 
	{
		RefreshLeftSideUI();
		HideMaskLayer(null);
	}
	#endregion

	#region 元素点击事件

	/// <summary>
	/// A positive reset count resets; a count of zero offers a purchase when purchases remain,
	/// otherwise a tip; a negative count does nothing.
	/// </summary>
	public void OnResetOrBuy()
	{
		if (EndlessSeaManager.GetInstance().GetResetNum()  > 0) 
		{
			OnReset();
		}
		else if (EndlessSeaManager.GetInstance().GetResetNum() == 0)
		{
			if (EndlessSeaManager.GetInstance().GetAvailableButCount() > 0) 
			{
				OnBuy();
			}
			else 
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_has_buy_count"));
			}
		}
	}

	private void OnReset()
	{
		// A reset is refused while the sweep time is still running.
		if (EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_in_sweep_not_reset"));
			HideMaskLayer(null);
			return;
		}
		ConfirmDlg dlg = ConfirmDlg.CreateConfirm(delegate(GameObject sender) {
			// Resetting pays out the accumulated rewards, so coins are checked first: a full coin
			// store stops with a tip, a store that these coins would fill asks for a second
			// confirmation, and otherwise the reset is sent at once.
			RewardInfo rewards = EndlessSeaManager.GetInstance().GetTotalRewardInfo();
			int coinCount = EndlessSeaManager.GetInstance().GetCoin(rewards);
			if (coinCount > 0 && PlayerInfo.GetInstance().IsCoinFull())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				HideMaskLayer(null);
				return;
			}

			if (coinCount > 0 && PlayerInfo.GetInstance().IsCoinWillFull(coinCount))
			{
				UIConfirmController.CreateWithText(OnResetReq,  
				    HideMaskLayer, 
				    LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				HideMaskLayer(null);
				return;
			}
			// The GameObject argument is not read by OnResetReq; this component's own object is
			// passed.
			OnResetReq(gameObject);
			return;
		}, HideMaskLayer, LanguageManager.GetInstance().GetText("endless_sea_reset_get_reward"), true);
	}

	private void OnResetReq(GameObject go)
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_SEA_RESET, OnResetReqSuccess, OnResetReqFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void  OnBuy()
	{
		// After confirmation, sends the purchase; OnBuyReqSuccess updates only the reset count and
		// its label.
		ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(delegate(GameObject sender) { 
			//购买清除复活
			SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_SEA_BUY, OnBuyReqSuccess, OnBuyReqFail);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			SocketManager.GetInstance().Send(cmd);
			return;
		}, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_buy"), GlobalConfigManager.CostOfBuySeaReset), true);
	}
	
	private void OnResetReqSuccess(MiniJson.JsonValue jsonData)
	{
		//将重置之后提示进入
		//当重置之后，奖励奖励累计到邮件
		if (EndlessSeaManager.GetInstance().GetTotalRewardInfo().GetItems().Count > 0) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_reward_to_email"));
		}
		HideMaskLayer(null);
		// The pass flag is cleared before the right side is rebuilt, so the floor title and
		// rewards are shown again.
		EndlessSeaManager.GetInstance().SetIsPass(false);
		NetUtility.ProcessCurrency(jsonData, true);
		PlayerInfo.GetInstance().SetSeaResetTime(jsonData.Get("seaResetTimes").GetInt());
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		
		MiniJson.JsonValue totalRewardJsonInfo = new MiniJson.JsonValue();
		totalRewardJsonInfo.Add("rewardInfo", totalRewardInfo);
		myRecordNum = jsonData.Get("maxSeaId").GetInt();
		resetNum = jsonData.Get("resetCount").GetInt();
		reliveNum = jsonData.Get("reviveCount").GetInt();
		isInsprite = jsonData.Get("isEncouraged").GetInt() > 0 ? true : false;
		curFloor = jsonData.Get("curSeaId").GetInt();
		availableBuyCount = jsonData.Get("availableBuyCount").GetInt();
		totalSweepTime = jsonData.Get("totalSweepTime").GetLong();
		nextSweepTime = jsonData.Get("nextSweepTime").GetLong();
		EndlessSeaManager.GetInstance().SetTotalRewardInfo(totalRewardJsonInfo);
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		EndlessSeaManager.GetInstance().SetReliveNum(reliveNum);
		EndlessSeaManager.GetInstance().SetIsInsprite(isInsprite);
		EndlessSeaManager.GetInstance().SetMyRecordNum(myRecordNum);
		EndlessSeaManager.GetInstance().SetAvailableButCount(availableBuyCount);
		EndlessSeaManager.GetInstance().SetTotalSweepTime(totalSweepTime);
		EndlessSeaManager.GetInstance().SetNextSweepTime(nextSweepTime);
		// From here the reply is applied in the same order as in SetData, for the same reasons.
		if (EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			isShowTime_ = true;
		}
		SetInspriteTxt();
		SetLeftPropertyData();
		
		InitRightSide();
		
		RefreshOtherUI();
		
		ResetShip();
	}

	private void OnResetReqFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_HAD_RESET)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_reset"));
		}
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_RESET_COUNT)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_reset_count"));
		}
		if (errStatus == NetStatusCode.ENDLESS_SEA_IN_SWEEP_NOT_RESET)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_in_sweep_not_reset"));
		}
	}

	private void OnBuyReqSuccess(MiniJson.JsonValue jsonData)
	{
		HideMaskLayer(null);
		NetUtility.ProcessCurrency(jsonData, true);
		resetNum = jsonData.Get("resetCount").GetInt();
		EndlessSeaManager.GetInstance().SetResetNum(resetNum);
		RefreshOtherUI();
	}

	private void OnBuyReqFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_ISHAD_RESET_COUNT)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_ishad_reset_count"));
		}
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_BUY_COUNT)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_buy_count"));
		}
	}

	public void OnInsprite()
	{
		// Encouragement is refused when all floors are passed, when the relive count is -2, and
		// when it is already active; only then is a paid confirmation shown.
		if (EndlessSeaManager.GetInstance().GetIsPass())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"));
			return;
		}
		// 当没有复活次数的时候，-2
		if (EndlessSeaManager.GetInstance().GetReliveNum() == -2)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
			return;
		}
		if (EndlessSeaManager.GetInstance().GetIsInsprite()) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_sprite"));
		}
		else
		{
			ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(delegate(GameObject sender) { 

				//鼓舞请求
				SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_SPRITE, OnSpriteSuccess, OnSpriteFail);
				cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
				SocketManager.GetInstance().Send(cmd);
				return;
			}, HideMaskLayer, string.Format(LanguageManager.GetInstance().GetText("endless_sea_html_insprite"), GlobalConfigManager.CostOfEndlessEncourage), true);
		}
	}

	private void OnSpriteSuccess(MiniJson.JsonValue jsonData)
	{
		HideMaskLayer(null);
		// Example: with a prop of 50 and addRate 1, the new rate is 1.05. The rate is raised only
		// if the manager is not yet encouraged, so a repeated success cannot add twice.
		float time = GlobalConfigManager.EncourageSeaBattleProp / 1000.0f;
		if (!EndlessSeaManager.GetInstance().GetIsInsprite()) 
		{
			addRate += time;
			EndlessSeaManager.GetInstance().SetAddRate(addRate);
			RefreshLeftSideUI();
			EndlessSeaManager.GetInstance().SetIsInsprite(true);
		}
		else
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_insprite"));
		}
		SetInspriteTxt();
	}

	private void OnSpriteFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_HAD_SPRITE)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_had_sprite"));
		}
	}
	
	/// <summary>
	/// Uses the curFloor field from the last server reply, not the manager. Example: record 30,
	/// floor 20 and a sweep time of 60 give 600; with ratio 2 and base time 100 that is 12 after
	/// rounding up. OnSweepOver refuses floors above the record before calling this, so the floor
	/// difference is never negative there.
	/// </summary>
	private int CalculationSpendMoney()
	{
		int recordFloor = EndlessSeaManager.GetInstance().GetMyRecordNum();
		long num = (recordFloor - curFloor) * GlobalConfigManager.SweepTimeOfEndlessSea;
		int result = (int)Mathf.Ceil(num * GlobalConfigManager.RatioOfEndlessSeaSweep / GlobalConfigManager.BaseTimeOfEndlessSeaSweep);
		Debug.Log("num:" + result);
		return result;
	}

	public void OnSweepOver()
	{
		//如果当前总点数大于扫荡的点数
		if (EndlessSeaManager.GetInstance().GetCurFloor() > EndlessSeaManager.GetInstance().GetMyRecordNum())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_over_record"));
			return;
		}
		
		ConfirmDlg dlg = ConfirmDlg.CreateHtmlConfirm(delegate(GameObject go) {
			SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_SWEEP_OVER, OnSweepOverSuccess, OnSweepOverFail);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			SocketManager.GetInstance().Send(cmd);
		}
		                            , HideMaskLayer
		                            , string.Format(LanguageManager.GetInstance().GetText("endless_sea_confirm_to_spend"), CalculationSpendMoney())
		                            , true);
	}

	/// <summary>
	/// Applies the new floor, times and rewards, then redraws the right side, the countdown state
	/// and the ship for the new floor.
	/// </summary>
	private void OnSweepOverSuccess(MiniJson.JsonValue jsonData)
	{
		NetUtility.ProcessCurrency(jsonData, true);
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		
		MiniJson.JsonValue totalRewardJsonInfo = new MiniJson.JsonValue();
		totalRewardJsonInfo.Add("rewardInfo", totalRewardInfo);
		totalSweepTime = jsonData.Get("totalSweepTime").GetLong();
		nextSweepTime = jsonData.Get("nextSweepTime").GetLong();
		curFloor = jsonData.Get("curSeaId").GetInt();
		EndlessSeaManager.GetInstance().SetTotalSweepTime(totalSweepTime);
		EndlessSeaManager.GetInstance().SetNextSweepTime(nextSweepTime);
		EndlessSeaManager.GetInstance().SetTotalRewardInfo(totalRewardJsonInfo);
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		InitRightSide();
		SetTimeState(totalSweepTime);

		ResetShip();
	}
	
	private void OnSweepOverFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_IN_SWEEP)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_in_sweep"));
		}
	}

	/// <summary>
	/// A stop-sweep in the last three seconds blocks the button. A time left below zero starts a
	/// sweep; zero or more sends a stop, so exactly zero counts as running.
	/// </summary>
	public void OnSweep()
	{
		// 当没有扫荡的时候，此时能点击“开始扫荡”
		if (captainHaveRest)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_captain_have_rest"));
			return;
		}
		if (EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() < 0)
		{
			OnStartSweep();
		}
		// 当有扫荡的时候，此时能点击是取消扫荡
		else
		{
			OnCancleSweep();
		}
	}

	private void OnStartSweep()
	{
		// Only floors up to the record can be swept.
		if (EndlessSeaManager.GetInstance().GetCurFloor() > EndlessSeaManager.GetInstance().GetMyRecordNum()) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_over_record"));
			return;
		}
		isFirstSweep_ = true;


		//主动扫荡请求
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_AUTO_SWEEP, OnStartSweepSuccess, OnStartSweepFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("seaId", EndlessSeaManager.GetInstance().GetCurFloor());
		SocketManager.GetInstance().Send(cmd);
	}

	/// <summary>
	/// Asks for the floor after the manager's current one; the success handler updates the floor
	/// and, because isFirstSweep_ is false here, builds the new floor's ship.
	/// </summary>
	private void OnNextFloorSweep()
	{
		canReqNext_ = true;
		isFirstSweep_ = false;
		//主动扫荡请求
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_AUTO_SWEEP, OnStartSweepSuccess, OnStartSweepFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("seaId", EndlessSeaManager.GetInstance().GetCurFloor() + 1);
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnStartSweepSuccess(MiniJson.JsonValue jsonData)
	{
		totalRewardInfo = jsonData.Get("totalRewardInfo");
		
		MiniJson.JsonValue totalRewardJsonInfo = new MiniJson.JsonValue();
		totalRewardJsonInfo.Add("rewardInfo", totalRewardInfo);
		totalSweepTime = jsonData.Get("totalSweepTime").GetLong();
		nextSweepTime = jsonData.Get("nextSweepTime").GetLong();
		curFloor = jsonData.Get("curSeaId").GetInt();
		EndlessSeaManager.GetInstance().SetTotalSweepTime(totalSweepTime);
		EndlessSeaManager.GetInstance().SetNextSweepTime(nextSweepTime);
		EndlessSeaManager.GetInstance().SetTotalRewardInfo(totalRewardJsonInfo);
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		InitRightSide();
		SetTimeState(totalSweepTime);
		// Clearing this lets Update send the next floor request when the new next-step time
		// passes.
		canReqNext_ = false;

		if (!isFirstSweep_)
		{
			ResetShip();
		}
	}

	private void OnStartSweepFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_HAVE_RELIVE_COUNT)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
		}
		else if (errStatus == 5009)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_over_record"));
		}
	}

	private void OnCancleSweep()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_ENDLESS_STOP_SWEEP, OnCancleSweepSuccess, OnCancleSweepFail);
		cmd.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		cmd.AddField("seaId", EndlessSeaManager.GetInstance().GetCurFloor());
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnCancleSweepSuccess(MiniJson.JsonValue jsonData)
	{
		// The sweep button is locked until DelayClickBtn releases it three seconds later.
		captainHaveRest = true;
		totalSweepTime = jsonData.Get("totalSweepTime").GetLong();
		nextSweepTime = jsonData.Get("nextSweepTime").GetLong();
		curFloor = jsonData.Get("curSeaId").GetInt();
		EndlessSeaManager.GetInstance().SetTotalSweepTime(totalSweepTime);
		EndlessSeaManager.GetInstance().SetNextSweepTime(nextSweepTime);
		EndlessSeaManager.GetInstance().SetCurFloor(curFloor);
		InitRightSide();
		SetTimeState(totalSweepTime);
		StartCoroutine(DelayClickBtn());
	}

	IEnumerator DelayClickBtn()
	{
		yield return new WaitForSeconds(3);
		captainHaveRest = false;
	}

	private void OnCancleSweepFail(MiniJson.JsonValue jsonData)
	{
		int errStatus = NetUtility.GetStatusCode(jsonData);
		if (errStatus == NetStatusCode.ENDLESS_SEA_NOT_IN_SWEEP)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_in_sweep"));
		}
	}

	/// <summary>
	/// A ship click starts a battle only after the entry tween, outside scene loading, before all
	/// floors are passed, with a relive count other than -2 and with no sweep running.
	/// </summary>
	public void OnShipClick()
	{
		if (!isShipMoveOver_)
		{
			return;
		}

		#region
		if (HTSceneManager.GetInstance().IsLoadingScene())
		{
			return;
		}
		if (EndlessSeaManager.GetInstance().GetIsPass()) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_have_all_pass"));
			return;
		}
		// 当没有复活次数的时候，-2
		if (EndlessSeaManager.GetInstance().GetReliveNum() == -2) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_not_have_relive_count"));
			return;
		}
		if (EndlessSeaManager.GetInstance().GetTotalSweepTime() - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("endless_sea_in_sweep_not_fight"));
			return;
		}
		// 当props不可点击时，船不做动画。
		if(btnLeftAnimation_.IsFinish())
		{
			// 这里隐藏props面板
			if(EndlessSeaManager.GetInstance().GetIsLeftOpen())
			{
				StartCoroutine(btnLeftAnimation_.PlayAnimation());
			}
			// The camera zooms to a field of view of 10 over 0.7 seconds, and AinComplete then
			// sends the battle request; the right side is hidden at the same time.
			HOTween.To(shipCamera, 0.7f, new TweenParms().Prop("fieldOfView", 10f).OnComplete(AinComplete)).Play();
			//隐藏右边UI
			StartCoroutine(btnRightAnimation_.PlayAnimation());
			
		}
		#endregion
	}
	
	private void AinComplete()
	{
		OnBattle();
	}
	#endregion

	private void HideMaskLayer(GameObject obj)
	{
		UIManager.GetInstance().HideMaskLayer();
	}

	/// <summary>
	/// Sets the countdown flag from the given end time in both directions, unlike SetData, and then
	/// updates the controls to match.
	/// </summary>
	private void SetTimeState(long totalSweepTime)
	{
		if (totalSweepTime - GameManager.GetInstance().GetCurrentTime() > 0)
		{
			isShowTime_ = true;
		}
		else 
		{
			isShowTime_ = false;
		}
		SetState();
	}

	public override void BackEnd() 
	{
		OnClose ();
	}

	/// <summary>
	/// Ends the panel, turns the other screens and mask input back on, then asks for a time sync
	/// whose reply is ignored.
	/// </summary>
	public void OnClose()
	{
		End();
		UIManager.GetInstance().EnableScreens(true);
		UIManager.GetInstance().SetIsMaskInput(false);
		EndOfPanel ();
	}

	private void EndOfPanel()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SYNC_TIME, OnPauseLoginOver);
		SocketManager.GetInstance().Send(cmd);
	}

	public void OnPauseLoginOver(MiniJson.JsonValue jsonData)
	{
	}

	/// <summary>
	/// Uses the device's local clock: an hour before 6 or from 18 on gets the night cloud material
	/// and, when a ship camera exists, the night background, so 5:59 is night, 6:00 is day and
	/// 18:00 is night again.
	/// </summary>
	void Start()
	{
		DateTime dateTime = DateTime.Now;
		if (6 > dateTime.Hour || 18 <= dateTime.Hour)
		{
			cloudRenderer.material = cloudNightMat;
			if (shipCamera != null)
			{
				shipCamera.backgroundColor = nightBgColor;
			}
		}
	}
}
