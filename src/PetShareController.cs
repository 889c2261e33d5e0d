/*
 * Popup shown for a pet. Create shows it for a newly obtained pet, and CreateForUpstar shows it
 * for a star-up and keeps a callback to run on close. Both paths set the title, add a star badge
 * and the pet model, then DoAnim scales the title and badge in. OnClose is ignored until that
 * animation reports finished. NextFrame hides the social panel and OnClose shows it again, and
 * OnShare posts a feed entry built from the pet's id and translated name.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class PetShareController : UIRootComponent
{
	public Transform closePromtTrans;
	public Transform shareTrans;
	public Transform titleTrans;
	
	public GameObject petParent;
	public Transform petStarTrans;
	
	private static string GUI_PATH = "GUI/Pet/SharePetPanel";
	public static PetShareController Create(MyPetInfo petInfo)
	{
		GameObject gameObejct = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
		PetShareController script=gameObejct.GetComponent<PetShareController>();
		script.Init(petInfo);
		return script;
		
	}
	
	public static PetShareController CreateForUpstar(MyPetInfo petInfo,SystemDelegate.VoidDelegate call)
	{
		GameObject gameObejct = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
		PetShareController script = gameObejct.GetComponent<PetShareController>();
		script.InitForUpstar(petInfo,call);
		return script;
		
	}
	
	private MyPetInfo petInfo_;
	/// <summary>
	/// Set by both init paths, so DoAnim also scales the badge.
	/// </summary>
	bool hasStarObj = false;
	private SystemDelegate.VoidDelegate call_;
	void Init(MyPetInfo petInfo)
	{
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y - 1000);
		petInfo_ = petInfo;
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageHalloween.dialog_get_pet.ToString()), LanguageManager.GetInstance().GetText(GlobalConfig.GetPetName(petInfo_.GetPetID()))), titleTrans);
		GameObject starObj = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GlobalConfig.GetSailorIllPrefabMidleOrder(petInfo_.GetStar())));
		NGUIUtility.SetParent(starObj, petStarTrans.gameObject);
		hasStarObj = true;
		// Blocks OnClose until StarAniFinish clears it.
		this.isAnim_ = true;
		InitPet();
		StartCoroutine(DoAnim());
	}
	
	void InitForUpstar(MyPetInfo petInfo, SystemDelegate.VoidDelegate call = null)
	{
		petInfo_ = petInfo;
		// The title format takes the pet name and the new star count as its two arguments.
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_title_pet_upstar_congratulations"), petInfo_.GetName(), petInfo_.GetStar()), titleTrans);
		GameObject starObj = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GlobalConfig.GetSailorIllPrefabMidleOrder(petInfo_.GetStar())));
		NGUIUtility.SetParent(starObj, petStarTrans.gameObject);
		call_ = call;
		hasStarObj = true;
		this.isAnim_ = true;
		InitPet();
		StartCoroutine(DoAnim());
	}
	
	public override void NextFrame()
	{
		// Hidden while this popup is up and shown again in OnClose.
		if (UIManager.GetInstance().socialPanel_ != null)
		{
			NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, false);
		}
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_click_screen_back"), closePromtTrans); 
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_label_share"), shareTrans); 
	}
	
	bool isAnim_;
	/// <summary>
	/// Completion handler for both tweens. Whichever tween ends first clears the flag, which allows
	/// closing from then on.
	/// </summary>
	void StarAniFinish()
	{
		isAnim_ = false;
	}
	
	void InitPet()
	{
		GameObject prefab = PetFactoryImpl.GetPrefab(PetEffect.Normal, petInfo_.GetPetID());
		GameObject petGameObj = NGUITools.AddChild(petParent, prefab);
		HTUtility.ChangeLayer(petGameObj, "gui", true);
	}
	
	IEnumerator DoAnim()
    {
        // After 0.8 s, the title and badge grow to scale 1 over 1.5 s, so the popup cannot be
        // closed for about 2.3 s.
        yield return new WaitForSeconds(0.8f);
		TweenParms parms= new TweenParms();
		parms.Prop("localScale", Vector3.one);
		parms.OnComplete(StarAniFinish);
		HOTween.To(titleTrans.transform, 1.5f, parms).Play();
		if(hasStarObj)
		{
			HOTween.To(petStarTrans.transform, 1.5f, new TweenParms().Prop("localScale", Vector3.one)
		                    .OnComplete(StarAniFinish)).Play();
		}
    }
	
	public void OnClose()
	{
		if (isAnim_)
		{
			return;
		}
		if (UIManager.GetInstance().socialPanel_ != null)
		{
			NGUITools.SetActive(UIManager.GetInstance().socialPanel_.gameObject, true);
		}
		// The star-up callback runs before the popup ends. Create leaves it null.
		if(call_!=null)call_();
		EndWithMask();
	}
	
	public void OnShare()
	{
		int petID=0;
		string petName=string.Empty;
		int petStar=0;
		string picUrl=string.Empty;
		string contentMain=string.Empty;
		string contentSub=string.Empty;
		petID = petInfo_.GetPetID();
		petName = LanguageManager.GetInstance().GetText(GlobalConfig.GetPetName(petID));
		
		// The pet id fills the URL format's placeholder, and the translated pet name fills the
		// message.
		picUrl = string.Format(GlobalConfig.GetFBFeedPetUrl(), petID);
		contentMain = LanguageManager.GetInstance().GetText("dialog_fb_feed_cloth_title");
		contentSub = string.Format(LanguageManager.GetInstance().GetText("dialog_fb_feed_cloth_message"), petName);
		SocialManager.GetInstance().Feed(contentMain, contentSub, picUrl);
	}
}
