/*
 * Draws one row of the store's trade messages. Create clones it from a template under a table, and
 * Init writes the name and item text. End removes the row when StoreController rebuilds the list.
 */
using UnityEngine;

public class StoreTradeListItemController : MonoBehaviour
{
    public Transform nameTrans;

    const string STR_FORMAT = "{0}{1}";
    /// <summary>
    /// The enum names are used as language keys, and verbInfoKey, set on the prefab, picks the
    /// sentence.
    /// </summary>
    public enum languageStoreInfoKey
    {
        dialog_store_buy_thing_notify,
        dialog_exchange_thing_notify
    }
    public languageStoreInfoKey verbInfoKey;
    private StoreTradeInfo item_;

    public static StoreTradeListItemController Create(GameObject preItem,StoreTradeInfo item, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preItem);
        NGUIUtility.SetParent(obj, parent);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);

        StoreTradeListItemController controller = obj.GetComponent<StoreTradeListItemController>();
        controller.Init(item);
        return controller;
    }

    public void Init(StoreTradeInfo item)
    {
        item_ = item;
        // The name fills {0} and {1} is left empty; the item name is appended afterwards, using
        // fragment-name text for fragments.
        string preString = string.Format(LanguageManager.GetInstance().GetText(verbInfoKey.ToString()), item_.GetName(),string.Empty);
        string itemName = KnapsackItemHelper.Create(item_.GetItem()).GetName();
        if (FragmentManager.GetInstance().IsFragment(item_.GetItem()))
        {
            string fragmentName = GlobalConfig.GetFragmentName((int)item_.GetItem().GetItemType(), item_.GetItem().GetData());
            itemName = LanguageManager.GetInstance().GetText(fragmentName);
        }
        NGUIUtility.SetLabelText(string.Format(STR_FORMAT, preString,itemName), nameTrans);
    }

    public StoreTradeInfo GetItem()
    {
        return item_;
    }

    public void End()
    {
        // Detaching takes the row out of the table at once, since Destroy only takes effect later
        // in the frame.
        transform.parent = null;
        Destroy(gameObject);
    }
}
