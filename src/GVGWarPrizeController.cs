/*
 * Shows the GVG battle result panel. Init clears GVGManager's win and lose streak counters before
 * InitGUI creates one GVGWarPrizeItem per log round in order, and those items update the same
 * counters. The attacker and defender summary, including names, member counts, kill counts and
 * result tags, comes from the first log entry and the per-round isWin values. Closing calls the
 * finish callback, which defaults to returning to the ship scene, only for non-quick battles.
 */
using UnityEngine;

public class GVGWarPrizeController : UIRootComponent {
    const string GUI_PATH = "GUI/Warfare/GVGWarPrizePanel";


	public UILabel leftResultLable;
	public UILabel rightResultLable;

	public UISprite leftResultSprite;
	public UISprite rightResultSprite;

	public LanguageGVGTextPair titleLable;

	public GameObject replayBtn;
	public GameObject closeBtn;


	public UILabel attackNameLab;
	public LanguageGVGTextPair attackMemberCountTxt;
	public LanguageGVGTextPair attackKillCountTxt;
	public UILabel defendNameLab;
	public LanguageGVGTextPair defendMemberCountTxt;
	public LanguageGVGTextPair defendKillCountTxt;


    //--滚动窗口
    public UIGrid uiGrid;




	bool isWin_;
	bool isQuickBattle_;

	SystemDelegate.VoidDelegate finishCallback_;

	//inputbtn
	public UILabel replayLab;
	public UILabel closeLab;

	BattleParams battleParams_;

	private static string NAME_FORMAT = "{0}•{1}";
	/// <summary>
	/// The two-argument form treats the battle as not quick.
	/// </summary>
	public static GVGWarPrizeController Create(BattleParams battleParams, RewardInfo reward) {
		return GVGWarPrizeController.Create(battleParams, reward, false);
	}

    public static GVGWarPrizeController Create(BattleParams battleParams, RewardInfo reward,bool isQuickBattle) {
        GameObject gui = (GameObject) Instantiate(Resources.Load(GUI_PATH));
        GVGWarPrizeController prize = gui.GetComponent<GVGWarPrizeController>() ;	
        prize.Init(battleParams, reward,isQuickBattle);
        return prize;
    }

    public void Init(BattleParams battleParams, RewardInfo reward, bool isQuickBattle) {

		titleLable.Refresh();



        isWin_ = battleParams.isWin_;
		battleParams_ = battleParams;
		isQuickBattle_ = isQuickBattle;
		//战斗重置次数，每次战斗
		GVGManager.GetInstance().ClearWinNum();
		GVGManager.GetInstance().ClearLoseNum();

		InitGUI();

		// This is set after InitGUI and also runs after InitGUI's early return.
		finishCallback_ = new SystemDelegate.VoidDelegate(BackToShipScene);

	}
	
	public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}
	
	void InitGUI() {




		replayLab.text = LanguageManager.GetInstance().GetText("dialog_button_replay");
		closeLab.text = LanguageManager.GetInstance().GetText("dialog_button_close");
		
		if (isWin_) {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
			
		}
		else {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
		}

		// If "log" is missing, not an array or empty, InitGUI returns here. The summary labels
		// then keep their prefab text.
		MiniJson.JsonValue logValue_ = battleParams_.battleData_.Get("log");
		if(!logValue_.IsArray() || logValue_.GetLength()<=0){
			return;
		}
		//fill in round info
		for(int i=0;i<logValue_.GetLength();i++){
			GVGWarPrizeItem.Create(logValue_, uiGrid.gameObject, i);
		}
		//fill in ui
		uiGrid.Reposition();


		// The flag comes from BattleManager's current params rather than battleParams_. The sound
		// above has already used the unflipped value, while the side labels and counts below use
		// the flipped one.
		bool isRevert = BattleManager.GetInstance().GetBattleParams().isRevert_;

		if(isRevert){
			isWin_ = !isWin_;
		}
		

		// The names and member counts for both sides come from the first round only.
		MiniJson.JsonValue attackJson = logValue_.Get(0).Get("attack");
		MiniJson.JsonValue attackShipJson = attackJson.Get("ship");
		string attackAreaName = attackShipJson.Get("areaName").GetString();
		MiniJson.JsonValue attackSocietyJson = attackShipJson.Get("society");
		string attackSocietyName = attackSocietyJson.Get("name").GetString();
		int attackMemberCount = attackShipJson.Get("memberCount").GetInt();


		attackNameLab.text = string.Format(NAME_FORMAT,attackAreaName,attackSocietyName);
		attackMemberCountTxt.Refresh(attackMemberCount.ToString());

		MiniJson.JsonValue defendJson = logValue_.Get(0).Get("defend");
		MiniJson.JsonValue defendShipJson = defendJson.Get("ship");
		string defendAreaName = defendShipJson.Get("areaName").GetString();
		MiniJson.JsonValue defendSocietyJson = defendShipJson.Get("society");
		string defendSocietyName = defendSocietyJson.Get("name").GetString();
		int defendMemberCount = defendShipJson.Get("memberCount").GetInt();
		
		defendNameLab.text = string.Format(NAME_FORMAT,defendAreaName,defendSocietyName);
		defendMemberCountTxt.Refresh(defendMemberCount.ToString());
		// On a win, the attacker's kills equal the defender member count, and the defender's kills
		// are the rounds with isWin below 1. For example, 5 rounds with two zeros give 2.
		if(isWin_){
			leftResultLable.text = LanguageManager.GetInstance().GetText("dialog_win_label");
			leftResultSprite.spriteName = "image_honor_tag";
			
			rightResultLable.text = LanguageManager.GetInstance().GetText("dialog_lose_label");
			rightResultSprite.spriteName = "image_honor_tag2";
				int loseCount = 0;
				for(int i=0;i<logValue_.GetLength();i++){
					if(logValue_.Get(i).Get("isWin").GetInt() <1){
						loseCount ++;
					}
				}
			BJDebug.Log("iswin kill: "+loseCount);
			attackKillCountTxt.Refresh(defendMemberCount.ToString());
			defendKillCountTxt.Refresh(loseCount.ToString());
		}else{
			leftResultLable.text = LanguageManager.GetInstance().GetText("dialog_lose_label");
			leftResultSprite.spriteName = "image_honor_tag2";
			rightResultLable.text = LanguageManager.GetInstance().GetText("dialog_win_label");
			rightResultSprite.spriteName = "image_honor_tag";

				// On a loss, the attacker's kills are the rounds with a positive isWin, and the
				// defender's kills equal the attacker member count.
				int winCount = 0;
				for(int i=0;i<logValue_.GetLength();i++){
					if(logValue_.Get(i).Get("isWin").GetInt() >0){
						winCount ++;
					}
				}
			BJDebug.Log("!iswin kill: "+winCount);
			attackKillCountTxt.Refresh(winCount.ToString());
			defendKillCountTxt.Refresh(attackMemberCount.ToString());
		}

	}
	
	void OnClose(GameObject go) {
		End();
		// Quick battles close without calling the callback, so they stay in the current scene.
		if (!isQuickBattle_) {
			finishCallback_();
		}

	}

	void OnReplay(GameObject go) {
        BattleManager.GetInstance().ReplayAgain();
		End();
	}

	 
	
	
	void BackToShipScene() {
		GameManager.GetInstance().SceneToShipOutSide();
	}
	
}
