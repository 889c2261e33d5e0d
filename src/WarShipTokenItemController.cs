/*
 * Represents one selectable ship token in the grid. Create adds the prefab under a parent, and
 * Init stores the id and callback, hides the lock and draws the sprite. A token created with
 * isToken true uses the colour atlas and takes clicks; otherwise it uses the gray atlas with its
 * collider off. OnSelected passes the ship id to the callback.
 */
using UnityEngine;

public class WarShipTokenItemController : MonoBehaviour
{
	
	
	#region Props

	public UISprite shipBackGround;
	public GameObject shipUseSimble;
	public UISprite shipDesign;
	public GameObject shipLockObj;

	#endregion
    private const string COLORFUL_SHIP_ATLAS = "Atlas/RewardGuiAtlas";
	private const string GRAY_SHIP_ATLAS = "Atlas/RewardGuiGrayAtlas";
	
	public delegate void SelectItemCallBack(int shipId);

	#region Members
	
	private SelectItemCallBack callback_;


	private int shipId_;
	private bool isUsed_;
	
	#endregion

	#region Create
	
	/// <summary>
	/// The flag order differs from Init: isUsed comes before isToken here.
	/// </summary>
	public static WarShipTokenItemController Create(GameObject preItem, GameObject parent, SelectItemCallBack callback, int shipId, bool isUsed = false, bool isToken = true)
	{
		GameObject tokenItemObj = NGUITools.AddChild(parent, preItem);
		WarShipTokenItemController controller = tokenItemObj.GetComponent<WarShipTokenItemController>();
		controller.Init(callback, shipId, isToken, isUsed);
		return controller;
	}
	
	protected void Init(SelectItemCallBack callback, int shipId, bool isToken, bool isUsed)
	{
		isUsed_ = isUsed;
		gameObject.SetActive(true);
		callback_ = callback;
        shipId_ = shipId;
		NGUITools.SetActive(shipLockObj, false);
        RefreshGUI(isToken, isUsed);
		Refresh(isUsed);
	}
	#endregion

	#region Data
	
	public void RefreshGUI(bool isToken, bool isUsed)
	{
		NGUITools.SetActive(shipUseSimble, isUsed);
		string atlasPath = isToken ? COLORFUL_SHIP_ATLAS : GRAY_SHIP_ATLAS;
		// The sprite name is the ship id as text, looked up in the atlas that isToken picks.
		NGUIUtility.SetAtlas(atlasPath, shipDesign.transform, shipId_.ToString());
		NGUIUtility.SafeSetSprite(shipDesign, shipId_.ToString());
        // With the collider off the token takes no clicks, so click selection works only for
        // tokens created with isToken true.
        collider.enabled = isToken;
	}

    public void Refresh(bool isSelect)
	{
		// Selection is shown only by the background sprite.
		NGUITools.SetActive(shipBackGround.gameObject, isSelect);
	}
	
	public void OnSelected()
	{
		if(callback_ != null)
		{
			callback_(shipId_);
		}
    }

    public int GetShipID()
    {
        return shipId_;
    }

	public void ShowLock(bool value)
	{
		NGUITools.SetActive(shipLockObj, value);
	}
	
	public bool IsUsed()
	{
		return isUsed_;
	}
	
	#endregion
}
