/*
 * Builds one row of the cabin build list. Create instantiates the row prefab under a parent, and
 * Init fills in the cost button, name, description, icon and up to two bonus slots from a
 * CabinValueConfig. Init may switch the payment type given by the list to a change card.
 * GetItemType reports the switched type, so the list skips its money check for card rows. Pressing
 * the button passes this row to the callback.
 */
using UnityEngine;

public class CabinBuildListItemController : MonoBehaviour 
{
	private static string GUI_PATH = "GUI/Cabin/CabinBuildListItem";

	public Transform buildIconTrans;
	public Transform buildButtonTrans;
	public Transform iconTrans;
	public Transform nameTrans;
	public Transform descTrans;
	public GameObject[] bonusValues_ = new GameObject[MAX_ATTR_SIZE];
	
	public delegate void CabinListDelegate(CabinBuildListItemController item);

	public static CabinBuildListItemController Create(KnapsackType type, CabinValueConfig config, CabinListDelegate callback, GameObject parent)
	{
		GameObject obj = (GameObject)MonoBehaviour.Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		Vector3 pos = obj.transform.localPosition;
		// The z position is set to -1 after parenting.
		pos.z = -1;
		obj.transform.localPosition = pos;
		CabinBuildListItemController ctrl = obj.GetComponent<CabinBuildListItemController>() as CabinBuildListItemController;
		ctrl.Init(type, config, callback);
		return ctrl;
	}

	private KnapsackType type_ = KnapsackType.Coin;
	private CabinValueConfig config_ = null;
	public CabinListDelegate callback_ = null;

	private void Init(KnapsackType type, CabinValueConfig config, CabinListDelegate callback)
	{
		type_ = type;
		config_ = config;
		callback_ = callback;
		
		// A paid rebuild becomes a card rebuild when the player holds a cabin change card, so the
		// button shows the card cost instead of money.
		if (type_ == KnapsackType.Money && config_.rebuildCostMoney_ > 0 && KnapsackManager.GetInstance().HasItem(KnapsackType.CabinChangeCard)) 
		{
			type_ = KnapsackType.CabinChangeCard;
		}

		switch (type_)
		{
		case KnapsackType.Coin:
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin), buildIconTrans); 
			NGUIUtility.SetLabelText(config_.costCoin_.ToString(), buildButtonTrans);
			SetOffsetPos(buildButtonTrans);
			break;
		case KnapsackType.Money:
			// A money rebuild that costs zero or less hides the currency icon and shows a centred
			// free-of-charge label.
			if (config_.rebuildCostMoney_ > 0) 
			{
				NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), buildIconTrans);
				NGUIUtility.SetLabelText(config_.rebuildCostMoney_.ToString(), buildButtonTrans);
				SetOffsetPos(buildButtonTrans);
			}
			else 
			{
				NGUITools.SetActive(buildIconTrans.gameObject, false);
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_free_of_charge"), buildButtonTrans);	
				SetCenterPos(buildButtonTrans);
			}
			break;
		case KnapsackType.CabinChangeCard:
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.CabinChangeCard), buildIconTrans); 
			// A card rebuild shows a cost of one card.
			NGUIUtility.SetLabelText("x1", buildButtonTrans);
			SetOffsetPos(buildButtonTrans);
			break;
		}
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetCabinLocalId(config_.id_.ToString())), nameTrans);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("cabin_add_prop_desc"), descTrans);
		// The icon sprite is looked up by the config id.
		NGUIUtility.SetSprite(config_.id_.ToString(), iconTrans, true);
		
		// Fills the bonus slots in order. With one bonus, _count ends at 1 and the second slot is
		// hidden. With two bonuses, both slots are filled. A third bonus triggers the early
		// return, so any further bonuses are not shown. With no bonuses, both slots keep their
		// prefab state.
		int _count=0;
		foreach (BattlePropInfo info in config_.GetBonus())
		{
			if(_count>MAX_ATTR_SIZE-1)
			{
				return ;
			}
			ShowBonus(info, bonusValues_[_count++]);
		}
		if(_count==MAX_ATTR_SIZE-1)
		{
			NGUITools.SetActive(bonusValues_[_count], false);
		}
		

	}
	
	private void SetOffsetPos(Transform changeTrans)
	{
		// Sets a left pivot and adjusts x through GetRefineVec with -5, for buttons that show an
		// icon before the text; SetCenterPos uses a centre pivot and 0 for the icon-less free
		// label.
		changeTrans.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
		changeTrans.transform.localPosition = 
		NGUIUtility.GetRefineVec(changeTrans.transform.localPosition, Vector3Flag.x, -5);
	}
	
	private void SetCenterPos(Transform changeTrans)
	{
		changeTrans.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
		changeTrans.transform.localPosition = 
			NGUIUtility.GetRefineVec(changeTrans.transform.localPosition, Vector3Flag.x, 0);
	}

	private static string LABEL_FORMAT = "{0}:";
	private static int MAX_ATTR_SIZE = 2;
	private static string LABEL_NAME = "Label";
	private static string VALUE_NAME = "Value";
	/// <summary>
	/// The slot must contain children named Label and Value; it is activated after its texts are
	/// set.
	/// </summary>
	private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj)
	{
		Transform labelTrans = bonusValueObj.transform.FindChild(LABEL_NAME);
		Transform valueTrans = bonusValueObj.transform.FindChild(VALUE_NAME);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), labelTrans);
		NGUIUtility.SetLabelText(bonus.GetValue().ToString(), valueTrans);
		NGUITools.SetActive(bonusValueObj, true);
	}
	
	public CabinValueConfig GetConfig()
	{
		return config_;
	}

	public KnapsackType GetItemType()
	{
		return type_;
	}

	public int RebuildCostMoney()
	{
		return config_.rebuildCostMoney_;
	}

	/// <summary>
	/// Ignored when no callback is set.
	/// </summary>
	public void OnButtonDown(GameObject sender)
	{
		if (callback_ == null) { return; }
		callback_(this);
	}
}
