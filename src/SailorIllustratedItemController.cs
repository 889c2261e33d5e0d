/*
 * Builds one grid entry in the sailor collection from a prefab and forwards taps to a callback.
 * Create parents the instance, sets local z to -1 and calls Init. Init shows the sailor's icon and
 * activates a cover object when the current ship does not have that sailor.
 */
using UnityEngine;

public class SailorIllustratedItemController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Sailor/Illustrated/SailorIllustratedItem";
	private static string SPRITE_SELECTED = "box_selected";
	private static string SPRITE_NORMAL = "face biankuang";
	private static Color INVIDE_COLOR = new Color (97.0f / 255.0f, 89.0f / 255.0f, 89.0f / 255.0f, 1.0f);

    public Transform iconTrans;
	public Transform backgroundTrans;
	public Transform selectTrans;
    public GameObject zheZhaoObj;

	private SailorInfo item_;
	private SailorIllDelegate callback_;
	
	public delegate void SailorIllDelegate (SailorIllustratedItemController item, bool isButtonDown);
	
	public static SailorIllustratedItemController Create (SailorInfo item, SailorIllDelegate callback, GameObject parent)
	{
		GameObject obj = Object.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		NGUIUtility.SetParent (obj, parent);
		Vector3 localPos = obj.transform.localPosition;
		localPos.z = -1;
		// Only z changes after parenting; x and y stay as SetParent left them, and the grid
		// positions the entry later.
		obj.transform.localPosition = localPos;
		SailorIllustratedItemController temp = obj.GetComponent<SailorIllustratedItemController> ();
		temp.Init (item, callback);
		
		return temp;
	}
	
	private void Init (SailorInfo item, SailorIllDelegate callback)
	{
		item_ = item;
		callback_ = callback;

        NGUIUtility.SetPlayerIcon (iconTrans, item_.GetIcon (), false);

		// This only switches the cover on; for an owned sailor the cover keeps whatever state the
		// prefab gives it.
		if (!PlayerInfo.GetInstance ().GetCurShip ().HasSailorWithID (item_.GetID ()))
		{
            zheZhaoObj.SetActive(true);
		}
	}
	
	public void SetSelect (bool val)
	{
		if (val) {
			NGUITools.SetActive (selectTrans.gameObject, true);
		} else {
			NGUITools.SetActive (selectTrans.gameObject, false);
		}
	}
	
	public SailorInfo GetData ()
	{
		return item_;
	}
	
	public void OnButtonDown (GameObject sender)
	{
		if (callback_ == null) {
			return;
		}
		// Always passes true, which the collection panel uses to play the selection sound.
		callback_.Invoke (this, true);
	}
}
