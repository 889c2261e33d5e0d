/*
 * Builds one sailor entry from a prefab under a given parent and reports taps on it to a callback.
 * Create instantiates the prefab, parents it, moves it to local z of -1 and calls Init. Init
 * stores the sailor and callback and draws the level, star overlay and red tip. It loads the icon
 * from the token manager's record for the same ID, and tints that icon with a fixed dark color
 * when the current ship lacks the sailor.
 */
using UnityEngine;

public class MySailorItemController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Sailor/Illustrated/MysailorItem";
	private static string SPRITE_SELECTED = "box_selected";
	private static string SPRITE_NORMAL = "face biankuang";
	private static Color INVIDE_COLOR = new Color (97.0f / 255.0f, 89.0f / 255.0f, 89.0f / 255.0f, 1.0f);

    public Transform iconTrans;
	public Transform backgroundTrans;
	public Transform selectTrans;
    public UILabel levelLabel;
    public GameObject sailorStarPoint;
	public GameObject redTipObj;

	private GameObject startObj;

	private SailorInfo item_;
	private SailorIllDelegate callback_;
	
	public delegate void SailorIllDelegate (MySailorItemController item, bool isButtonDown);
	
	public static MySailorItemController Create (SailorInfo item, SailorIllDelegate callback, GameObject parent)
	{
		GameObject obj = Object.Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		NGUIUtility.SetParent (obj, parent);
		Vector3 localPos = obj.transform.localPosition;
		// Only the local z is changed after parenting; the x and y that SetParent produced are
		// kept.
		localPos.z = -1;
		obj.transform.localPosition = localPos;
		MySailorItemController temp = obj.GetComponent<MySailorItemController> ();
		temp.Init (item, callback);
		
		return temp;
	}
	
	private void Init (SailorInfo item, SailorIllDelegate callback)
	{
		item_ = item;
		callback_ = callback;

		RefrushUI (item);

        // The icon comes from the token manager's record for this ID, not from the item passed in.
        SailorInfo detailData = SailorTokenManager.GetInstance().GetSailorByID(item_.GetID());
        NGUIUtility.SetPlayerIcon (iconTrans, detailData.GetIcon (), false);

		if (!PlayerInfo.GetInstance ().GetCurShip ().HasSailorWithID (item_.GetID ()))
		{
			NGUIUtility.SetWidgetColor(INVIDE_COLOR, iconTrans);
		}
		if(item_.GetIsCanTrain())
		{
			NGUITools.SetActive(redTipObj, true);
		}
		else
		{
			NGUITools.SetActive(redTipObj, false);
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
		// Always passes true for isButtonDown, marking this selection as coming from a tap.
		callback_.Invoke (this, true);
	}

    public void RefrushUI(SailorInfo playerSailor)
    {
		int star = 0;
		if (playerSailor != null) 
		{
			star = playerSailor.GetStar ();
		}

        levelLabel.text = playerSailor.GetLevel().ToString();

        AddStar(star);

		if(playerSailor.GetIsCanTrain())
		{
			NGUITools.SetActive(redTipObj, true);
		}
		else
		{
			NGUITools.SetActive(redTipObj, false);
		}
    }

    private void AddStar(int star)
    {
        // The previous overlay is detached before Destroy, because Destroy only takes effect at
        // the end of the frame; detaching removes it from the star point at once.
        if (startObj != null)
        {
            startObj.transform.parent = null;
            Destroy(startObj);
            startObj = null;
        }

        // The prefab path depends on the star count, so each refresh rebuilds the overlay for the
        // current star value.
        startObj = Instantiate(Resources.Load(GlobalConfig.GetOverlapSailorStarPrefab(star))) as GameObject;
        NGUIUtility.SetParent(startObj, sailorStarPoint);
    }
}
