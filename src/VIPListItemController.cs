/*
 * One row of the VIP perk list: a header for its level, a numbered line for each displayed perk,
 * and, for levels above 1, a line noting that it includes the previous level.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPListItemController : MonoBehaviour {

    public Transform descLabelTrans;

    public UIGrid uiGrid;

    private static string GUI_PATH = "GUI/User/VIPListItem";
    private static string LABLE_FORMAT = "{0}.{1}";

    /// <summary>
    /// Clones the template passed in by VIPController rather than loading GUI_PATH, and sets the
    /// local z to -1 after parenting.
    /// </summary>
    public static VIPListItemController Create (int index, List<VipItemConfig> items, GameObject parent, GameObject preObj) {
        GameObject obj = GameObject.Instantiate(preObj) as GameObject;
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
        VIPListItemController controller = obj.GetComponent<VIPListItemController>();
        controller.Init(index, items);
        return controller;
    }

    private void Init (int index, List<VipItemConfig> items) {
        NGUIUtility.SetLabelText (string.Format(LanguageManager.GetInstance().GetText("dialog_vip_desc_notify"), index), descLabelTrans);
        // Numbering counts only displayed items, so hidden ones leave no gaps, e.g. "1.name" then
        // "2.name".
        int itemIndex=1;
        foreach (var item in items) {
            if(!item.IsDisplay()){
                continue;
            }
            VIPListSubItemController subItem = VIPListSubItemController.Create(string.Format(LABLE_FORMAT, itemIndex, item.GetLocalName()), uiGrid.gameObject);
            itemIndex=itemIndex+1;
        }
		// The note's format gets index - 1, e.g. the level 4 row refers to level 3.
		if (index>1) {
			VIPListSubItemController subItem = VIPListSubItemController.Create (string.Format(LanguageManager.GetInstance().GetText("dialog_vip_contain_notify"),index-1),uiGrid.gameObject);
		}
        uiGrid.Reposition ();
    }

}
