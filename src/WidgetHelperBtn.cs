/*
 * On click, sets the helper key and opens the helper panel for it. A WidgetHelperBtnAdd on the
 * parent supplies the key; otherwise this button's own enum key is used. The panel then reads the
 * key back from WidgetHelperManager.
 */
using UnityEngine;

public class WidgetHelperBtn : MonoBehaviour
{
    public GameObject btnObj;
    public WidgetHelperKey key;
    public bool isHideMask;

    public void OnWidgetHelperBtnClicked()
    {
        WidgetHelperBtnAdd widgetAdd = transform.parent.GetComponent<WidgetHelperBtnAdd>();
        if (widgetAdd)
        {
            widgetAdd.SetCurKey();
        }
        else
        {
            WidgetHelperManager.GetInstance().SetCurKey(key.ToString());
        }

        WidgetHelperController widgetHeler = WidgetHelperController.Create(WidgetHelperManager.GetInstance().GetCurKey());
        // Set after Create, so it runs after the panel's Init.
        if (isHideMask)
        {
            widgetHeler.AssignHideMask();
        }
    }
}
