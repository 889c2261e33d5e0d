/*
 * Builds one shop entry from a prefab and fills its price, icon and three text labels from a
 * GoodsInfo, then passes taps on to a delegate supplied by the caller. Create clones the prefab,
 * parents it and sets the box flag before it calls Init, because Init reads that flag. Init first
 * clears every label and then runs a chain of separate checks in order, so a later check
 * overwrites what an earlier one wrote to the same label. OnButtonDown asks ShopManager whether a
 * month card can be bought before it calls the callback.
 */
using UnityEngine;
using MiniJson;

public class ShopItemController : MonoBehaviour {
  private static string GUI_PATH = "GUI/Shop/ShopItem";
  private static string SPRITE_FORMATE = "rechargeDiamond_{0}";
  private static string SPRITE_MONTH_CARD = "monthCardKnapsack";
  private static string CURRENCY_FORMATE = "{0} {1}";
  private static string DOUBLE_FORMATE = "{0} [34e23c]x2[-]";
  private static string VIP_FORMATE = "VIP {0}";
  /// <summary>
  /// The entry is cloned from preObj, not loaded from GUI_PATH, and bIsBoxItems_ is set before Init
  /// because Init's last two steps depend on it.
  /// </summary>
  public static ShopItemController Create(GoodsInfo goods, ItemDelegate callback,
      GameObject parent, GameObject preObj, bool bBox) {
    GameObject obj = Instantiate(preObj) as GameObject;
    NGUIUtility.SetParent(obj, parent);
    obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1); // force move it to top
    ShopItemController controller = obj.GetComponent<ShopItemController>();
    controller.bIsBoxItems_ = bBox;
    controller.Init(goods, callback);
    return controller;
  }

  // Component begin
  public Transform priceTrans;
  public Transform iconTrans;
  public BJLabel moneyHtmlObj;
  public BJLabel giveHtmlObj;
  public BJLabel buyoneHtmlObj;
  public GameObject VelneViaDoubleSign;
  public Transform VelneViaDoubleTrans;
  // Component end.
  private GoodsInfo item_ = null;
  private ItemDelegate callback_ = null;
  private bool bIsBoxItems_ = false;
  public delegate void ItemDelegate(ShopItemController item);

  private void Init(GoodsInfo goods, ItemDelegate callback) {
    item_ = goods;
    callback_ = callback;
    // Every label is cleared and the double sign is hidden first, so any field that no branch
    // below writes stays empty instead of keeping the prefab's text.
    NGUITools.SetActive(VelneViaDoubleSign.gameObject, false);
    moneyHtmlObj.text = string.Empty;
    giveHtmlObj.text = string.Empty;
    buyoneHtmlObj.text = string.Empty;
    // A localized store price takes priority; when it is null or empty, currency and numeric price
    // are joined through CURRENCY_FORMATE, e.g. "USD" and 4.99 give "USD 4.99".
    string price = SessionManager.GetInstance().GetLocalizedPrice(item_.GetIapId());
    if (!string.IsNullOrEmpty(price)) {
      NGUIUtility.SetLabelText(price, priceTrans);
    } else {
      NGUIUtility.SetLabelText(string.Format(CURRENCY_FORMATE, GlobalConfig.GetCurrency(), item_.GetPrice()), priceTrans);
    }

    string payMonDesHuaWei = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_month_card"), item_.GetMoney());
    // Money amount followed by the literal suffix "/1|", e.g. money 600 gives "600/1|"; the bonus
    // strings below use the same suffix.
    string payMonDesKoNet = item_.GetMoney().ToString() + "/1|";
    string extraDesKoNet = string.Empty;
    // The bonus text is built only for a non-empty description; otherwise extraDesKoNet stays
    // empty and can blank giveHtmlObj below.
    if (item_.GetDesc() != string.Empty) {
      extraDesKoNet = "+" + item_.GetDesc();
    }
    if (item_.GetType() == (int)ShopGoodsType.MonthCard) {
      moneyHtmlObj.text = payMonDesHuaWei;
      NGUIUtility.SetSprite(SPRITE_MONTH_CARD, iconTrans, true);
      // With an active card the label shows the remaining days and the daily gift; without one it
      // shows only the daily gift.
      if (ShopManager.GetInstance().GetIsMonthCardStatue()) {
        giveHtmlObj.text = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_month_card_remain_day"), item_.GetRemainDay(), item_.GetMoneyGift());
      } else {
        giveHtmlObj.text = string.Format(LanguageManager.GetInstance().GetText("dialog_pay_month_card_day_get"), item_.GetMoneyGift());
      }
    } else {
      NGUIUtility.SetSprite(string.Format(SPRITE_FORMATE, item_.GetIcon()), iconTrans, true);
    }
    //none googlePlay: every buy one of the double
    if (item_.GetType() != (int)ShopGoodsType.MonthCard && GamePlatform.GetInstance().IsSytaLiaNoneGoogleChanel() && item_.GetMoneyGift() > 0) {
      buyoneHtmlObj.text = "+" + item_.GetMoneyGift() + "/1|";
    }
    //Openapi All: every buy one of the double
    if (item_.GetType() != (int)ShopGoodsType.MonthCard && !SessionManager.GetInstance().IsShopDoubleMoney() && GamePlatform.GetInstance().IsSytaLiaChanel() && item_.GetMoneyGift() > 0) {
      buyoneHtmlObj.text = "+" + item_.GetMoneyGift() + "/1|";
    }
    //Openapi All: First time buy specially
    if (item_.GetType() != (int)ShopGoodsType.MonthCard && SessionManager.GetInstance().IsShopDoubleMoney() && GamePlatform.GetInstance().IsSytaLiaChanel()) {
      // The bonus is the part above the base amount, truncated to int: money 600 at rate 2 gives
      // 600*(2-1)=600, so "+600/1|"; at rate 1.5 it gives 300. This overwrites any bonus set just
      // above.
      int _firstPayDouble = (int)(item_.GetMoney() * (SessionManager.GetInstance().GetRateOf1stPay() - 1));
      buyoneHtmlObj.text = "+" + _firstPayDouble + "/1|";
    }

    // Common goods always show the base amount. The double badge and the first-pay rate replace
    // the description bonus only when the double-money offer is on, the player's total is zero or
    // less and the platform check passes.
    if (item_.GetType() == (int)ShopGoodsType.Common) {
      if (SessionManager.GetInstance().IsShopDoubleMoney() && PlayerInfo.GetInstance().GetMoneyTotal() <= 0 && GamePlatform.GetInstance().IsGameViewPlatform()) {
        moneyHtmlObj.text = payMonDesKoNet;
        NGUITools.SetActive(VelneViaDoubleSign.gameObject, true);
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_pay_get_times"), SessionManager.GetInstance().GetRateOf1stPay()), VelneViaDoubleTrans);
      } else {
        moneyHtmlObj.text = payMonDesKoNet;
        giveHtmlObj.text = extraDesKoNet;
      }
    } else if (item_.GetType() == (int)ShopGoodsType.Discount) {
      // Unbought Discount goods under the double-money offer keep any bonus set above; in every
      // other case the description bonus is used and the per-purchase bonus line is cleared.
      if (SessionManager.GetInstance().IsShopDoubleMoney() && !ShopManager.GetInstance().HadBuy(item_.GetID())) {
        moneyHtmlObj.text = payMonDesKoNet;
      } else {
        moneyHtmlObj.text = payMonDesKoNet;
        giveHtmlObj.text = extraDesKoNet;
        buyoneHtmlObj.text = string.Empty;
      }
    }

    // Non-box entries snap the icon to its parent's origin; box entries keep the prefab's offset.
    if (!bIsBoxItems_) {
      iconTrans.transform.localPosition = Vector3.zero;
    }
    
    // For box entries with a description, this last step overwrites giveHtmlObj, including any
    // month-card or discount text set earlier.
    if (bIsBoxItems_ && item_.GetDesc() != string.Empty) {
      giveHtmlObj.text = "+" + item_.GetDesc();
    }
  }

  public GoodsInfo GetData() { return item_; }

  public void OnButtonDown(GameObject sender) {
    if (callback_ == null) {
      return;
    }
    // While ShopManager reports that a month card can't be bought, a tip is shown and the callback
    // is not called.
    if (item_.GetType() == (int)ShopGoodsType.MonthCard
      && !ShopManager.GetInstance().IsCanBuyMonthCard()) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_pay_not_buy_month_card"));
      return;
    }
    callback_(this);
  }
}
