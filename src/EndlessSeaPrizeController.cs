/*
 * Shows the endless sea battle result panel. Create loads the prefab, and Init copies the win flag
 * from BattleParams and builds the UI. Init then sets the finish callback to return to the ship
 * scene, so SetFinishCallback only takes effect when it is called after Create. InitGUI chooses
 * the layout and buttons from BattleManager's last attack result, whether this was the last
 * endless sea battle, and GuideManager. It then shows the win or loss visuals, sound and tips.
 * Close, replay, again and next handlers pass control back to BattleManager or GameManager.
 */
using UnityEngine;
using Holoville.HOTween;

public class EndlessSeaPrizeController : UIRootComponent {
	const string GUI_PATH = "GUI/Warfare/EndlessSeaPrizePanel";
	const int MAX_SLOT = 6;
	const int MAX_LABEL = 4;
	 
	const string LABEL_FORMAT = "{0}:";
	const string LABEL_NAME = "Label";
	const string VALUE_NAME = "Value";
	 
	public GameObject winBgObj;
	public Transform shineTrans;
	public GameObject winContentObj;
	public Transform winContentLabelTrans;
	public Transform contentSecPointTrans;


	public GameObject failBgObj;
	public GameObject tipContentObj;
	public Transform	tipALabelTrans;
	public Transform tipBLabelTrans;
	public Transform tipCLabelTrans;
	public Transform tipDLabelTrans;


	public Transform replayButtonTrans;
	public Transform closeButtonTrans;
	
	public Transform replayButtonTrans_long;
	public Transform closeButtonTrans_long;
	
	public Transform nextButtonTrans;
	public Transform againButtonTrans;
	public GameObject layoutShort;
	public GameObject layoutLong;
	public GameObject againButtonOb;
	public GameObject nextButtonOb;
	public GameObject layoutAnchor;

	/// <summary>
	/// Comes from BattleParams, while the layout and button choice in InitGUI read
	/// BattleManager.IsLastAttackWin instead.
	/// </summary>
	bool isWin_;

	SystemDelegate.VoidDelegate finishCallback_;
	
	 
	// Use this for initialization
	public static EndlessSeaPrizeController Create(BattleParams battleParams) {
        GameObject gui = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		EndlessSeaPrizeController prize = gui.GetComponent<EndlessSeaPrizeController>() ;	
		prize.Init(battleParams);
		return prize;
	}
	 
	public void Init(BattleParams battleParams) {
		isWin_ = battleParams.isWin_;
		InitGUI();
		// This is assigned after InitGUI on every Init, so it replaces any callback set earlier.
		finishCallback_ = new SystemDelegate.VoidDelegate(BackToShipScene);
	}
	
	public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}

	public void ReWinAnchor(bool isWin){
		Vector3 position = layoutAnchor.transform.localPosition;
		
		if(!isWin)
			position.y = 0f;
		else
			position.y = -25f;
		layoutAnchor.transform.localPosition = position;
		
	}
	 
	void InitGUI() {

		ReWinAnchor(BattleManager.GetInstance().IsLastAttackWin());

		// The long layout is used while battles remain and the guide is not running. On the end
		// floor after a win, the panel switches back to the short layout. A loss hides Next and a
		// win hides Again. Otherwise both buttons are hidden and the short layout is used.
		if(!BattleManager.GetInstance().IsLastBattleInEndlessSea()
		   && !GuideManager.GetInstance().IsPureWorking()){

			NGUITools.SetActive(layoutShort,false);
			NGUITools.SetActive(layoutLong,true);
			
			BJDebug.Log("EndlessSeaManager.GetInstance().GetEndSeaEndId()"+EndlessSeaManager.GetInstance().GetEndSeaEndId());
			BJDebug.Log("EndlessSeaManager.GetInstance().GetCurFloor()"+EndlessSeaManager.GetInstance().GetCurFloor());
			
			if(EndlessSeaManager.GetInstance().IsEndId()
			   &&BattleManager.GetInstance().IsLastAttackWin()){
				NGUITools.SetActive(layoutShort,true);
				NGUITools.SetActive(layoutLong,false);
			}

			if(!BattleManager.GetInstance().IsLastAttackWin()){
				NGUITools.SetActive(nextButtonOb,false);
			}
			else{
				NGUITools.SetActive(againButtonOb,false);
			}
		}else{
			NGUITools.SetActive(againButtonOb,false);
			NGUITools.SetActive(nextButtonOb,false);
			NGUITools.SetActive(layoutShort,true);
			NGUITools.SetActive(layoutLong,false);
		}




		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_next_fight"),nextButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_again_fight"),againButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"),replayButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"),closeButtonTrans);


		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"),replayButtonTrans_long);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"),closeButtonTrans_long);
		 
		bool isAllZero = false;
		 
		int num = -1;
		NGUITools.SetActive(winContentObj, isAllZero);
		
		// The content is hidden and moved to contentSecPointTrans first. The block below then
		// shows it again with the win or fail text.
		winContentObj.transform.localPosition = contentSecPointTrans.localPosition;
		if (isWin_) {
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
			NGUITools.SetActive(winBgObj,true);
			
			float moveTime = 8f;
			// The shine is tweened from a 720-degree spin to its current rotation over 8 seconds,
			// at linear speed, and Loops(-1) repeats it forever.
			TweenParms parms = new TweenParms().Prop("rotation", new Vector3(0,0,720)).Ease(EaseType.Linear).Loops(-1);
			HOTween.From(shineTrans, moveTime, parms).Play();			
			
			NGUITools.SetActive(failBgObj,false);
			
			NGUITools.SetActive(tipContentObj,false);
		}
		else
		{
			
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
			
			NGUITools.SetActive(winBgObj,false);
			NGUITools.SetActive(failBgObj,true);
			
			NGUITools.SetActive(tipContentObj,true);
			
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_a_notify"),tipALabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_b_notify"),tipBLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_c_notify"),tipCLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_d_notify"),tipDLabelTrans);
	
		}
		
		if(!isAllZero){
			NGUIUtility.SetLabelText(isWin_?LanguageManager.GetInstance().GetText("dialog_war_win_notify"):LanguageManager.GetInstance().GetText("dialog_war_failed_notify"),winContentLabelTrans);
			NGUITools.SetActive(winContentObj, true);
		}
	}
	 
	/// <summary>
	/// End runs before the callback. The callback is never null unless a caller passed null to
	/// SetFinishCallback.
	/// </summary>
	public void OnClose(GameObject target) {
		End();
		finishCallback_();
	}
	
	public void OnReplay(GameObject target) {
        BattleManager.GetInstance().ReplayAgain();
		End();
	}

	/// <summary>
	/// Unlike OnClose and OnReplay, this handler and OnNext do not call End. They only send the
	/// request to BattleManager.
	/// </summary>
	public void OnAgain() 
	{
		BattleManager.GetInstance().StartStoryBattle(BattleManager.GetInstance().GetStory());
	}

	public void OnNext()
	{
		BattleManager.GetInstance().OnNextEndSeaRequest();
	}
	private void BackToShipScene() {
		GameManager.GetInstance().SceneToShipOutSide();
	}

}
