/*
 * Renders one row of the player's match history. UpdateItem copies the player's and the opponent's
 * data from a BudoMyGameLogInfo into two cells, fills the cup and stage-group text, and shows the
 * reward block only when the player won. OnRequeset replays the match from a log file already
 * saved under the log id, or else asks the server for the log and saves the reply before
 * replaying. ReplayImpl parses the saved file's log string, wraps it for the attacking or
 * defending side, sets the live page at tab 3 as the steps page unless a guide is running, and
 * loads a battle scene.
 */
using System;
using UnityEngine;

public class BudoMyGameItem : MonoBehaviour
{

	/// <summary>
	/// These are sprite names that IsAttack sets on anchorStatue: WIN_NAME for true and LOSE_NAME
	/// for false.
	/// </summary>
	private const string WIN_NAME = "gong";
	private const string LOSE_NAME = "fang";
	

	[Serializable]
	public class UIBudoMyGameItemCell
	{
		public UISprite sptIcon;
		public Transform anchorStatue;
		public UILabel lbName;
		public UILabel lbLevel;
		public UILabel statue;

		public bool IsAttack
		{
			set
			{
				if (value)
				{
					NGUIUtility.SetSprite(WIN_NAME, anchorStatue);
				}
				else
				{
					NGUIUtility.SetSprite(LOSE_NAME, anchorStatue);
				}
			}
		}
		
		/// <summary>
		/// Only the status label changes here, taking the win or the lose text; the name label is
		/// assigned its own value.
		/// </summary>
		public bool IsWinner
		{
			set
			{
				if (value)
				{
					lbName.text = lbName.text;
					statue.text = LanguageManager.GetInstance().GetText("dialog_win_label");
				}
				else
				{
					lbName.text = lbName.text;
					statue.text = LanguageManager.GetInstance().GetText("dialog_lose_label");
				}
			}
		}
		
		//设置名字和贵族
		public void SetName(string name, int nobility)
		{
			// GUIHelpManager draws the name and nobility onto the name label's transform.
			GUIHelpManager.GetInstance().SetName(name,nobility,lbName.transform,false);
		}
	} 
	
	public UIBudoMyGameItemCell left;
	public UIBudoMyGameItemCell right;
	
	public LanguageBudoTextPair lbVideo;
	public GameObject htmlObj;
	public UILabel lbCup;
	
	public UILabel lbGroup;
	public UILabel lbIsReceive;
	
	private BudoItemInfo leftInfo_;
	private BudoItemInfo rightInfo_;
	private BudoMyGameLogInfo logInfo_; 
	
	private int cup_;
	private int stage_;
	private int group_;
	private bool isReceive_;

	
	/// <summary>
	/// Updates the item.
	/// </summary>
	/// <param name="info">Info.</param>
	public void UpdateItem(BudoMyGameLogInfo info)
	{
		lbVideo.Refresh ();
		
		logInfo_ = info;
		
		// The enemy side's winner and role flags were already negated by BudoMyGameLogInfo.Load,
		// so both cells read them the same way.
		leftInfo_ = logInfo_.Myself;
		rightInfo_ = logInfo_.Enemy;
		
		// Cup, stage, group and receive state are taken from the player's side only.
		cup_ = leftInfo_.Cup;
		stage_ = leftInfo_.Stage;
		group_ = leftInfo_.Group;
		
		isReceive_ = leftInfo_.IsReceive;
		
		NGUIUtility.SetPlayerIcon(left.sptIcon.transform, leftInfo_.IconID, false);
		left.lbLevel.text = leftInfo_.Level.ToString();
		left.SetName(leftInfo_.Name, leftInfo_.Nobility);
		left.IsAttack = leftInfo_.RoleType;
		left.IsWinner = leftInfo_.IsWinner;
		
		NGUIUtility.SetPlayerIcon(right.sptIcon.transform, rightInfo_.IconID, false);
		right.lbLevel.text = rightInfo_.Level.ToString();
		right.SetName(rightInfo_.Name, rightInfo_.Nobility);
		right.IsAttack = rightInfo_.RoleType;
		right.IsWinner = rightInfo_.IsWinner;

		lbCup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_cup.ToString()), cup_);

		// Two lookups happen here: the string formatted from the budu_stage text with the stage
		// number is itself used as a language key, and that key's text goes into the group label.
		string tStage = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_stage.ToString()), stage_);
		tStage = LanguageManager.GetInstance ().GetText (tStage);
		lbGroup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_stage_group.ToString()), tStage, group_);
		
		string budoLabelReward = LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_mygame_reward.ToString());
		htmlObj.GetComponent<BudoMyGameRewardSeq>().SetRewardInfo(budoLabelReward, logInfo_.Rewards);
		
		// The reward sequence is filled in every case but shown only when the player won.
		htmlObj.SetActive(leftInfo_.IsWinner);

		lbIsReceive.text = isReceive_ == true ? LanguageManager.GetInstance().GetText(LanguageBudoKey.budu_label_has_receive.ToString()) : string.Empty;

	}
	
	void OnRequeset()
	{		
		// The saved local log is checked first, and the server is asked only when LoadBudoLog
		// returns null.
		if (BudoManager.GetInstance().LoadBudoLog(leftInfo_.LogId.ToString()) == null) {
			SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_BUDO_MYGAME_WATCH_LOG, new CSharpCallbackFun(OnRequestSuccess),new CSharpCallbackFun(OnRequestFail));
			command.AddField("logId", leftInfo_.LogId);
			SocketManager.GetInstance().Send(command);
		}else{
			ReplayImpl ();
		}
	}
	
	private void OnRequestSuccess(MiniJson.JsonValue json)
	{
		SaveLogToLocal(json);
		ReplayImpl ();
	}
	
	/// <summary>
	/// A failed download does nothing, so no tip is shown.
	/// </summary>
	private void OnRequestFail(MiniJson.JsonValue json)
	{
		// nothing
	}
	
	
	/// <summary>
	/// 把日志存到本地
	/// </summary>
	/// <param name="logJson">Log json.</param>
	private void SaveLogToLocal(MiniJson.JsonValue logJson) {
		
		// A null or JSON-null reply is not saved. ReplayImpl then finds no file and shows the
		// replay-fail tip.
		if (logJson == null || logJson.IsNull())
			return;
		
		BudoManager.GetInstance().SaveBudoLog(leftInfo_.LogId.ToString(), logJson);
	}	
	
	
	/// <summary>
	/// The log is re-read from the file even right after a download, so both paths replay from the
	/// same saved data.
	/// </summary>
	private void ReplayImpl(){
		MiniJson.JsonValue noticeJson = null;
		// Exceptions from loading or parsing are logged and end in the same replay-fail tip.
		try{
			noticeJson = BudoManager.GetInstance().LoadBudoLog(leftInfo_.LogId.ToString());
		}catch(Exception e){
			BJDebug.Log("Exception"+e.ToString());
		}

		if (noticeJson == null || noticeJson.IsNull()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}
		
		MiniJson.JsonValue jsonVal = null;
		try{
			// The log field holds a string that is parsed a second time into JSON.
			jsonVal = MiniJson.JsonUtility.ToObjectFromJS(noticeJson.Get("log").GetString());
		}catch(Exception e){
			BJDebug.Log("Exception"+e.ToString());
		}
		if (jsonVal == null || jsonVal.IsNull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
			return;
		}
		//       0:进攻方录像
		//　　 1:防守方录像
		if (!GuideManager.GetInstance().IsWorking()) {
			SessionManager.GetInstance ().SetStepsPage(new BudoLivePage (3));
		}

		int battleType = leftInfo_.RoleType==true ? 0 : 1;
		BJDebug.Log ("[BudoMyGameItem] : "+MiniJson.JsonUtility.ToString(jsonVal));
		
		MiniJson.JsonValue newJson = BattleArenaController.Wrap(jsonVal, battleType);
		// The wrapped battle JSON is flagged with isLocalVideo set to 1 before the scene is built.
		newJson.Add("isLocalVideo",1);
		// The scene name comes from the scene id inside the wrapped JSON's battleInfo.
		string sceneName = BattleSceneFactory.GetSceneName(newJson.Get("battleInfo").Get("scene").GetInt());
		BattleScene battleScene = new BattleScene(newJson, sceneName);
		HTSceneManager.GetInstance().LoadScene(battleScene);
	}



}
