/*
 * Panel that sends cheat commands to the server and applies the results locally. Each button calls
 * Request with a command name, and some first set a flag. OnRequestSuccess adds experience and
 * currency from any reply and uses the flags to decide whether to reload the LoadScene or resync
 * basic player data. The panel also steps a static skill display level that stays set after the
 * panel closes.
 */
using UnityEngine;
using System;

using MiniJson;

public class CheatController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/CheatPanel";
	
	public const string COMMAND 						= "command";
	public const string COMMAND_ADD_EXP 				= "addExp";
	public const string COMMAND_ADD_COIN 				= "addCoin";
	public const string COMMAND_ADD_FAME 				= "addFame";
	public const string COMMAND_ADD_MONEY 				= "addMoney";
	public const string COMMAND_ADD_SLOTSCORE 			= "addSlotScore";
	/// <summary>
	/// Same string as COMMAND_UNLOCK_STORY, so both unlock buttons send an identical command and
	/// both get the story ID fields in Request.
	/// </summary>
	public const string COMMAND_UNLOCK_ELITE_STORY 		= "unlockStory";
	public const string COMMAND_ADD_PHYSICAL_POWER 		= "addPhysicalPower";
	public const string COMMAND_ADD_EXP_BOOK 			= "addExpBook";
	public const string COMMAND_UNLOCK_STORY 			= "unlockStory";
	public const string COMMAND_UPDATE_CABIN_LEVEL 		= "updateCabinLevel";
	public const string COMMAND_UPDATE_AREAN_RANK 		= "updateAreanRank";
	public const string COMMAND_SPEED_UP_12_HOURS 		= "speedUp12Hours";
	public const string COMMAND_MOCK_1_DAY				= "mock1day";
	
	public const string SKILL_SHOW_LEVEL = "技能显示等级 ";
	public const string SKILL_SHOW_LEVEL_CLOSE = "技能特殊显示关闭 ";
    /// <summary>
    /// Static, so the setting outlives the panel. OnSkill cycles it, and Init shows its current
    /// state.
    /// </summary>
    public static bool IS_SKILL_LIMIT_SHOW = false;
    public static int SKILL_LIMIT_SHOW_LEVEL = 0;
    
	public Transform skillTrans;
	
	private SocketNetCommand loadCommand_;
	
	/// <summary>
	/// Each flag is set by a button around its request and consumed by the next OnRequestSuccess.
	/// All requests share that one handler, so a flag acts on whichever reply arrives first.
	/// </summary>
	private bool isUpdateCabin_;
	private bool isSpeedUp_;
	private bool isSyncData_;
	
	public static void Create()
	{
		Instantiate(Resources.Load(GUI_PATH));
	}

	public override void Start()
	{
		base.Start();
		
		Init();
	}
	
	private void Init()
	{
		if (IS_SKILL_LIMIT_SHOW)
		{
			NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL + SKILL_LIMIT_SHOW_LEVEL, skillTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL_CLOSE, skillTrans);
		}
	}
	
	private void OnSkill()
	{
		// Cycles through levels 1 to 10 and then wraps to off. Example: a press at 10 makes it 11,
		// which resets to 0 and shows the closed label.
		SKILL_LIMIT_SHOW_LEVEL++;
		if (SKILL_LIMIT_SHOW_LEVEL > 10)
		{
			IS_SKILL_LIMIT_SHOW = false;
			SKILL_LIMIT_SHOW_LEVEL = 0;
			NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL_CLOSE, skillTrans);
		}
		else
		{
			IS_SKILL_LIMIT_SHOW = true;
			NGUIUtility.SetLabelText(SKILL_SHOW_LEVEL + SKILL_LIMIT_SHOW_LEVEL, skillTrans);
		}
	}
	
	private void OnClose()
	{
		End();
	}
	
	private void OnAddExp()
	{
		Request(COMMAND_ADD_EXP);
	}
	
	private void OnAddCoin()
	{
		Request(COMMAND_ADD_COIN);
	}
	
	private void OnAddRepute()
	{
		Request(COMMAND_ADD_FAME);
	}
	
	private void OnAddMoney()
	{
		Request(COMMAND_ADD_MONEY);
	}
	
	private void OnAddPhysicalPower()
	{
		Request(COMMAND_ADD_PHYSICAL_POWER);
	}
	
	private void OnAddExpBook()
	{
		Request (COMMAND_ADD_EXP_BOOK);
	}
	
	private void OnUnlockStory()
	{
		Request(COMMAND_UNLOCK_STORY);
		isSyncData_ = true;
	}
	
	private void OnUnlockEliteStory()
	{
		Request(COMMAND_UNLOCK_ELITE_STORY);
		isSyncData_ = true;
	}
	
	private void OnAddSlotScore()
	{
		Request(COMMAND_ADD_SLOTSCORE);
	}
	
	private void OnCabinLevelUp()
	{
		isUpdateCabin_ = true;
		Request(COMMAND_UPDATE_CABIN_LEVEL);
	}
	
	private void OnUpdateAreanRank()
	{
		Request(COMMAND_UPDATE_AREAN_RANK);
	}
	
	private void OnSpeedUpHours()
	{	
		isSpeedUp_ = true;
		Request(COMMAND_SPEED_UP_12_HOURS);
	}
	
	private void OnMockOneDay(){
		isSyncData_ = true;
		Request(COMMAND_MOCK_1_DAY);
	}
	
	private void Request(string command)
	{
		// Each call replaces loadCommand_; commands already in flight still report to
		// OnRequestSuccess.
		loadCommand_ = new SocketNetCommand(NetProtocol.ON_CHEAT, OnRequestSuccess);
		loadCommand_.AddField(COMMAND, command);
		// Unlock requests carry fixed story, elite chapter and last story IDs.
		if (COMMAND_UNLOCK_STORY.Equals(command))
		{
			loadCommand_.AddField("storyId", 3301);
			loadCommand_.AddField("eliteChapterId", 3200);
			loadCommand_.AddField("lastStoryId", 3210);
		}
		loadCommand_.SetIsBlock(false);
		SocketManager.GetInstance().Send(loadCommand_);
	}
	
	private void OnRequestSuccess(JsonValue jsonData)
	{	
		// Applies experience and currency from every reply, whatever command was sent.
		PlayerInfo.GetInstance().AddExp(jsonData.Get(COMMAND_ADD_EXP).GetInt());
		NetUtility.ProcessCurrency(jsonData, true);
		
		int money = jsonData.Get(COMMAND_ADD_MONEY).GetInt();
		// Money is not added locally; a positive amount triggers a basic-data resync instead.
		if (money > 0)
		{
			SyncBasicData();
		}
		
		if (isUpdateCabin_)
		{
			isUpdateCabin_ = false;
			// Cabin level-ups and speed-ups are applied by reloading the LoadScene rather than by
			// updating local state.
			Logout();
		}
	
		if (isSpeedUp_)
		{
			isSpeedUp_ = false;
			Logout();
		}
		
		if (isSyncData_)
		{
			isSyncData_ = false;
			SyncBasicData();
		}
	}
	
	private void Logout()
	{
		LoadScene loadScene = new LoadScene();
		loadScene.Init();
		HTSceneManager.GetInstance().LoadScene(loadScene);
	}
	
	private void SyncBasicData()
	{
		// Reuses the login protocol to fetch basic player data, which SyncBasicOver hands to
		// SignInInitManager.
		SocketNetCommand syncBasicDataCommand =  new SocketNetCommand(this, NetProtocol.ON_LOGIN, SyncBasicOver);
		syncBasicDataCommand.SetIsBlock(false);
		SocketManager.GetInstance().Send(syncBasicDataCommand);
	}
	
	private void SyncBasicOver(JsonValue json)
	{
		SignInInitManager.GetInstance().LoadBasicData(json);
	}
}
