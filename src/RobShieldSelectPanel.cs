/*
 * Lists the three shield item kinds from the bag, lets the player pick one the bag holds, and
 * sends a use request for it on confirm. Awake wires the close and confirm buttons, refreshes the
 * fixed labels and builds one grid cell per kind from the template object; the first kind with a
 * positive count is preselected. Selection state lives in curSelectItem_, which both the click
 * handler and confirm read. Closing, cancelling and a successful use all end the shared
 * UIRootComponent with its mask.
 */
using MiniJson;
using UnityEngine;

[RequireComponent(typeof(UIRootComponent))]
public class RobShieldSelectPanel : MonoBehaviour
{
    /// <summary>
    /// One grid cell; item stays null when the bag lacks that kind or holds zero of it, which marks
    /// the cell as not selectable.
    /// </summary>
    private class ShieldItem
    {
        public GameObject obj;
        public KnapsackItem item;
        public bool IsSelect;
        public GameObject bgObj;
    }

    public UIGrid shieldGrid;
    public GameObject preShieldObj;
    public LanguageBasicTextPair robShieldUseTimeLabel;
    public LanguageTitlesTextPair titleLabel;
    public LanguageBasicTextPair confirmLabel;
    public GameObject closeObj;
    public GameObject confirmObj;

    private const string ICON_NAME = "Background";
    private const string NUM_NAME = "num";
    private const string SELECT_NAME = "okSprite";
    private const string TITLE_NAME = "Name";

    private UIRootComponent root_;
    private ShieldItem[] shieldItems_;
    private ShieldItem curSelectItem_;

    /// <summary>
    /// This order is both the grid order and the preselection priority: bronze, then silver, then
    /// gold.
    /// </summary>
    private readonly KnapsackType[] SHIELD_ITEMS = new KnapsackType[]
    {
        KnapsackType.BronzeShield,
        KnapsackType.SilverShield,
        KnapsackType.GoldShield,
    };

    void Awake()
    {
        root_ = gameObject.GetComponent<UIRootComponent>();
        UIEventListener.Get(closeObj).onClick = OnClose;
        UIEventListener.Get(confirmObj).onClick = OnConfirm;

        titleLabel.Refresh();
        confirmLabel.Refresh();
        Refresh();
    }

    private void Refresh()
    {
        // The template is active only while cells are cloned from it, because clones copy its
        // active state, and it is hidden again afterwards.
        preShieldObj.SetActive(true);
        shieldItems_ = new ShieldItem[SHIELD_ITEMS.Length];
        int i = 0;
        bool isSelected = false;
        foreach (KnapsackType type in SHIELD_ITEMS)
        {
            shieldItems_[i] = CreateShieldItem(type);
            // Only the first cell with an item is selected; e.g. with no bronze and 2 silver,
            // silver becomes the selection.
            if (!isSelected && shieldItems_[i].item != null)
            {
                OnSelectShieldImpl(shieldItems_[i]);
                isSelected = true;
            }
            ++i;
        }

        shieldGrid.Reposition();
        preShieldObj.SetActive(false);
        // With no shield in the bag nothing is selected, and the use-time label keeps whatever
        // text it had.
        if (curSelectItem_ != null)
        {
            // The item ID minus 2301 is the index passed to the config; the config value is
            // integer-divided by 3600, so e.g. 5400 shows as 1.
            int shiledIndex = curSelectItem_.item.GetID() - 2301;
            int shieldTime = GlobalConfigManager.GetPillageShieldTime(shiledIndex) / 3600;
            robShieldUseTimeLabel.Refresh(shieldTime.ToString());
        }
    }

    private ShieldItem CreateShieldItem(KnapsackType type)
    {
        ShieldItem it = new ShieldItem();
        it.obj = NGUITools.AddChild(shieldGrid.gameObject, preShieldObj);

        Transform icon = it.obj.transform.Find(ICON_NAME);
        Transform num = it.obj.transform.Find(NUM_NAME);
        Transform title = it.obj.transform.Find(TITLE_NAME);

        // The icon sprite is named by the numeric value of the item kind.
        NGUIUtility.SetSprite((int)type + "", icon);
        KnapsackItem item = KnapsackManager.GetInstance().Get(type);

        NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(type), title);

        // A null item or a count of zero or less hides the count label and leaves it.item null;
        // otherwise the label reads like "X3".
        if (item == null || item.GetNum() <= 0)
        {
            num.gameObject.SetActive(false);
        }
        else
        {
            it.item = item;
            num.gameObject.GetComponent<UILabel>().text = "X" + item.GetNum();
        }

        UIEventListener.Get(it.obj).onClick = OnShiledSelect;
        return it;
    }

    private void OnSelectShieldImpl(ShieldItem item)
    {
        // Clicking the current selection changes nothing.
        if (item == curSelectItem_)
        {
            return;
        }

        if (curSelectItem_ != null)
        {
            Transform selectTransform = curSelectItem_.obj.transform.Find(SELECT_NAME);
            EnableSelectSprite(false, curSelectItem_);
        }

        curSelectItem_ = item;
        EnableSelectSprite(true, curSelectItem_);
    }

    private void EnableSelectSprite(bool isSelect, ShieldItem item)
    {
        Transform selectTransform = curSelectItem_.obj.transform.Find(SELECT_NAME);
        selectTransform.gameObject.SetActive(isSelect);
    }

    private void OnShiledSelect(GameObject go)
    {
        ShieldItem item = null;
        int i = 0;
        foreach (ShieldItem sItem in shieldItems_)
        {
            if (sItem.obj == go)
            {
                item = sItem;
                break;
            }

            ++i;
        }

        if (item == null)
        {
            return;
        }

        // Clicking a kind the bag lacks shows a tip and keeps the current selection.
        if (item.item == null)
        {
            // 没有找到该道具
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_no_item_in_bag.ToString()));
            return;
        }

        OnSelectShieldImpl(item);
        int shiledIndex = curSelectItem_.item.GetID() - 2301;
        int shieldTime = GlobalConfigManager.GetPillageShieldTime(shiledIndex) / 3600;
        robShieldUseTimeLabel.Refresh(shieldTime.ToString());
    }

    private void OnConfirm(GameObject go)
    {
        // Without a usable selection, confirm just closes the panel and sends no request.
        if (curSelectItem_ == null || curSelectItem_.item == null || curSelectItem_.item.GetNum() <= 0)
        {
            root_.EndWithMask();
            return;
        }

        // The panel stays open until the server answers; success closes it, failure leaves it
        // open.
        SocketNetCommand rs = new SocketNetCommand(this, NetProtocol.ON_USE_ROB_SHIELD,
            new CSharpCallbackFun(OnUseRobShieldSuccess),
            new CSharpCallbackFun(OnUseRobShieldFail));
        rs.AddField("type", curSelectItem_.item.GetID());
        SocketManager.GetInstance().Send(rs);
    }

    /// <summary>
    /// Currency in the reply is applied, the new shield time is stored on PlayerInfo, and then a
    /// tip is shown before closing.
    /// </summary>
    private void OnUseRobShieldSuccess(JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        BJDebug.Log("shieldTime:" + json.Get("shieldTime").GetLong());
        PlayerInfo.GetInstance().SetShieldTime(json.Get("shieldTime").GetLong());
        WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shield_using_success_tip.ToString()));
        root_.EndWithMask();
    }

    private void OnUseRobShieldFail(JsonValue json)
    {
        int status = NetUtility.GetStatusCode(json);
        // Only the SHIELD_PASS_TIME status shows a tip; any other failure code shows nothing here.
        if (status == NetStatusCode.SHIELD_PASS_TIME)
        {
            // 还有保护罩时间
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBasicKey.rob_shiled_pass_time.ToString()));
        }
    }

    private void OnClose(GameObject go)
    {
        root_.EndWithMask();
    }
}
