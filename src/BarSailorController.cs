/*
 * Panel widget for one bar sailor, instantiated from a Resources prefab under the given parent.
 * The sailor overload fills in the model and cost label and keeps a callback that OnButtonDown
 * invokes with this widget. The parameterless overload loads an empty-slot prefab and skips Init,
 * so its sailor and callback stay null and clicks do nothing.
 */
using UnityEngine;

public class BarSailorController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Sailor/BarSailorPanel";
	private static string NO_ITEM_GUI_PATH = "GUI/Sailor/BarNoSailorPanel";
	public delegate void BarSailorDelegate(BarSailorController item);

	public Transform coinTrans;
	private SailorInfo sailor_;
	private int index_;
	private BarSailorDelegate callback_;


	public static BarSailorController Create(SailorInfo sailor, BarSailorDelegate callback,  GameObject parent)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(go, parent);
		BarSailorController ctrl = go.GetComponent<BarSailorController>();
		ctrl.Init (sailor, callback);
		return ctrl;
	}

    public static BarSailorController Create(GameObject parent)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(NO_ITEM_GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        BarSailorController ctrl = go.GetComponent<BarSailorController>();
        return ctrl;
    }

	void Init(SailorInfo sailor, BarSailorDelegate callback)
	{
		sailor_ = sailor;
		callback_ = callback;

		SailorUtility.Assemble (transform, sailor_);
		// sailor cost
		if (coinTrans != null) {
			// The cost label is written only when coinTrans is assigned on the prefab.
			NGUIUtility.SetLabelText(sailor.GetCostCoin().ToString(), coinTrans);
				}
	}



	public SailorInfo GetSailor()
	{
		return sailor_;
	}

	public void SetIndex(int val)
	{
		index_ = val;
	}

	public int GetIndex()
	{
		return index_;
	}


	public void OnButtonDown(GameObject sender)
	{
		if (callback_ == null) {
			return;
		}
		callback_ (this);
	}

	public void End()
	{
		// Detaching first removes the widget from its parent's children at once, since Destroy
		// only takes effect at the end of the frame.
		transform.parent = null;
		Destroy (gameObject);
	}
}
