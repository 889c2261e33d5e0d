/*
 * One row of the treasure panel: Create instantiates the row prefab under a parent and adjusts its
 * z with GetRefineVec. Init fills the icon, name, count and open label from the knapsack item. The
 * item is kept so the panel can read its id and count when the row is chosen.
 */
using UnityEngine;


public class TreasureListItemController : ListItemController {

    private const string GUI_PATH = "GUI/Transcript/Treasure/TreasureListItem";

    private const string NAME_FORMATE = "{0}";
    private const string NUM_FORMATE = "x {0}";
	
	public Transform iconTrans;
    public Transform nameTrans;
    public Transform numTrans;
    public UILabel openText_;
    
    private KnapsackItem item_;

    public static TreasureListItemController Create(KnapsackItem item, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);

        TreasureListItemController component = obj.GetComponent<TreasureListItemController>();

        component.Init(item);

        return component;
    }

    public void Init(KnapsackItem item)
    {
        item_ = item;
		
		KnapsackItemHelper knapsackItemHelper = KnapsackItemHelper.Create(item);

		NGUIUtility.SetSprite(knapsackItemHelper.GetIcon(),iconTrans,true);
        NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, knapsackItemHelper.GetName()), nameTrans);
        // The count shows as, for example, "x 3".
        NGUIUtility.SetLabelText(string.Format(NUM_FORMATE, item_.GetNum()), numTrans);
        openText_.text = LanguageManager.GetInstance().GetText("dialog_open_treasure");
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }
}
