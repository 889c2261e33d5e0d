/*
 * Builds the recharge shop panel. Create loads and instantiates the prefab, and Init fills the
 * diamond total, the VIP level sprite, the VIP gift row and the VIP progress bar. RefreshUI clones
 * one goods cell for each entry ShopManager returns and lays the cells out. Picking a cell runs
 * OnSelectItem, which uses isLock_ to block repeat purchases. BuyItem then asks the server for an
 * order number, and on success that order goes to the platform payment call and the panel closes.
 * OnLeft and OnRight page the VIP gift scroll view by one cell width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// 商店界面
/// </summary>

public class NewShopController : UIRootComponent
{
    /// <summary>
    /// Number of reward slot objects. AddRewardItem stops filling slots once currentSloatIndex_
    /// reaches this value.
    /// </summary>
    private const int MAX_SLOT = 4;

    private static string GUI_PATH = "GUI/Shop/NewShopPanel";
    private static int MAX_VIP = 10;
    private static float TIME_MOVES = 0.5f;

    public UIGrid uiGrid;

    public Transform totalMoneyLabelTrans;

    private NewShopItemController currentItem_;

    /// <summary>
    /// Set while an order request is pending or after a payment hand-off. Only BuyItemFail clears
    /// it, and while it is set OnSelectItem shows a tip instead of buying.
    /// </summary>
    private bool isLock_ = false;

    public GameObject payBtn_;
    public UILabel payLabel_;

    private TaskInfo task_;

    private int currentSloatIndex_ = 0;

    public Transform vipProgressLabelTrans;
    public UISlider vipProgress;

    public Transform curVipLevelTrans;

    public UIScrollView panel;

    public int pageItemWidths;

    public UIMoveToItemAction moveAction;

    public UITable uiItemScroller;

 
    public GameObject[] slotObjs = new GameObject[MAX_SLOT];

    public GameObject shopItemObj;

    public GameObject rewardItemObj;

    public UILabel specailLabel;

    /// <summary>
    /// Loads the prefab from GUI_PATH, instantiates it, and runs Init on its NewShopController
    /// component before returning it.
    /// </summary>
    public static NewShopController Create()
    {
        GameObject gui = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NewShopController ctrl = gui.GetComponent<NewShopController>();
        ctrl.Init();

        return ctrl;
    }

    private void Init()
    {
        NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetMoney().ToString(), totalMoneyLabelTrans);
        NGUIUtility.SetSprite(PlayerInfo.GetInstance().GetVipLevel().ToString(), curVipLevelTrans);

        specailLabel.text = LanguageManager.GetInstance().GetText("dialog_specail_label");
        InitPayGift();
        InitVipProgress();
    }

    private bool IsShowPayBtn()
    {
        //微社区不推荐外部支付方式
        if (!SessionManager.GetInstance().IsOpenSocial())
        {
            return false;
        }
        //该平台屏蔽支付宝
        if (GamePlatform.GetInstance().IsSytaLiaPlatform())
        {
            return false;
        }
        //快捷游戏不支持支付宝
        if (SessionManager.GetInstance().GetAccountType() == AccountType.QuickGame)
        {
            return false;
        }
        return false;
    }

    public override void NextFrame()
    {
        RequestGoods();
    }

    /// <summary>
    /// 请求商品列表
    /// </summary>
    private void RequestGoods()
    {
        // The request is signed and sent to the host and port from the platform's SLB properties,
        // carrying the store id.
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_GET_GOODS, RequestGoodsSuccess);
        cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        cmd.UseSign();
        cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        SocketManager.GetInstance().Send(cmd);
    }

    /// <summary>
    /// 请求商品列表返回
    /// </summary>
    private void RequestGoodsSuccess(JsonValue jsonData)
    {
    }

    public void RefreshUI()
    {
        List<GoodsInfo> goodsList = ShopManager.GetInstance().GetGoods();

        // The template is switched on so each clone starts active, then switched off after the
        // loop so the template itself stays hidden in the table.
        shopItemObj.active = true;
        int i = 0;
        foreach (GoodsInfo goods in goodsList)
        {
            BJDebug.Log("money----:" + goods.GetMoney());
            NewShopItemController item = NewShopItemController.Create(goods, OnSelectItem, uiItemScroller.gameObject, shopItemObj);
            // Names carry the list index as a prefix ("0shopItem", "1shopItem", ...), in the order
            // ShopManager returns the goods.
            item.name = i + "shopItem";
            i++;
        }
        shopItemObj.active = false;

        uiItemScroller.Reposition();

        // The scroll view is reset in a coroutine after Reposition rather than right away.
        StartCoroutine(DelayReset());
    }

    private IEnumerator DelayReset()
    {
        // Yielding a plain number makes Unity resume the coroutine on a later frame. The value 5
        // is not a frame count.
        yield return 5;
        dragPanel.ResetPosition();
    }

    /// <summary>
    /// 选择商品
    /// </summary>
    public void OnSelectItem(NewShopItemController item)
    {
        if (isLock_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shop_buy_limit_notify"));
            return;
        }

        // BuyItemSuccess later reads currentItem_ for the diamond amount and the IAP id, so it is
        // set before the request goes out.
        currentItem_ = item;
        BuyItem(item.GetData());
    }

    /// <summary>
    /// 购买物品	
    /// </summary>
    public void BuyItem(GoodsInfo goods)
    {
        // Locks before sending so a second tap cannot start another order while this one is
        // pending.
        isLock_ = true;
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_ORDER_NO, BuyItemSuccess, BuyItemFail);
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
    /// 购买物品返回
    /// </summary>
    private void BuyItemSuccess(JsonValue jsonData)
    {
        string orderNo = jsonData.Get("orderNo").GetString();
        float price = jsonData.Get("price").GetFloat();
        string returnParam = string.Empty;
        // On the QQ channel the return parameter is the unescaped AliPayUrlQQ config value.
        // Otherwise it stays empty.
        if (GamePlatform.GetInstance().IsQQChanel())
        {
            returnParam = MiniJson.JsonUtility.UnEscapeJavascriptString(GlobalConfigManager.AliPayUrlQQ);
        }
        
        GoodsInfo goods = currentItem_.GetData();
        // One platform goes through AlipayPay with the server's price and the goods' diamond
        // amount. Every other platform uses Pay with the order number and the goods' IAP id. The
        // panel closes after either call.
        if (GamePlatform.GetInstance().IsGalroTraPlatform())
        {
            GamePlatform.GetInstance().AlipayPay(orderNo, price, goods.GetMoney(), returnParam);
        }
        else
        {
            GamePlatform.GetInstance().Pay(orderNo, goods.GetIapId());
        }
        End();
    }

    /// <summary>
    /// 购买物品返回失败
    /// </summary>
    private void BuyItemFail(JsonValue jsonData)
    {
        isLock_ = false;
    }
   
    private void DirectBuyItem(GoodsInfo goods)
    {
        // Skips the order request and pays through GameViewPay, passing the goods id in an extra
        // parameter such as "goodId=12".
        isLock_ = true;
        string extraparam = "goodId=" + goods.GetID();
        UnityEngine.Debug.Log("DirectBuyItem extraparam " + extraparam);
        GamePlatform.GetInstance().GameViewPay(goods.GetIapId(), SessionManager.GetInstance().GetLoginId(), SessionManager.GetInstance().GetLastAreaId().ToString(), PlayerInfo.GetInstance().GetUserId(), extraparam); 
        End();
    }
    public void OnVIP()
    {
        CloseCloseAnim();
        VIPController.Create();
        EndWithMask();
    }

    private void InitPayGift()
    {
        int maxLevel = PlayerManager.GetInstance().GetMaxVipLevel();
        int curLevel = PlayerInfo.GetInstance().GetVipLevel();

        rewardItemObj.active = true;
        // Only levels above the current one get a cell, except level 0 when the player is at level
        // 0. With maxLevel 10 and curLevel 3, cells for levels 4 to 10 are built and only level 4
        // is passed true. At curLevel 0, cells for levels 0 to 10 are built and only level 0 is
        // passed true.
        for (int i = 0; i <= maxLevel; i++)
        {
            if (curLevel == 0 && i == 0)
            {
                VipGiftGridController.Create(i, uiGrid.gameObject, true, rewardItemObj);
                continue;
            }

            if (i > curLevel)
            {
                if (i == PlayerInfo.GetInstance().GetVipLevel() + 1 && curLevel != 0)
                {
                    VipGiftGridController.Create(i, uiGrid.gameObject, true, rewardItemObj);
                }
                else
                {
                    VipGiftGridController.Create(i, uiGrid.gameObject, false, rewardItemObj);
                }
                    
            }

            
        }
        rewardItemObj.active = false;
        uiGrid.Reposition();
    }

    private void InitVipProgress()
    {
        int curScore = PlayerInfo.GetInstance().GetVipScore();
        int maxScore = PlayerInfo.GetInstance().GetVipEndExp();
        if (PlayerInfo.GetInstance().GetVipEndExp() <= 0)
        {
            NGUIUtility.SetLabelText(curScore + "/" + "Max", vipProgressLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(curScore + "/" + maxScore, vipProgressLabelTrans);
        }
        int nextVip = PlayerInfo.GetInstance().GetVipLevel() + 1;
        int levelUP = maxScore - curScore;
        // The slider shows the fraction of the current level band. With start 100, end 300 and
        // score 200, it shows (200-100)/(300-100) = 0.5. An end value of 0 or less gives an empty
        // bar, and the label above shows "score/Max".
        vipProgress.sliderValue = PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0 : ((float)(PlayerInfo.GetInstance().GetVipScore() - PlayerInfo.GetInstance().GetVipStartExp()) / (PlayerInfo.GetInstance().GetVipEndExp() - PlayerInfo.GetInstance().GetVipStartExp()));
    }

    private void AddRewardItem(KnapsackItem k)
    {
        if (currentSloatIndex_ >= MAX_SLOT)
        {
            return;
        }

        StoryRewardController item = StoryRewardController.Create(k);
        item.SetSixTeen();
        NGUIUtility.SetParent(item.gameObject, slotObjs[currentSloatIndex_]);
        currentSloatIndex_++;
    }


    public void OnClose()
    {
        End();
    }

    public void OnLeft()
    {
        if (panel == null)
        {
            return;
        }
        if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
        {
            return;
        }
        Vector3 scrollos = panel.Move;
        // The page index is the horizontal scroll distance divided by one cell width, rounded. An
        // x of -500 with width 250 gives 2, so OnLeft moves to 1. The index never goes below 0.
        int index = Mathf.RoundToInt(Mathf.Abs(scrollos.x) / pageItemWidths);

        index--;
        index = Mathf.Max(index, 0);

        moveAction.MoveToIndex(index);


    }

    public void OnRight()
    {
        if (panel == null)
        {
            return;
        }
        if (!panel.shouldMoveHorizontally && !panel.shouldMoveVertically)
        {
            return;
        }

        Vector3 scrollos = panel.Move;
        int index = Mathf.RoundToInt(Mathf.Abs(scrollos.x) / pageItemWidths);
        index++;
        // Clamps to the last gift cell that InitPayGift builds. At level 0 there are maxVip+1
        // cells, so the last index is maxVip. At level v there are maxVip-v cells, so with max 10
        // and level 3 the last index is 6.
        if (PlayerInfo.GetInstance().GetVipLevel() == 0)
            index = (int)Mathf.Min(index, PlayerManager.GetInstance().GetMaxVipLevel());
        else
            index = (int)Mathf.Min(index, PlayerManager.GetInstance().GetMaxVipLevel() - PlayerInfo.GetInstance().GetVipLevel() - 1);
        moveAction.MoveToIndex(index);
    }
}
