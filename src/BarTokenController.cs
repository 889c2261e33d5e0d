/*
 * Popup that shows the token a sailor draw grants. CreateToken instantiates the prefab, and
 * InitToken builds the item from BarManager's flash data for the sailor and then starts the
 * token's scale, fade and spin tweens. When the fade completes, the reward label is filled in and
 * scaled up. Close requests are ignored until BarManager reports the animation stopped; after that
 * the optional callback runs before the popup ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class BarTokenController : UIRootComponent
{
	private static string GUI_PATH = "GUI/Sailor/BarTokenPanel";

	public UIPanel tokenObj;
	public Transform rewardTrans;
	public GameObject storyItem;
	public Transform lightTrans;
	private SailorInfo sailorInfo_;
	private KnapsackItem item_;
	private SystemDelegate.VoidDelegate callBack_;

	public static BarTokenController CreateToken(SailorInfo sailorInfo)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		BarTokenController ctrl = go.GetComponent<BarTokenController>();
		ctrl.InitToken (sailorInfo);
		return ctrl;
	}

	public override void NextFrame()
	{
		lightTrans.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		HOTween.To(lightTrans, 0.5f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))).Play();
	}

	private void InitToken(SailorInfo sailorInfo)
	{
		NGUIUtility.SetLabelText(string.Empty, rewardTrans);
		sailorInfo_ = sailorInfo;
		// BarManager must hold flash data for this sailor's ID, because the count and type below
		// are read from the result directly.
		BarFlashInfo flashInfo = BarManager.GetInstance().GetFlashInfoById((int)sailorInfo_.GetID());
		KnapsackItem item = null;
		int count = flashInfo.GetExchangeCount();
		// A type of 0 falls back to SailorToken; any other value is cast to KnapsackType.
		if (flashInfo.GetType() != 0) {
			item = KnapsackItem.Create((KnapsackType)flashInfo.GetType(), count, sailorInfo_.GetID().ToString());
		}
		else {
			item = KnapsackItem.Create(KnapsackType.SailorToken, count, sailorInfo_.GetID().ToString());
		}
		item_ = item;
		// The template is active only while it is cloned and is then hidden, so only the copy
		// under tokenObj shows.
		storyItem.gameObject.active = true;
		StoryRewardController reward = StoryRewardController.CreateByPrefab(storyItem, item, false);
		NGUIUtility.SetParent(reward.gameObject, tokenObj.gameObject);
		storyItem.gameObject.active = false;
		HandleToken();
	}

	private void HandleToken()
	{
		tokenObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		HOTween.To(tokenObj.transform, 1f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))).Play();
		tokenObj.alpha = 0.3f;
		HOTween.To(tokenObj, 0.6f, new TweenParms().Prop("alpha", 1).OnComplete(TokenScaleAinComplete)).Play();
		// From starts the rotation at -720 degrees on z, which is two full turns, and ends at the
		// current rotation, running alongside the 0.6 second fade.
		HOTween.From(tokenObj.transform, 0.6f, new TweenParms().Prop("rotation", new Vector3(0f, 0f, -720f)).Ease(EaseType.Linear)).Play();
	}

	private void TokenAinComplete()
	{
		string format = MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText("bar_get_token_reward_name"));
		NGUIUtility.SetLabelText(string.Format(format, sailorInfo_.GetLocalName(), item_.GetNum()), rewardTrans);
		rewardTrans.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		HOTween.To(rewardTrans, 1f, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f))).Play();
	}

	private void TokenScaleAinComplete()
	{
		TokenAinComplete();
	}

	public void SetCallBack(SystemDelegate.VoidDelegate callBack)
	{
		callBack_ = callBack;
	}

	public void OnClose()
	{
		if (!BarManager.GetInstance().GetIsCurAniStop()) {
			return;
		}
		if (callBack_ != null) {
			callBack_();
		}
		EndWithMask();
	}
}
