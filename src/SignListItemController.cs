/*
 * One entry in the sign list. Create loads the item prefab under the given parent, names it after
 * the sign id, moves it to z -1, and sets its textures, map sprite and title from the player's
 * progress. Earlier signs show the light texture and the normal title, the current sign a pulsing
 * light and a highlighted title background, and later signs a tinted name with the light hidden. A
 * click in OnCheck, or a tween callback in CompleteCallBack, parses the sign id back from the
 * object name and pushes that sign's MapStarController onto the navigator.
 */
using UnityEngine;
using Holoville.HOTween;

public class SignListItemController : MonoBehaviour {
	private const string GUI_PATH = "Divine/SignListItem";

	public UISprite mapSprite;
	public UITexture text1;
	public UITexture text2;
	public GameObject textObj2;
	private static string NAME_BG_1 = "zxg_title02_01";
	private static string NAME_BG_2 = "zxg_title02";
	private EaseType scaleEaseType_;
	private static string COLOR_FORMOAT = "[d5c8b1]{0}[-]";
	public float fadeTime = 2f;
	private GameObject mapObj;
	private Material mat_;
	private int signId_;
	private Tweener tweener_;

	public Transform nameBgTran;
	public Transform signNameTrans;

	public static SignListItemController Create(int signId, GameObject parent) {
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(go, parent);
		// OnCheck and CompleteCallBack turn this name back into the sign id with int.Parse.
		go.name = signId.ToString();
		Vector3 vec = go.transform.localPosition;
		vec.z = -1;
		go.transform.localPosition = vec;
		SignListItemController controller = go.GetComponent<SignListItemController>();
		controller.Init(signId);
		return controller;
	}

	public void Init(int signId) {
		signId_ = signId;
		SetTexture(signId);
		
	}

	public void SetTexture(int signId) {
		Material material = new Material(text1.material);
		text1.mainTexture = DivineManager.GetInstance().GetSignBgIcon(signId);
		Material material2 = new Material(text2.material);
		text2.mainTexture = DivineManager.GetInstance().GetSignLightIcon(signId);
		// The map sprite name is "sign_" plus the sign id, so the atlas needs one sprite per sign.
		mapSprite.spriteName = GetMapSpriteName(signId);

		if (PlayerInfo.GetInstance().GetSignId() > signId) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(signId)), signNameTrans);
			textObj2.SetActive(true);
			NGUIUtility.SetSprite(NAME_BG_1, nameBgTran);
			
		} else if (PlayerInfo.GetInstance().GetSignId() == signId) {

			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(signId)), signNameTrans);
			NGUIUtility.SetSprite(NAME_BG_2, nameBgTran);
			textObj2.SetActive(true);

			// The alpha tween is built once per item and loops without end in yoyo, fading text2
			// to 0 and back over fadeTime seconds each way.
			if (tweener_ == null) {
				tweener_ = HOTween.To(text2, fadeTime, new TweenParms().Prop("alpha", 0).Loops(-1, LoopType.Yoyo));
			}
			tweener_.Play();

		} else {
			// Wraps the name in an NGUI color tag so later signs render in a different color.
			string str = string.Format(COLOR_FORMOAT, LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(signId)));
			NGUIUtility.SetLabelText(str, signNameTrans);
			NGUIUtility.SetSprite(NAME_BG_1, nameBgTran);
			textObj2.SetActive(false);
		}
	}

	public string GetMapSpriteName(int signId) {
		string path = "sign_" + signId;
		return path;
	}

	public void OnCheck(GameObject target) {

		int signId = int.Parse(target.name);
		BJDebug.Log("signId: " + signId);
		mapObj = MapStarController.Create(signId).gameObject;
		NavigatorManager.GetInstance().PushUI(mapObj);
	}

	public void CompleteCallBack(TweenEvent e) {
		// The first tween parameter must be the clicked GameObject, whose name must parse as a
		// sign id.
		GameObject target = (GameObject)((object[])e.parms)[0];
		int signId = int.Parse(target.name);
		BJDebug.Log("signId: " + signId);
		mapObj = MapStarController.Create(signId).gameObject;
		NavigatorManager.GetInstance().PushUI(mapObj);
	}

	public void OnCancel(GameObject target) { }

	public void OnSelectItem(GameObject obj) {
		// Scales the object toward the scale of the last opened map panel, so mapObj must already
		// be set by OnCheck or CompleteCallBack.
		HOTween.To(obj, 0.2f, new TweenParms().Prop("localScale", mapObj.transform.localScale).Ease(scaleEaseType_)).Play();
	}
}
