/*
 * Shows a short floating notice when an item is gained or spent, which rises and fades before
 * destroying itself. Create instantiates the panel, which runs Awake, and then calls Init. Awake
 * puts the panel on the top layer and starts PlayAnimation, whose first one-frame yield lets Init
 * run before any animation starts. Init colours the label, picks a large or mini slot by item
 * type, fills the text and icon, and sizes the background through HandleLayout. PlayAnimation
 * fires the callback, fades the widgets in and later out, and tweens the panel upwards; End runs
 * when that tween completes, and OnDestroy kills a tween that is still running.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class KnapsackTipController : MonoBehaviour 
{
	private const string GUI_PATH = "GUI/Global/KnapsackTipPanel";
	private const string ADD_VALUE_FORMAT = "{0} +{1}";
	private const string DEC_VALUE_FORMAT = "{0} -{1}";

	public Transform labelTrans;
	public Transform itemTrans;
	public Transform miniItemTrans;
	public GameObject sailorTokenObj;
	public Transform sailorTokenIconTrans;
	public UIWidget[] fadeWidgets;
	public Transform backgroundTrans;

	public float raiseUpTime = 1.0f;
	public float fadeTime = 0.3f;
	public float callbackTime = 0.2f;

	public Color addColor;
	public Color decColor;

	/// <summary>
	/// Called once with null, callbackTime seconds after the animation starts; it is skipped when
	/// null.
	/// </summary>
	private SystemDelegate.GoDelegate callback_;
	private Sequence action_;
	/// <summary>
	/// Set by Init's type branch and read by HandleLayout to choose the background height.
	/// </summary>
	protected bool isLarge_;
	
	protected const int BG_SIZE_MINI_REWARD = 54;
	protected const int BG_SIZE_REWARD = 90;

    public static KnapsackTipController Create(WeakTip weakTip, SystemDelegate.GoDelegate callback)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        KnapsackTipController controller = obj.GetComponent<KnapsackTipController>();
        controller.Init(weakTip, callback);
        return controller;
    }

	public virtual void Init(WeakTip weakTip, SystemDelegate.GoDelegate callback) 
	{
		callback_ = callback;
		bool isAdd = false;
		// Only AddKnapsackItem counts as a gain here; the fragment branch below recolours the
		// label by AddFragment instead.
		if(weakTip.GetWeakType() == WeakTip.WeakType.AddKnapsackItem) {
			NGUIUtility.SetLabelColor(addColor , labelTrans);
			isAdd = true;
		} else {
			NGUIUtility.SetLabelColor(decColor , labelTrans);
		}	
		NGUITools.SetActive(itemTrans.gameObject, false);
		NGUITools.SetActive(sailorTokenObj, false);
		NGUITools.SetActive(miniItemTrans.gameObject, false);
		KnapsackItem item = weakTip.GetKnapsackItem();
		KnapsackItemHelper helper = KnapsackItemHelper.Create(item);
		string itemName = helper.GetName();
		string itemIcon = helper.GetIcon();
		SailorInfo info = null;
		KnapsackItem fragmentItem = null;
		// Sailor info is looked up only for items that carry data and are not fragments. The token
		// and SuperSailor branches read it, so those items need data that resolves to a sailor.
		if(item.GetData() != null && item.GetData() != string.Empty
		   && !FragmentManager.GetInstance().IsFragment(item))
		{
			info = helper.GetSailor();
		}
		string itemRewardIcon = helper.GetRewardIcon();
		// Suit ships take the large slot with the reward icon and the exchange text, ahead of the
		// type switch.
		if (item.IsSuitShip())
		{
			NGUITools.SetActive(itemTrans.gameObject, true);
			isLarge_ = true;
			NGUIUtility.SetSprite(itemRewardIcon, itemTrans);
			string labelText = LanguageManager.GetInstance().GetText("dialog_ship_exchange_tip");
			NGUIUtility.SetLabelText(string.Format(labelText,itemName) , labelTrans);
		}
		else
		{
			switch(item.GetItemType())
			{
			case KnapsackType.Sailor4Token:
			case KnapsackType.Sailor5Token:
			case KnapsackType.SailorToken:
				NGUITools.SetActive(sailorTokenObj, true);
				isLarge_ = true;
				if(isAdd) 
				{
					NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_vip_get_item_sailor_token_notify") , 
					                                       info.GetLocalName(), item.GetNum()) , labelTrans);
				} else 
				{
					NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_weaktip_consume_sailor_token_notify") , 
					                                       item.GetNum() , info.GetLocalName()) , labelTrans);
				}
				// The icon comes from a second helper lookup of the sailor, not from info.
				NGUIUtility.SetPlayerIcon(sailorTokenIconTrans, helper.GetSailor().GetIcon(), false);
				break;
			
			case KnapsackType.SuperSailor:
				NGUITools.SetActive(itemTrans.gameObject, true);
				isLarge_ = true;
				SailorInfo sailor = info;
				NGUIUtility.SetLabelText(
					string.Format(LanguageManager.GetInstance().GetText("dialog_get_advanced_sailor_notify"), 
					sailor.GetStar(), sailor.GetLocalName()), labelTrans);
				NGUIUtility.SetAtlas("Atlas/PlayerIconAtlas", itemTrans, itemRewardIcon);
				break;
            case KnapsackType.ClothDesgin:
            case KnapsackType.WarShipDesgin:
            case KnapsackType.ArtifactFragment:
                bool isAddFragment = false;
                if (weakTip.GetWeakType() == WeakTip.WeakType.AddFragment)
                {
                    NGUIUtility.SetLabelColor(addColor, labelTrans);
                    isAddFragment = true;
                }
                else
                {
                    NGUIUtility.SetLabelColor(decColor, labelTrans);
                }
				NGUITools.SetActive(itemTrans.gameObject, true);
				isLarge_ = true;
                string fragmentName = LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item.GetItemType(), item.GetData()));
                if (isAddFragment)
                {
                    NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_get_fragment_notify"), fragmentName, item.GetNum()), labelTrans);
                }
                else
                {
                    NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_dec_fragment_notify"), fragmentName, item.GetNum()), labelTrans);
                }
                NGUIUtility.SetSprite(GlobalConfig.GetFragmentIcon((int)item.GetItemType(), item.GetData()), itemTrans);
				break;
			// Any other type uses the mini slot, showing the name followed by the signed count,
			// such as +50 or -50.
			default:
				NGUITools.SetActive(miniItemTrans.gameObject, true);
				isLarge_ = false;
				NGUIUtility.SetSprite(itemIcon, miniItemTrans);
				if(isAdd) 
				{
					NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, itemName , item.GetNum()) , labelTrans);
				} else {
					NGUIUtility.SetLabelText(string.Format(DEC_VALUE_FORMAT, itemName , item.GetNum()) , labelTrans);
				}
				break;
			}
		}
		HandleLayout();
		
		for (int i = 0; i < fadeWidgets.Length; i++ ) 
		{
			Color c = fadeWidgets[i].color;
			c.a = 0f;
		}
	}
	
	public void Awake() 
	{
		transform.localEulerAngles = NGUIUtility.GetRefineVec(transform.localEulerAngles, Vector3Flag.x, 0);
		UIManager.GetInstance().CreateTopLayer(transform);
		StartCoroutine(PlayAnimation());
	}
	
	public IEnumerator PlayAnimation() 
	{
		yield return 2;
		transform.localEulerAngles = NGUIUtility.GetRefineVec(transform.localEulerAngles, Vector3Flag.x, 0);
		StartCoroutine(RunCallback());
		FadeAllWidgets(1);
		StartCoroutine(FadeOutCallback());
		Vector3 originPos = transform.localPosition;
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(End));
		// The panel rises 90 units over raiseUpTime; when the rise completes, the Sequence calls
		// End.
		playAction.Append(HOTween.To(transform, raiseUpTime, new TweenParms().Prop("localPosition", 
		    new Vector3(originPos.x, originPos.y + 90f, originPos.z))));
		playAction.Play();
		action_ = playAction;
	}
	
	public IEnumerator FadeOutCallback() 
	{
		// The fade-out starts fadeTime before the rise ends, so both finish together. With the
		// defaults of 1.0 and 0.3, it starts at 0.7 seconds and ends at 1.0.
		yield return new WaitForSeconds(raiseUpTime - fadeTime);
		FadeAllWidgets(0);
	}
	
	protected virtual void HandleLayout() 
	{
		// Mini panels get a background height of 54 and large ones 90; subclasses may override
		// this layout.
		if (!isLarge_) 
		{
			backgroundTrans.GetComponent<UISprite>().height = BG_SIZE_MINI_REWARD;
		} 
		else 
		{
			backgroundTrans.GetComponent<UISprite>().height = BG_SIZE_REWARD;
		}
	}
	
	private void FadeAllWidgets(int val) 
	{
		for(int i = 0; i < fadeWidgets.Length; i++) 
		{
			// Each widget's alpha is tweened linearly to val (1 to show, 0 to hide) over fadeTime.
			Color c = fadeWidgets[i].color;
			c.a = val;
			HOTween.To(fadeWidgets[i], fadeTime, new TweenParms().Prop("color", c).Ease(EaseType.Linear)).Play();
		}
	}
	
	public IEnumerator RunCallback() 
	{
		yield return new WaitForSeconds(callbackTime);
		if (callback_ != null) 
		{
			callback_(null);
		}
	}
	
	public virtual void End() 
	{
		transform.parent = null;
		Destroy(gameObject);
		// Clearing action_ here means the OnDestroy that follows the deferred Destroy does not
		// kill the finished sequence.
		action_ = null;
	}

	public void OnDestroy ()
	{
		// Kills the rise tween when the panel is destroyed before the tween completes, so it stops
		// moving a destroyed transform.
		if (action_ != null) {
			action_.Kill();
			action_ = null;
		}
	}
}
