/*
 * Holds a cabin's data and its scene helpers. SetInformationSource stores the CabinInfo, fetches
 * the cabin's name brand from CabinFactory and parents it under this cabin. Init then caches the
 * tip position and, when the state equals 4, finds the sinker and flash children before CheckHelp
 * toggles them. CabinNameInfo bundles the name, level and colour sent to the brand.
 */
using UnityEngine;

public class CabinNameInfo
{
	public string name;
	public string level;
	public Color clr;
	public CabinNameInfo(string name, string level, Color clr)
	{
		this.name = name;
		this.level = level;
		this.clr = clr;
	}
}

public class CabinBehavior : MonoBehaviour 
{	
	// PROTECTED
	protected CabinInfo cabinInfo_ = null;
	public GameObject cabinFrame;
	protected GameObject sinkerObj;
	protected GameObject flashLight;
	protected Vector3 tipPos_;
	
	/// <summary>
	/// Brand object created in SetInformationSource; SetName needs it to be set first.
	/// </summary>
	private GameObject name_ = null;

	public void SetName(string name, string level, Color clr)
	{
		name_.SendMessage("SetName", new CabinNameInfo(name, level, clr), SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void InitName()
	{

	}

	public virtual void Init(CabinInfo info)
	{
		SetInformationSource(info);
		
		// Cached only when a child named Tip exists; otherwise tipPos_ keeps its previous value.
		Transform tipTrans = transform.FindChild("Tip");
		if (tipTrans != null) 
		{
			tipPos_ = tipTrans.localPosition;
		}

		if(cabinInfo_.GetState() == 4)
		{	
			if (transform.FindChild("sinker") != null) 
			{
				sinkerObj = transform.FindChild("sinker").gameObject;
			}
			if (transform.FindChild("flash") != null) 
			{
				flashLight = transform.FindChild("flash").gameObject;
			}
			CheckHelp();
		}
	}
	
	/// <summary>
	/// The sinker is activated in all three branches. The flash is shown only when the cabin can
	/// help speed, has timed help speed and can be helped. This needs the sinker and flash objects
	/// that Init finds.
	/// </summary>
	public void CheckHelp()
	{

		if(cabinInfo_.GetCanHelpSpeed())
		{
			if (cabinInfo_.GetHasTimeHelpSpeed() && cabinInfo_.GetCanBeHelp()) 
			{
				NGUITools.SetActive(sinkerObj.gameObject, true);
				NGUITools.SetActive(flashLight.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(sinkerObj.gameObject, true);
				NGUITools.SetActive(flashLight.gameObject, false);
			}
		}	
		else
		{
			NGUITools.SetActive(sinkerObj.gameObject, true);
			NGUITools.SetActive(flashLight.gameObject, false);
		}
	}

	public virtual void SetInformationSource(CabinInfo info)
	{
		cabinInfo_ = info;
		name_ = CabinFactory.GetInstance().GetBrand(cabinInfo_);
		// The brand's local position is read before reparenting and restored afterwards, so the
		// brand keeps its own offset relative to this cabin.
		Vector3 pos = name_.transform.localPosition;
		name_.transform.parent = transform;
		name_.transform.localPosition = pos;
		// InitName runs last, so overrides already see cabinInfo_ and name_ set.
		InitName();
	}

	public CabinInfo GetInformationSource()
	{
        return cabinInfo_;
	}
	
	/// <summary>
	/// Scales the collider size per axis by the frame's own local scale; a size of (2,1,3) with a
	/// scale of (1.5,1,2) gives (3,1,6). Parent scales are not applied.
	/// </summary>
	public Vector3 GetCabinSize()
	{
		BoxCollider boxCollider = (BoxCollider)cabinFrame.collider;
		
		Vector3 cabinSize = new Vector3(boxCollider.size.x * cabinFrame.transform.localScale.x,
		                                boxCollider.size.y * cabinFrame.transform.localScale.y,
		                                boxCollider.size.z * cabinFrame.transform.localScale.z);
		
		return cabinSize;
	}
	
	// UI
	public void UpdateObjectsVisible(bool isVisible)
	{
		
	}
	
	// MODEL
	public virtual void Upgrade()
	{
		
	}
	
	public virtual void ResetCabin()
	{

	}
}
