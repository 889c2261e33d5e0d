/*
 * Shows one sailor as a selectable row in the employ panel. Create clones the hidden template,
 * places it under the grid and calls Init. Init stores the sailor and its id lookup, clears the
 * selection highlight and calls Refresh. Refresh draws the icon, name, level, dream work and
 * current work, and replaces the star prefab. A click reaches the panel through the callback set
 * with SetCallBack.
 */
using UnityEngine;

public class EmploySailorItemController : MonoBehaviour
{
	public delegate void ItemDelegate(EmploySailorItemController controller);
	private ItemDelegate callback_;
	
	/// <summary>
	/// Ship's instance, used for star, level and work state. sailorInfo_ is the id lookup, used for
	/// the icon and localized name.
	/// </summary>
	private SailorInfo sailor_;
	private CabinInfo cabin_;
	private SailorInfo sailorInfo_;
	
	public GameObject selector_bg;
	public UISprite icon_;
	public UILabel name_;
	
	public UILabel nowJob_;
	
	public UILabel dreamJob_;
	public Transform nowLabelTrans_;
	public Transform dreamLabelTrans;
	public WidgetsSequence dreamSequence_;
	public WidgetsSequence nowSequence_;
	public GameObject sailorStarPoint;
	public Transform levelTrans;
	
	public GameObject selectObj;
	/// <summary>
	/// Star prefab instance; AddStar replaces it on each Refresh.
	/// </summary>
	private GameObject startObj;
	
	public static EmploySailorItemController Create(SailorInfo sailor, CabinInfo cabin, GameObject preObj, GameObject parent)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(preObj);
		NGUIUtility.SetParent(obj, parent);
		Vector3 pos = obj.transform.localPosition;
		// Sets the local z to -1 and keeps the position that SetParent gave for x and y.
		pos.z = -1;
		obj.transform.localPosition = pos;
		
		EmploySailorItemController controller = obj.GetComponent<EmploySailorItemController>();
		controller.Init(sailor, cabin);
		return controller;
	}
	
	public void Init(SailorInfo sailor, CabinInfo cabin)
	{
		sailor_ = sailor;
		sailorInfo_ = SailorTokenManager.GetInstance().GetSailorByID(sailor_.GetID());
		cabin_ = cabin;
		
		// Rows start unhighlighted. The panel turns on the highlight of the row it selects.
		selector_bg.SetActive(false);
		selectObj.SetActive(false);
		
		Refresh();
	}
	
	
	public void Refresh()
	{
		NGUIUtility.SetPlayerIcon(this.icon_.transform, sailorInfo_.GetIcon(), false);
		NGUIUtility.SetLabelText(sailorInfo_.GetLocalName(), this.name_.transform);
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailor_.GetStar()], this.name_.transform);
		
		NGUIUtility.SetLabelText(sailor_.GetDreamWorkText(), this.dreamJob_.transform);
		NGUIUtility.SetLabelText(sailor_.GetLevel().ToString(), levelTrans);		
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetDreamWorkColor(sailor_.GetDreamWork()), this.dreamJob_.transform);
		
		NGUIUtility.SetLabelText(sailor_.GetCurrentWorkText(), this.nowJob_.transform);
		// Current-work colour is picked in order: idle, at dream work, in a business cabin,
		// otherwise military.
		if(!sailor_.IsWorking())
		{
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().noWorkColor, this.nowJob_.transform);
		}
		else if(sailor_.IsAtDreamWork())
		{
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().dreamWorkColor, this.nowJob_.transform);
		}
		else if(CabinConfigManager.GetInstance().IsBusinessCabin(sailor_.GetWorkCabin().GetCabinNameId()))
		{
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().businessWorkColor, this.nowJob_.transform);
		}
		else
		{
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().militaryWorkColor, this.nowJob_.transform);
		}
		
		if(dreamLabelTrans != null)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_dream_work"), dreamLabelTrans);
		}
		
		if(nowLabelTrans_ != null)
		{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_attribute_current_work"), nowLabelTrans_);
		}
		
		// Redraws both widget sequences after their labels have changed.
		nowSequence_.Refresh();
		dreamSequence_.Refresh();
		AddStar(sailor_.GetStar());
	}
	
	public void SetCallBack(ItemDelegate callback)
	{
		callback_ = callback;
	}
	
	public void OnButtonDown()
	{
		// Clicks before SetCallBack is called do nothing.
		if(callback_ != null)
		{
			callback_(this);
		}
	}
	
	/// <summary>
	/// Returns the ship's instance, not the id lookup, so the panel sees current work and training
	/// state.
	/// </summary>
	public SailorInfo GetSailorInfo()
	{
		return sailor_;
	}
	
	private void AddStar(int star)
	{
		// Detaching before the deferred Destroy takes the old star out from under sailorStarPoint
		// at once.
		if(startObj != null)
		{
			startObj.transform.parent = null;
			GameObject.Destroy(startObj);
			startObj = null;
		}
		
		startObj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load(GlobalConfig.GetOverlapSailorStarPrefab(star)));
		NGUIUtility.SetParent(startObj, sailorStarPoint);
	}
}
