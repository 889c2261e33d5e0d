/*
 * Runs the bar purchase result panel. Create instantiates the prefab, and Init labels it by
 * BarManager's current buy type. The ShowJiuTong coroutine then plays particles and the jiuAni
 * animation before InitReward spawns the reward views. Single purchases tween buyOneObj in one go.
 * The ten purchase reveals rewards one at a time through ShowRewardOneByOne and AinComplete, which
 * advance curIndex_ through tokenData_, pause while a BarHeroController panel is open and resume
 * from CloseHeroNotToken. isAniFinish_ and isAllAniFinish_ gate buying again and closing;
 * OnBuyAgain sends ON_BAR_BUY, and its success handler reloads BarManager data and restarts the
 * same coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class BarBuyController : UIRootComponent {

	// UI GameObjects here 	
	public Transform titleTrans;
	public Transform tokenTrans;
	public Transform buyAgainTrans;
	public Transform moneyIconTrans;
	public Transform moneyTrans;
	public Transform confirmTrans;

	public GameObject buyOneObj;
	public GameObject buyTenObj;
	public GameObject storyItem;
	/// <summary>
	/// Target local positions for the ten-buy reward views, indexed by curIndex_, so it needs at
	/// least as many entries as the ten-buy reward list.
	/// </summary>
	public Vector3[] tenPos;
	public float buyOneAniTime;
	public float buyTenAniTime;
	public Vector3 AniFinishScale;
	public Vector3 AniStartScale;

	/// <summary>
	/// Start position for each ten-buy view; Reset also moves buyOneObj here but keeps buyOneObj's
	/// own z.
	/// </summary>
	public Vector3 AniStartPosition;

	public GameObject buyAgainObj;
	public GameObject backObj;
	public GameObject closeObj;

	public GameObject particleObj;
	public Animation jiuAni;
	public GameObject buyObj;

	// internal type vars
	private static string GUI_PATH = "GUI/Sailor/BarBuyPanel";
	private static string COIN_STRING = "coin";
	private static string DIAMON_STRING = "diamond";
	private BarBuyType curType_;
	private List<BarRewardInfo> tokenData_ = new List<BarRewardInfo>();
	private Dictionary<int,BarFlashInfo> flashData_ = new Dictionary<int,BarFlashInfo>();
	private bool isBuyTen_ = false;
	/// <summary>
	/// True once the current reveal tween, or the single-buy token label tween, ends; OnBuyAgain
	/// and OnClose do nothing while it is false, and it is mirrored to BarManager through
	/// SetIsCurAniStop.
	/// </summary>
	private bool isAniFinish_ = false;
	/// <summary>
	/// Set only when the last ten-buy reward finishes; OnBuyAgain requires it in addition to
	/// isAniFinish_ before buying ten again.
	/// </summary>
	private bool isAllAniFinish_ = false;
	/// <summary>
	/// Index of the next ten-buy reward; after the last one finishes it equals tokenData_.Count.
	/// </summary>
	private int curIndex_ = 0;
	/// <summary>
	/// While true, ShowRewardOneByOne returns at once. It starts true so nothing plays until
	/// InitReward clears it for the ten-buy, and a sailor or flash reward sets it to pause the
	/// sequence behind the hero panel.
	/// </summary>
	private bool isStopAni_ = true;
	private SystemDelegate.VoidDelegate callBack_;
	// static init, use unity connect to the view
	public static BarBuyController Create(bool isBuyTen) {
		GameObject controllerObj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		BarBuyController controller = controllerObj.GetComponent<BarBuyController>();

		controller.Init(isBuyTen);
		return controller;
	}

	private void  Clear() {
		tokenData_.Clear();
		flashData_.Clear();
	}

	/// <summary>
	/// Reveals tokenData_[curIndex_]: builds its view under buyTenObj and tweens it from
	/// AniStartPosition to tenPos[curIndex_] while scaling and spinning one full turn. The scale
	/// tween's completion calls AinComplete, which advances the index and chains the next call.
	/// Returns early once the index is past the list or while paused.
	/// </summary>
	private void ShowRewardOneByOne() {
		if (tokenData_ != null && curIndex_>=tokenData_.Count) {
			return;
		}
		if (isStopAni_) {
			return;
		}
		isAniFinish_ = false;
		BarManager.GetInstance().SetIsCurAniStop(isAniFinish_);
		BJDebug.Log("curIndex_ :"+curIndex_);
		BarRewardInfo info = tokenData_[curIndex_];
		KnapsackItem item = info.GetItem();
		// storyItem is a hidden template; it is switched on only around CreateByPrefab and hidden
		// again right after.
		storyItem.gameObject.active = true;
		StoryRewardController rewardView = StoryRewardController.CreateByPrefab(storyItem,item,false);
		NGUIUtility.SetParent(rewardView.gameObject,buyTenObj);
		storyItem.gameObject.active = false;
		SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(info.GetData());
		// A sailor or flash reward pauses the chain, and the hero panel's close callback resumes
		// it; the current item's tweens still run.
		if (info.GetIsSailor()) {
			isStopAni_ = true;
			BarHeroController barHero = BarHeroController.Create(sailorInfo,false);
			barHero.SetCallBack(CloseHeroNotToken);
		}

		if (info.GetIsShowFlash()) {
			isStopAni_ = true;
			BarHeroController barHero = BarHeroController.Create(sailorInfo,true);
			barHero.SetCallBack(CloseHeroNotToken);
		}
		rewardView.transform.localPosition = AniStartPosition;
		HOTween.To(rewardView.transform, buyTenAniTime, new TweenParms()
					.Prop("localScale", AniFinishScale)
					.OnComplete(AinComplete))
					.Play();
		HOTween.To(rewardView.transform, buyTenAniTime, new TweenParms()
					.Prop("localPosition", tenPos[curIndex_]))
					.Play();
		// The third argument makes the rotation relative, so the view turns 360 degrees from
		// wherever it is.
		HOTween.To(rewardView.transform, buyTenAniTime, new TweenParms()
					.Prop("rotation", new Vector3(0f, 0f, 360f), true)
					.Ease(EaseType.Linear))
					.Play();
	}

	// Init the view with passed in data
	void Init(bool isBuyTen){
		// During a guide the panel is pushed onto the navigator stack.
		if (GuideManager.GetInstance().IsWorking()) {
			NavigatorManager.GetInstance().PushUI(gameObject);
		}
		curIndex_ = 0;
		isBuyTen_ = isBuyTen;
		InitData();
	}

	/// <summary>
	/// Sets the title, currency icon, price and buy-again label for the current buy type, then
	/// starts ShowJiuTong. Only CoinSingle hides the buy-again and back buttons and wires closeObj
	/// to OnClose.
	/// </summary>
	public void InitData() {
		curType_ = BarManager.GetInstance().GetCurBuyType();
		switch (curType_) {
			case BarBuyType.CoinSingle:
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_one_normal_title"),titleTrans);
				NGUIUtility.SetSprite(COIN_STRING,moneyIconTrans);
				NGUIUtility.SetLabelText(GlobalConfigManager.BarCoinCostValue.ToString(),moneyTrans);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_one_again"),buyAgainTrans);
				NGUITools.SetActive(buyAgainObj.gameObject,false);
				NGUITools.SetActive(backObj.gameObject,false);
				UIEventListener.Get(closeObj).onClick = OnClose;
			break;
			case BarBuyType.DiamonSingle:
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_one_senior_title"),titleTrans);
				NGUIUtility.SetSprite(DIAMON_STRING,moneyIconTrans);
				NGUIUtility.SetLabelText(GlobalConfigManager.BarMoneyCostValue.ToString(),moneyTrans);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("bar_buy_one_again"),buyAgainTrans);
				NGUITools.SetActive(buyAgainObj.gameObject,true);
				NGUITools.SetActive(backObj.gameObject,true);
			break;
			case BarBuyType.DiamonTen:
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("bar_buy_ten_senior_title"),GlobalConfigManager.NumOfBarBuyCount),titleTrans);
				NGUIUtility.SetSprite(DIAMON_STRING,moneyIconTrans);
				NGUIUtility.SetLabelText(GlobalConfigManager.BarMoneyCostValue4Ten.ToString(),moneyTrans);
				NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("bar_buy_ten_again"),GlobalConfigManager.NumOfBarBuyCount),buyAgainTrans);
				NGUITools.SetActive(buyAgainObj.gameObject,true);
				NGUITools.SetActive(backObj.gameObject,true);
			break;

		}
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"),confirmTrans);
		StartCoroutine(ShowJiuTong());
	}

	/// <summary>
	/// Hides buyObj, shows particles, waits 0.3 s, plays jiuAni, waits another 2.6 s, then spawns
	/// the rewards. Only DiamonSingle shows buyObj here; the ten-buy shows it from AinComplete
	/// after the last reward, and CoinSingle leaves it at alpha 0.
	/// </summary>
	IEnumerator ShowJiuTong() {
		buyObj.transform.GetComponent<UIWidget>().alpha = 0f;
		ShowPriticle();
		yield return new WaitForSeconds(0.3f);
		jiuAni.Play();
		yield return new WaitForSeconds(2.6f);
		InitReward();
		NGUITools.SetActive(jiuAni.gameObject,false);
		if (curType_==BarBuyType.DiamonSingle){
			buyObj.transform.GetComponent<UIWidget>().alpha = 1f;
		}
	}

	private void ShowPriticle() {
		NGUITools.SetActive(particleObj.gameObject,true);
	}

	/// <summary>
	/// Reads the reward list and flash data from BarManager and clears the previous views with
	/// Reset. Single-buy rewards are then shown under buyOneObj at once; for the ten-buy the list
	/// goes to ShowRewardOneByOne.
	/// </summary>
	private void InitReward(){
		isAniFinish_ = false;
		List<BarRewardInfo> rewardInfo = BarManager.GetInstance().GetTenRewardData();
		Dictionary<int,BarFlashInfo> flashData = BarManager.GetInstance().GetFlashData();
		Reset();
		switch(curType_) {
			case BarBuyType.CoinSingle:
			case BarBuyType.DiamonSingle:
				foreach(BarRewardInfo info in rewardInfo) {
					NGUITools.SetActive(tokenTrans.gameObject,false);
					KnapsackItem item = info.GetItem();
					storyItem.gameObject.active = true;
					StoryRewardController rewardView = StoryRewardController.CreateByPrefab(storyItem,item,false);
					NGUIUtility.SetParent(rewardView.gameObject,buyOneObj);
					storyItem.gameObject.active = false;
					SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByID(info.GetData());
					if (info.GetIsSailor()) {
						isStopAni_ = true;
						BarHeroController barHero = BarHeroController.Create(sailorInfo,false);
						barHero.SetCallBack(CloseHeroNotToken);
					}
					if (info.GetIsShowFlash()) {
						isStopAni_ = true;
						BarHeroController barHero = BarHeroController.Create(sailorInfo,true);
						barHero.SetCallBack(CloseHeroNotToken);
					}
					// Plain rewards show the token label; sailor and flash rewards show the hero
					// panel instead.
					if (!info.GetIsSailor() && !info.GetIsShowFlash()) {
						ShowBuyOneAni(sailorInfo,item);
					}
					// buyOneObj tweens from the start pose set by Reset to AniFinishScale, to the
					// origin (keeping its z) and through a full turn; AinComplete fires when the
					// scaling ends.
					HOTween.To(buyOneObj.transform, buyOneAniTime, new TweenParms()
						.Prop("localScale", AniFinishScale)
						.OnComplete(AinComplete))
						.Play();
					HOTween.To(buyOneObj.transform, buyOneAniTime, new TweenParms()
						.Prop("localPosition", new Vector3(0f, 0f, buyOneObj.transform.localPosition.z)))
						.Play();
					HOTween.To(buyOneObj.transform, buyOneAniTime, new TweenParms()
						.Prop("rotation", new Vector3(0f, 0f, 360f), true)
						.Ease(EaseType.Linear))
						.Play();
				}
			break;
			case BarBuyType.DiamonTen:
				// Clearing isStopAni_ here lets ShowRewardOneByOne start at index 0.
				isStopAni_ = false;
				curIndex_ = 0;
				tokenData_ = rewardInfo;
				flashData_ = flashData;
				ShowRewardOneByOne();
			break;
		}
	}

	/// <summary>
	/// Clears the leftover spin on buyOneObj and marks the animation finished. With ten rewards,
	/// finishing index 9 moves curIndex_ to 10, sets isAllAniFinish_ and shows buyObj. Finishing an
	/// earlier index advances and chains the next reveal, unless a hero panel has paused it.
	/// </summary>
	private void AinComplete() {
		buyOneObj.transform.rotation = Quaternion.identity;
		isAniFinish_ = true;
		BarManager.GetInstance().SetIsCurAniStop(isAniFinish_);
		if (isBuyTen_) {
			if (curIndex_ == (tokenData_.Count-1)) {
				curIndex_ ++;
				isAllAniFinish_ = true;
				buyObj.transform.GetComponent<UIWidget>().alpha = 1f;
			} else if (curIndex_ < (tokenData_.Count-1)) {
				BJDebug.Log("AinComplete: "+curIndex_);
				curIndex_ ++;
				if (!isStopAni_) {
					ShowRewardOneByOne();
				}
			}
		}
	}
	/// <summary>
	/// Hero panel close callback: for the ten-buy it clears the pause and resumes at curIndex_. If
	/// that index is already past the list, ShowRewardOneByOne just returns.
	/// </summary>
	private void CloseHeroNotToken() {
		if (isBuyTen_) {
			isStopAni_ = false;
			ShowRewardOneByOne();
		}
	}


	/// <summary>
	/// Shows the token label with the sailor's local name and the item count, growing from 0.1 to
	/// full scale over one second; its completion also sets isAniFinish_.
	/// </summary>
	private void ShowBuyOneAni(SailorInfo sailorInfo,KnapsackItem item) {
		NGUITools.SetActive(tokenTrans.gameObject,true);
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("bar_congratulations_you_get_token"),sailorInfo.GetLocalName(),item.GetNum()),tokenTrans);
		tokenTrans.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		HOTween.To(tokenTrans.transform, 1.0f, new TweenParms()
			.Prop("localScale", new Vector3(1f,1f,1f))
			.OnComplete(ShowBuyOneAniComplete))
			.Play();

	}

	private void ShowBuyOneAniComplete() {
		isAniFinish_ = true;
	}

	/// <summary>
	/// For the ten-buy, destroys all reward views under buyTenObj. Otherwise it puts buyOneObj back
	/// at AniStartPosition (keeping its own z), AniStartScale and no rotation, destroys its
	/// children and hides the token label. Both paths hide buyObj.
	/// </summary>
	private void Reset() {
		if (isBuyTen_) {
			foreach(Transform child in buyTenObj.transform) {
				Destroy(child.gameObject);
			}
		} else {
			Vector3 tempPosition = AniStartPosition;
			tempPosition.z = buyOneObj.transform.localPosition.z;
			Vector3 tempScale = AniStartScale;
			buyOneObj.transform.localPosition = tempPosition;
			buyOneObj.transform.localScale = tempScale;
			buyOneObj.transform.rotation = Quaternion.identity;
			foreach(Transform child in buyOneObj.transform) {
				Destroy(child.gameObject);
			}
			NGUITools.SetActive(tokenTrans.gameObject,false);
		}
		buyObj.transform.GetComponent<UIWidget>().alpha = 0f;
	}

	/// <summary>
	/// Ignored until the current animation ends, and for the ten-buy until all of them end. Checks
	/// coin for CoinSingle, the diamond price for DiamonSingle and the ten price for any other
	/// type, showing a tip and stopping if short. Then it clears the views and sends ON_BAR_BUY
	/// with the user id and the book type and count from BarManager.
	/// </summary>
	public void OnBuyAgain() {
		if (!isAniFinish_) {
			return;
		}
		if (isBuyTen_ && !isAllAniFinish_) {
			return;
		}
		// 判断金钱
		if (BarManager.GetInstance().GetCurBuyType() == BarBuyType.CoinSingle) {
			if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.BarCoinCostValue)) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
				return;
			}				
		} else if (BarManager.GetInstance().GetCurBuyType() == BarBuyType.DiamonSingle) {
			if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.BarMoneyCostValue)) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}
		} else {
			if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.BarMoneyCostValue4Ten)) {
				WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
				return;
			}				
		}
		Reset();
		SocketNetCommand request = new SocketNetCommand(this,NetProtocol.ON_BAR_BUY,ReqBuyOneSuccess,ReqBuyOneFail);
		request.AddField("gpId",PlayerInfo.GetInstance().GetUserId());
		request.AddField("type",(int)BarManager.GetInstance().GetBuyBookType());
		request.AddField("num",BarManager.GetInstance().GetBuyCount());
		SocketManager.GetInstance().Send(request);		
	}

	/// <summary>
	/// Resets the index and finish flags and applies the currency and free-time updates. It then
	/// loads the new token, reward and sailor data into BarManager and replays ShowJiuTong, whose
	/// InitReward reads that data.
	/// </summary>
	private void ReqBuyOneSuccess(MiniJson.JsonValue jsonData) {
		curIndex_ = 0;
		isAniFinish_ = false;
		BarManager.GetInstance().SetIsCurAniStop(isAniFinish_);
		if (isBuyTen_) {
			isAllAniFinish_ = false;
		}
		BarManager.GetInstance().SetCurBuyType(BarManager.GetInstance().GetCurBuyType());
		NetUtility.ProcessCurrency(jsonData,false);
		PlayerInfo.GetInstance().SetBarNextMoneyFreeTime(jsonData.Get("barNextMoneyFreeTime").GetLong());
		PlayerInfo.GetInstance().SetBarNextCoinFreeTime(jsonData.Get("barNextCoinFreeTime").GetLong());
		BarManager.GetInstance().HandleTokenInfo(jsonData);
		BarManager.GetInstance().SetTenRewardInfo(jsonData);
		BarManager.GetInstance().BuyIsSailor(jsonData);

		// jiuAni was deactivated at the end of the previous ShowJiuTong and must be active again
		// before it plays.
		NGUITools.SetActive(particleObj.gameObject,false);
		NGUITools.SetActive(jiuAni.gameObject,true);
		StartCoroutine(ShowJiuTong());

	}

	/// <summary>
	/// Only the cooldown code shows a tip; other failures are silent.
	/// </summary>
	private void ReqBuyOneFail(MiniJson.JsonValue jsonData) {
		int code = NetUtility.GetStatusCode(jsonData);
		if (code == NetStatusCode.BAR_COOL_NOT_DONE) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("bar_cool_not_done"));
		}
	}

	/// <summary>
	/// Closes without checking isAniFinish_, unlike OnClose.
	/// </summary>
	public void OnConfirm(){
		EventNotificationCenter.GetInstance().Broadcast("OnBarAnime");
		EndWithMask();
	}
	/// <summary>
	/// Back handling goes through OnClose, so it is ignored while an animation runs.
	/// </summary>
	public override void BackEnd ()
	{
		OnClose(null);
	}
	void OnClose(GameObject go){

		if (!isAniFinish_) {
			return;
		}
		EventNotificationCenter.GetInstance().Broadcast("OnBarAnime");
		EndWithMask();
	}	
}
