/*
 * Alternative trade-message row that puts the message text, the item name and the item icon into
 * separate widgets.
 */
using UnityEngine;

public class StoreTradeListItemEnController : ListItemController
{
    private Transform nameTrans;

    private Transform valueTrans;

    private StoryRewardController iconController;

    public enum languageStoreInfoKey
    {
        dialog_store_buy_thing_notify,
        dialog_exchange_thing_notify
    }

    public languageStoreInfoKey verbInfoKey;
    private StoreTradeInfo item_;

    /// <summary>
    /// Private, so only code inside this class can clone a row from a template.
    /// </summary>
    private static StoreTradeListItemEnController Create(GameObject preItem, StoreTradeInfo item, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preItem);
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);

        StoreTradeListItemEnController controller = obj.GetComponent<StoreTradeListItemEnController>();
        controller.Init(item);
        return controller;
    }

    public void Init(StoreTradeInfo item)
    {
        item_ = item;

        // The name fills {0} of the localized pattern and {1} is left empty; the item name goes to
        // valueTrans and the icon to iconController.
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(verbInfoKey.ToString()), item_.GetName(), string.Empty), nameTrans);
        NGUIUtility.SetLabelText(KnapsackItemHelper.Create(item_.GetItem()).GetName(), valueTrans);
        iconController.Init(item_.GetItem());
    }

    public StoreTradeInfo GetItem()
    {
        return item_;
    }
}
