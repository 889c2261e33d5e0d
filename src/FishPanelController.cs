/*
 * Runs the fishing HUD and turns player input into shots. StartGame must run first: it reads the
 * scene config and fish info from FishManager, sets the bullet maximum used by the slider, starts
 * the coin displays, and shows the coin or knapsack widget depending on scene id. It also fills
 * the best-score entry. OnPress fires through Shoot only when bullets remain and the cannon
 * cooldown has passed. Shoot aims the cannon, spawns a bullet, reports the shot to FishManager,
 * refreshes the bullet display and saves. Pause and knapsack buttons pause FishManager; the pause
 * dialog either commits the game or resumes it.
 */
using System;
using UnityEngine;
using SystemDelegate;

public class FishPanelController : UIComponent {
	public GameObject cannon_;
	public GameObject preFishCannon_;
	public NumberAnimEffect coinAnim_;

	public UILabel bulletLabel_;
	public UISlider bulletSlider_;

	public UILabel sceneTxt_;
	public UILabel remainTimeTxt_;
	public UILabel targetNameLabel;							

	public AudioClip fireSound_;

	public BestScore bestScore_;
    public UILabel bestLabel;
	public NumberAnimEffect coinTxt_;
    public GameObject coinObj;
	public GameObject knapsackObj;
	public UILabel number1Label;
	
	/// <summary>
	/// Time.time of the last shot in seconds, compared with the cannon cooldown in OnPress.
	/// </summary>
	private float lastShotTime_ = 0;
	/// <summary>
	/// Denominator for the bullet slider fraction; it stays 0 until StartGame sets it from the
	/// scene config.
	/// </summary>
	private int maxBullet_ = 0;
	
	public GameObject prePauseObj_;
	private int sceneId;

	
	/// <summary>
	/// The "{0}" format passes the localized scene name through unchanged.
	/// </summary>
	private static string SCENE_FORMAT = "{0}";

	[System.Serializable]
	public class BestScore {
		public UILabel nameTxt_;
		public UILabel scoreTxt_;
		public Transform icon_;
	}
	
	// Use this for initialization
	public override void Start () {	
		base.Awake();
		// Input masking is turned off and the panel is registered with UIManager as a panel that
		// stays open.
		this.SetIsMaskInput(false);
		UIManager.GetInstance().AddUnClosePanel(gameObject, false);
	}
                                                                          

	public void StartGame() {
		FishSceneConfig config = FishManager.GetInstance().GetFishSceneConfig();
		maxBullet_ = config.bulletMaxCount_;
		RefreshCannon();
		coinAnim_.Play(0, FishManager.GetInstance().GetFishInfo().GetScore());
		coinTxt_.PlayCoin(0, FishManager.GetInstance().GetFishInfo().GetScore(), true, false);
        sceneId = FishManager.GetInstance().GetSceneId();
        
        string curScene = string.Format(SCENE_FORMAT, LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneName(sceneId)));       
        // Scene 1 shows the coin widget and scene 2 shows the knapsack widget; any other id leaves
        // both widgets and sceneTxt_ as they were.
        if (sceneId == 1) {
            NGUITools.SetActive(coinObj, true);
	        NGUITools.SetActive( knapsackObj, false);
	        string tempStr = LanguageManager.GetInstance().GetText("dialog_fish_coin_scene");
	        sceneTxt_.text = curScene + tempStr;
        } else if (sceneId == 2) {
            NGUITools.SetActive(knapsackObj, true);
	        NGUITools.SetActive( coinObj, false);
	        string tempStr = LanguageManager.GetInstance().GetText("dialog_fish_material_scene");
	        sceneTxt_.text = curScene + tempStr;
		}
                                    
		NGUIUtility.SafeSetLabelText(bestLabel,LanguageManager.GetInstance().GetText("dialog_fish_best_score"));			
		number1Label.text = LanguageManager.GetInstance().GetText("dialog_fish_number1_label");                        

                                
		FishRankData rankData = FishManager.GetInstance().GetRankData();
		BJDebug.Log("refresh data null " + rankData);
		// With no rank data, the best-score widgets keep whatever they showed before.
		if (rankData != null) {
			RefreshBestScore(rankData);
		}
		
		GetNumNameStr();
	}

	private void RefreshBestScore(FishRankData rankData) {
		NameIconHelper helper = new NameIconHelper();
        helper.SetName(rankData.name_, rankData.nobility_, bestScore_.nameTxt_.transform, false);
        helper.SetIcon(rankData.icon_, bestScore_.icon_, false);
		NGUIUtility.SafeSetLabelText(bestScore_.scoreTxt_, rankData.fishScore_.ToString());
	}
	
	public void OnPress(bool isDown) {
		FishCannonConfig config = FishManager.GetInstance().GetFishCannonConfig();
		float cd = config.cannonCD_;
		FishInfo info = FishManager.GetInstance().GetFishInfo();
		// Example of the two gates: with a cooldown of 0.5 and a last shot at 10.0, a press at
		// 10.3 is ignored and one at 10.6 shoots, provided the remaining bullet count is above
		// zero.
		if (info.GetRemainBullet() <= 0) { 
			return;
		}
		if (Time.time - lastShotTime_ < cd) {
			return;
		}
		Shoot();
	}

	public void Shoot() {
        // The time is stamped first so the cooldown is measured from this shot.
        lastShotTime_ = Time.time;
		
		// The last touch point is converted to world space through the fish camera, with z 0.
		Vector3 targetPos = FishManager.GetInstance().GetCamera().ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0));
		Vector3 diff = targetPos - cannon_.transform.position;
		// Vector3.Angle is unsigned, from 0 to 180 degrees off the right axis; subtracting 90
		// turns the cannon's up direction toward the target. A target straight above gives 90, so
		// the rotation is 0; a target to the right gives 0, so the rotation is -90.
		float angle = Vector3.Angle (diff, Vector3.right);
		
		cannon_.transform.localEulerAngles = new Vector3(0, 0, angle - 90);
		cannon_.animation.Play();
		AudioManager.GetInstance().PlaySound(fireSound_);
		FishBullet.Create(preFishCannon_, cannon_);
		FishManager.GetInstance().Shoot();
		
		// The refresh and the save come after FishManager.Shoot, so both see the state after this
		// shot.
		RefreshCannon();
		FishManager.GetInstance().Save();
	}
	
	public void OnPause(GameObject pauseObj) {
		FishInfo info = FishManager.GetInstance().GetFishInfo();
		string desc = LanguageManager.GetInstance().GetText("dialog_fish_commit_immediate");
		// The localized text's first slot receives the remaining bullet count.
		desc = string.Format(desc, info.GetRemainBullet());
		
		UICustomConfirmController.Create(prePauseObj_, OnCommit, OnCancle, desc);
		// The game stays paused while the dialog is open: OnCommit hands over to
		// FishManager.CommitImpl, and OnCancle unpauses.
		FishManager.GetInstance().Pause(true);
	}
	
	
	public void OnCommit(GameObject go) {
		FishManager.GetInstance().CommitImpl();
	}
	
	public void OnCancle(GameObject go) {
		FishManager.GetInstance().Pause(false);
	}
	
	public void AddCoin(int startCoin, int add) {
		coinAnim_.Play(startCoin, add);
		coinTxt_.PlayCoin(startCoin, add, true, false);
	}
	
	public void AssignTime() {
		int remainTime = FishManager.GetInstance().GetRemainTime();
		// A negative remaining time is shown as zero.
		if(remainTime <0){
			remainTime = 0;
		}
		TimeSpan span = TimeSpan.FromSeconds(remainTime);
		// Minutes always get a leading "0" and seconds get one below 10; e.g. 125 seconds shows
		// "02:05" and 59 seconds shows "00:59".
		string minu = "0" + span.Minutes;
		if(span.Seconds < 10) {
			minu = minu + ":0" + span.Seconds;
		}else {									
			minu = minu + ":" + span.Seconds;
		}
		remainTimeTxt_.text = minu;
	}
	
	private void RefreshCannon() {
		int remainBullet = FishManager.GetInstance().GetFishInfo().GetRemainBullet();
		bulletLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_remain_bullet"), remainBullet.ToString());
		// Fraction of the magazine left; e.g. 30 of 50 bullets gives 0.6.
		bulletSlider_.sliderValue = (1f * remainBullet) / (maxBullet_ * 1f);                                                  
	}
	
	public void OnKnapsackBtn() {
		// Play is paused first, then the knapsack tip is moved onto the fish camera's layer so
		// that camera renders it.
		FishManager.GetInstance().Pause(true);    
		
		FishMaterialKnapsackTipController controller = FishMaterialKnapsackTipController.Create(FishMaterialConfigManager.GetInstance().GetData());
		int cameraLayerNum = FishManager.GetInstance().GetCamera().gameObject.layer;
		string cameraLayerName = LayerMask.LayerToName(cameraLayerNum);
		HTUtility.ChangeLayer(controller.gameObject, cameraLayerName, true);
    }
	
	private void GetNumNameStr() {		
		targetNameLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_score_name");
		
	}
}
