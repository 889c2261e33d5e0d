/*
 * Shows one selectable sail-logo slot with a sprite, a lock marker, a pulsing selection highlight
 * and an in-use marker. Create fills the slot from a logo part and its requirement config.
 * CreateDefault makes an empty slot with no config, which counts as usable and buyable and has id
 * 0. The lock reflects whether the requirement is met or the logo is already among the owned sail
 * logos, and SuccessBuy rechecks it after a purchase.
 */
using UnityEngine;
using Holoville.HOTween;

public class WarshipLogoContent : MonoBehaviour {

	public UISprite logoSprite; 
	public GameObject selectObj; 
	public GameObject useObj; 
	public GameObject lockObj;

	private SailPartType logoPart_;
	private RequireConfig sailRequireConfig_;
	
	public float effectTargetValue;
	public float effectTime = 1.0f;

	private Tweener tweener_;

	private RequireConfigHelper requireConfigHelper_ = new RequireConfigHelper();
	
	/// <summary>
	/// Instantiates the prefab under parent, activates it, and fills it from the part and config.
	/// </summary>
	public static WarshipLogoContent Create(GameObject preLogoContent, GameObject parent, SailPartType logoPart, RequireConfig sailRequireConfig)
	{
		GameObject obj = NGUITools.AddChild(parent, preLogoContent);
		obj.SetActive(true);
		WarshipLogoContent result = obj.GetComponent<WarshipLogoContent>();
		result.Init(logoPart, sailRequireConfig);
		return result;
	}





	public static WarshipLogoContent CreateDefault(GameObject preLogoContent, GameObject parent)
	{
		GameObject obj = NGUITools.AddChild(parent, preLogoContent);
		obj.SetActive(true);
		WarshipLogoContent result = obj.GetComponent<WarshipLogoContent>();
		result.InitDefault();
		return result;
	}

	private void InitDefault()
	{
		logoPart_ = null;
		sailRequireConfig_ = null;
		logoSprite.gameObject.SetActive(false);
		lockObj.SetActive(false);
		selectObj.SetActive(false);
		useObj.SetActive(false);
	}

	private void Init(SailPartType logoPart, RequireConfig sailRequireConfig)
	{
		logoPart_ = logoPart;
		sailRequireConfig_ = sailRequireConfig;

		// The sprite name is the logo part's id as text.
		NGUIUtility.SetSprite(logoPart_.id_.ToString(), logoSprite.transform, false);
		
		// Locked only when the requirement is unmet and the logo is not already owned. This
		// mirrors IsPermitUse.
		if (!requireConfigHelper_.IsPermitUse(sailRequireConfig_) && !WarShipManager.GetInstance().IsInSailLogos(sailRequireConfig_.id_))
		{
			lockObj.SetActive(true);
		}
		else
		{
			lockObj.SetActive(false);
		}

		selectObj.SetActive(false);
		useObj.SetActive(false);
	}



	/// <summary>
	/// True for an empty default slot, or when the requirement is met or the logo is already owned.
	/// </summary>
	public bool IsPermitUse()
	{
		if (sailRequireConfig_ == null)
		{
			return true;
		}
		return requireConfigHelper_.IsPermitUse(sailRequireConfig_) || WarShipManager.GetInstance().IsInSailLogos(sailRequireConfig_.id_);
	}

	public bool IsPermitBuy()
	{
		if (sailRequireConfig_ == null)
		{
			return true;
		}
		return requireConfigHelper_.IsPermitBuy(sailRequireConfig_);
	}

	public RequireConfig GetLogoConfig()
	{
		return sailRequireConfig_;
	}

	public SailPartType GetLogoPartType()
	{
		return logoPart_;
	}

	public int GetId()
	{
		if (sailRequireConfig_ == null)
		{
			return 0; 
		}
		return sailRequireConfig_.id_;
	}



	/// <summary>
	/// Creates the alpha pulse once on first selection and reuses it afterwards. It loops forever
	/// as a yoyo, is paused on deselect, and resumes on the next select.
	/// </summary>
	public void SelectItem(bool isSelect)
	{
		if (isSelect)
		{
			selectObj.SetActive(true);
			if (tweener_ == null)
			{
				tweener_ = HOTween.To(selectObj.GetComponent<UISprite>(), effectTime, new TweenParms().Prop("alpha", effectTargetValue).Loops(-1, LoopType.Yoyo));
			}
			tweener_.Play();
		}
		else
		{
			if (tweener_ != null)
			{
				tweener_.Pause();
			}
			selectObj.SetActive(false);
		}
	}

	/// <summary>
	/// Re-evaluates the lock after a purchase reply, ignoring the reply contents.
	/// </summary>
	public void SuccessBuy(MiniJson.JsonValue json)
	{
		if (IsPermitUse())
		{
			lockObj.SetActive(false);
		}
		else
		{
			lockObj.SetActive(true);
		}
	}

	/// <summary>
	/// Selecting for use also turns on the highlight, and deselecting turns off both the highlight
	/// and the in-use marker.
	/// </summary>
	public void UseItem(bool isSelect)
	{
		SelectItem(isSelect);
		if (isSelect)
		{
			useObj.SetActive(true);
		}
		else
		{
			useObj.SetActive(false);
		}
	}
}
