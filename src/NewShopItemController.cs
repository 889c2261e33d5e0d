/*
 * Shows one clickable shop goods cell. Create clones a template under a parent, and Init writes
 * the price, the description as a "+" line, the diamond or month-card text and the icon sprite
 * from the GoodsInfo. A tap goes through OnButtonDown. It blocks month cards that ShopManager
 * refuses and otherwise passes this cell to the callback given at creation.
 */
using UnityEngine;

public class NewShopItemController : MonoBehaviour
{
    public delegate void ItemDelegate(NewShopItemController item);

    private const string SPRITE_FORMATE = "rechargeDiamond_{0}";

    private const string SPRITE_MONTH_CARD = "monthCardKnapsack";

    private const string CURRENCY_FORMATE = "{0} {1}";

    private const string DOUBLE_FORMATE = "{0} [34e23c]x2[-]";
    
    private const string VIP_FORMATE = "VIP {0}";

    private const string ADD_MONEY_FORMAT = "+{0}";

    public Transform priceTrans;
    public Transform iconTrans;
    public Transform addMoneyTrans;
    private GoodsInfo item_;
    private ItemDelegate callback_;
    public BJLabel moneyHtmlObj;
    public ImageWordsShift wordsShift;

    public void Start()
    {
        if (wordsShift != null)
        {
            wordsShift.Refresh();
        }
    }
    public static NewShopItemController Create(GoodsInfo goods, ItemDelegate callback, GameObject parent, GameObject preObj)
    {
        GameObject gui = (GameObject)Instantiate(preObj);
        NGUIUtility.SetParent(gui, parent);
		// The position is adjusted after SetParent, so GetRefineVec works on the clone's position
		// in the parent's local space.
		gui.transform.localPosition = NGUIUtility.GetRefineVec(gui.transform.localPosition, Vector3Flag.z, -1);
        NewShopItemController ctrl = gui.GetComponent<NewShopItemController>();
        ctrl.Init(goods, callback);

        return ctrl;
    }

    private void Init(GoodsInfo goods, ItemDelegate callback)
    {
        item_ = goods;
        callback_ = callback;
        // The price shows as currency and value joined by one space, so currency X with price 6
        // gives "X 6".
        NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE,GlobalConfig.GetCurrency(), item_.GetPrice()), priceTrans);
        // An empty description writes an empty string rather than a lone "+".
        if (item_.GetDesc() != string.Empty)
        {
            NGUIUtility.SetLabelText(string.Format(ADD_MONEY_FORMAT, item_.GetDesc()), addMoneyTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(string.Empty, addMoneyTrans);
        }

        string moneyInfo = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_month_card"), item_.GetMoney());
        string doubleInfo = string.Empty;
        string extraInfo = string.Empty;

        if(item_.GetType() == (int)ShopGoodsType.MonthCard)
        {
            moneyHtmlObj.text = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_month_card"), item_.GetMoney());
        }
        else
        {
            moneyHtmlObj.text = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_get_diamond"), item_.GetMoney());
        }
        //首充赠送的
        if (SessionManager.GetInstance().IsShopDoubleMoney())
        {
            doubleInfo = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_give_some"), item_.GetMoney());
        }
        //双倍的
        if (item_.GetMoneyGift() != 0)
        {
            extraInfo = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_give_some"), item_.GetMoneyGift());
        }

        
        // Month cards use one fixed sprite. Other goods build the sprite name from the icon
        // number, so icon 3 gives "rechargeDiamond_3".
        if (item_.GetType() == (int)ShopGoodsType.MonthCard)
        {
            NGUIUtility.SetSprite(SPRITE_MONTH_CARD, iconTrans, true);
        }
        else
        {
            NGUIUtility.SetSprite(string.Format(SPRITE_FORMATE, item_.GetIcon()), iconTrans, true);
        }

       
    }

    public GoodsInfo GetData()
    {
        return item_;
    }

    /// <summary>
    /// A cell created without a callback ignores taps.
    /// </summary>
    public void OnButtonDown(GameObject sender)
    {
        if (callback_ == null)
        {
            return;
        }

        // Month cards are checked here, before the callback, so the shop's lock and order request
        // never run for a refused month card.
        if (item_.GetType() == (int)ShopGoodsType.MonthCard && !ShopManager.GetInstance().IsCanBuyMonthCard())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_not_buy_month_card"));
            return;
        }
        callback_(this);
    }
}
