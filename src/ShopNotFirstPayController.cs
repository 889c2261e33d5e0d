/*
 * Shop panel, created from a resource prefab, that shows a title, the coin balance, a VIP badge
 * and VIP progress. It requests goods one frame after opening, builds one item per goods entry
 * when RefreshUI runs, and starts a purchase when an item is tapped. A purchase sends a socket
 * request; on success the platform payment starts with the returned order number and the panel
 * closes. isLock_ blocks further taps from the moment a request is sent until a failure reply
 * clears it, and currentItem_ carries the tapped item to the success handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopNotFirstPayController : UIRootComponent {
  private static string GUI_PATH = "GUI/Shop/ShopNotFirstPayPanel";
  private static int MAX_VIP = 10;

  /// <summary>
  /// Loads and instantiates the prefab at GUI_PATH and fills the static labels; the goods request
  /// waits for NextFrame.
  /// </summary>
  public static ShopNotFirstPayController Create() {
    GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
    ShopNotFirstPayController shop = obj.GetComponent<ShopNotFirstPayController>();
    shop.Init();
    return shop;
  }

  // Component begin
  public Transform titleTrans;
  public UIGrid uiGrid;
  public Transform totalMoneyLabelTrans;
  // Component end

  private ShopItemController currentItem_ = null;
  private bool isLock_ = false;
  public GameObject payBtn_;
  public UILabel payLabel_;
  public GameObject centerObj;
  public GameObject bottomObj;
  public Transform vipProgressLabelTrans;
  public UISlider vipProgress;
  public GameObject shopItemObj;

  public Transform curVipLevelTrans;
  private void Init() {
    NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_shop_title"), titleTrans);
    NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);

    // Level 0 hides the badge; any other level uses its number as the sprite name, e.g. level 3
    // selects sprite "3".
    if (PlayerInfo.GetInstance().GetVipLevel() == 0) {
      NGUITools.SetActive(curVipLevelTrans.gameObject, false);
    } else {
      NGUITools.SetActive(curVipLevelTrans.gameObject, true);
      NGUIUtility.SetSprite(PlayerInfo.GetInstance().GetVipLevel().ToString(), curVipLevelTrans);
    }

    payLabel_.text = LanguageManager.GetInstance().GetText("pay_directly_btn_name");

    InitVipProgress();
  }

  private bool IsShowPayBtn() {
    if (!SessionManager.GetInstance().IsOpenSocial()) {
      return false;
    }
    if (GamePlatform.GetInstance().IsSytaLiaPlatform()) {
      return false;
    }
    if (SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame) {
      return false;
    }

    return false;
  }

  public override void NextFrame() {
    RequestGoods();
  }

  private void RequestGoods() {
    // The signed request goes to the host and port in the platform's server properties and carries
    // the store id.
    SocketNetCommand cmd = new SocketNetCommand(this, (short)301, RequestGoodsSuccess);
    cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
    cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
    cmd.UseSign();
    cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
    SocketManager.GetInstance().Send(cmd);
  }
	
	void RequestGoodsSuccess(MiniJson.JsonValue jsonData)
  {
  }

  public void RefreshUI()
  {
    List<GoodsInfo> items = ShopManager.GetInstance().GetGoods();
    // The template is active while it is cloned so the copies come out active, then switched off
    // so the template itself stays hidden.
    shopItemObj.active = true;
    foreach (GoodsInfo item in items)
    {
      ShopItemController.Create(item, OnSelectItem, uiGrid.gameObject, shopItemObj, false);
    }
    shopItemObj.active = false;
    uiGrid.Reposition();
    StartCoroutine(DelayReset());
  }

  IEnumerator DelayReset()
  {
    // Yielding a plain number resumes on the next frame, so the panel position resets one frame
    // after Reposition.
    yield return 5;
    dragPanel.ResetPosition();
  }

  public void OnSelectItem(ShopItemController item) {
    // Taps are ignored entirely when the platform type is 0.
    if ((int)GamePlatform.GetInstance().GetPlatformType() == 0) {
      return;
    }

    // While a purchase is pending, a second tap shows a tip instead of sending another request.
    if (isLock_) {
      WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shop_buy_limit_notify"));
      return;
    }
    // Kept so BuyItemSuccess can read this item's IAP id when the reply arrives.
    currentItem_ = item;
    BuyItem(item.GetData());
  }

  public void BuyItem(GoodsInfo goods) {
    // The lock is set before the request is sent; only BuyItemFail clears it, while success closes
    // the panel.
    isLock_ = true;
    SocketNetCommand cmd = new SocketNetCommand((short)302, BuyItemSuccess, BuyItemFail);
    cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
    cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
    cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
    cmd.AddField("areaId", SessionManager.GetInstance().GetLastAreaId());
    cmd.AddField("accountType", GamePlatform.GetInstance().GetAccountType());
    cmd.AddField("goodId", goods.GetID());
    cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
    cmd.AddField("roleName", PlayerInfo.GetInstance().GetUserName());
    SocketManager.GetInstance().Send(cmd);
  }

  /// <summary>
  /// The order number from the reply and the tapped item's IAP id start the platform payment, and
  /// then the panel ends.
  /// </summary>
  private void BuyItemSuccess(MiniJson.JsonValue jsonData) {
    string orderId = jsonData.Get("orderNo").GetString();
    float price = jsonData.Get("price").GetFloat();

    GoodsInfo goods = currentItem_.GetData();
    GamePlatform.GetInstance().Pay(orderId, goods.GetIapId());
    End();
  }

  private void BuyItemFail(MiniJson.JsonValue jsonData) {
    isLock_ = false;
  }

   /// <summary>
   /// A second purchase path that calls the platform payment directly, with no server order, and
   /// passes the goods id as "goodId=7" for id 7.
   /// </summary>
   void DirectBuyItem(GoodsInfo goods) {
    isLock_ = true;
    string extraParam = "goodId=" + goods.GetID();
    Debug.Log("DirectBuyItem extraparam " + extraParam);
    GamePlatform.GetInstance().GameViewPay(goods.GetIapId(), SessionManager.GetInstance().GetLoginId(), SessionManager.GetInstance().GetLastAreaId().ToString(), PlayerInfo.GetInstance().GetUserId(), extraParam);
    End();
  }


  public void OnVIP() {
    CloseCloseAnim();
    VIPController.Create();

    EndWithMask();
  }

   /// <summary>
   /// Slider value is the progress within the current level, (score - start) / (end - start): start
   /// 100, end 300 and score 200 give 0.5. When the end experience is 0 or less, the label shows
   /// "/Max" and the slider shows 0.
   /// </summary>
   void InitVipProgress() {
    int curScore = PlayerInfo.GetInstance().GetVipScore();
    int needScore = PlayerInfo.GetInstance().GetVipEndExp();

    if (PlayerInfo.GetInstance().GetVipEndExp() <= 0) {
       NGUIUtility.SetLabelText(curScore + "/Max", vipProgressLabelTrans);
    } else {
       NGUIUtility.SetLabelText(curScore + "/" + needScore, vipProgressLabelTrans);
    }

    // VIP Level
    int nextVipLevel = PlayerInfo.GetInstance().GetVipLevel() + 1;
    int cha = needScore - curScore;
    // Progress
    vipProgress.sliderValue = PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0 : 1.0f * (PlayerInfo.GetInstance().GetVipScore() - PlayerInfo.GetInstance().GetVipStartExp()) / (PlayerInfo.GetInstance().GetVipEndExp() - PlayerInfo.GetInstance().GetVipStartExp());
  }

  public void OnClose() {
    End();
  }
}
