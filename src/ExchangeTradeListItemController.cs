/*
 * Builds one line of an exchange trade list. Create clones a prefab under a parent, moves it to z
 * = -1 and calls Init, which composes the label from a localized verb template and the item's
 * name.
 */
using UnityEngine;

public class ExchangeTradeListItemController : MonoBehaviour
{
    private const string SPACE_BETWEEN  = " ";
    private const string STR_FORMAT     = "{0}{1}";

    public UILabel nameLabel;

    private StoreTradeInfo item_;

    public enum languageStoreInfoKey
    {
        dialog_store_buy_thing_notify,
        dialog_exchange_thing_notify,
    }

    public languageStoreInfoKey verbInfoKey;

    public static ExchangeTradeListItemController Create(GameObject preItem, StoreTradeInfo item, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(preItem);
        NGUIUtility.SetParent(obj, parent);

        Vector3 tempPos = obj.transform.localPosition;
        tempPos.z = -1;
        obj.transform.localPosition = tempPos;

        ExchangeTradeListItemController itemController = obj.GetComponent<ExchangeTradeListItemController>();
        itemController.Init(item);

        return itemController;
    }

    private void Init(StoreTradeInfo item)
    {
        item_ = item;
        // The template chosen by verbInfoKey gets two trailing spaces. {0} receives the trade's
        // name and {1}, if present, an empty string.
        string verbStr = string.Format(LanguageManager.GetInstance().GetText(this.verbInfoKey.ToString()) + "  ", item_.GetName(), string.Empty);
        string itemStr = GUIHelpManager.GetInstance().CreateKnapsackItemName(item_.GetItem());

        // Fragment items use the localized fragment name from GlobalConfig instead of the generic
        // knapsack name.
        if (FragmentManager.GetInstance().IsFragment(item_.GetItem()))
        {
            string str     = GlobalConfig.GetFragmentName((int)item_.GetItem().GetItemType(), item_.GetItem().GetData());
            string strName = LanguageManager.GetInstance().GetText(str);
            itemStr        = strName;
        }
        
        nameLabel.text = string.Format(STR_FORMAT, verbStr, itemStr);
    }

    public StoreTradeInfo GetItem()
    {
        return item_;
    }

    public void End()
    {
        // Detaching first removes the row from its parent at once, because Unity's Destroy only
        // takes effect at the end of the frame.
        transform.parent = null;
        Destroy(gameObject);
    }
}
