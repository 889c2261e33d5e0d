/*
 * Shows the gift panel and lets the player claim gifts. Create instantiates the prefab and
 * registers this controller with GiftManager. One frame later the panel queries the server, stores
 * the reply's "gifts" in GiftManager and rebuilds the endless list, with one row per gift. A row's
 * claim button calls OnGetGift, which may show a tip or a confirm dialog before EnterCallback
 * sends the claim. On success GiftManager plays the box rewards and drops the gift, and the list
 * is rebuilt. currentGiftItem_ is set in OnGetGift and read again when the claim request is built
 * and when its reply arrives.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class GiftController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Gift/GiftPanel";
    private const float TIME_MOVE = 0.5f;
    public LanguageGiftTextPair titleLabel;
    public UIEndlessList endlessList;
    public GameObject giftInfouiGrid;
    public int itemHeight = 180;
    SocketNetCommand loadCommand_;
	
	private GiftItemController currentGiftItem_;
    private List<GiftTaskInfo> currentAllGifts_ = new List<GiftTaskInfo>(); 

    public static GiftController Create()
    {
        // Init runs before Create returns, so GiftManager already points at this panel before any
        // query reply can arrive.
        GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH) as GameObject) as GameObject;
        GiftController component = obj.GetComponent<GiftController>();
        component.Init();
        return component;
    }

    public override void NextFrame()
    {
        base.NextFrame();
        // The gift query is sent one frame after creation, once base.NextFrame has run, not from
        // Init.
        OnRequset();
    }

    public void Init()
    {
        // Registering here lets GiftManager.PullSuccess call RefreshUI on this panel when a pull
        // is started elsewhere.
        GiftManager.GetInstance().SetComponent(this);
        titleLabel.Refresh();
    }

    /// <summary>
    /// 资源请求
    /// </summary>
    public void OnRequset()
    {
		SocketNetCommand com =  new SocketNetCommand(this, NetProtocol.ON_QUERY_GIFT, RequsetSuccess);
		com.SetIsBlock(false);
        SocketManager.GetInstance().Send(com);
    }


    #region 请求成功
    /// <summary>
    /// 请求成功
    /// </summary>
    /// <param name="json"></param>
    private void RequsetSuccess(MiniJson.JsonValue json)
    {
        // SetGifts clears GiftManager's list first, so the reply replaces the stored gifts rather
        // than adding to them.
        GiftManager.GetInstance().SetGifts(json.Get("gifts"));
        RefreshUI();
    }
    #endregion

    #region UI刷新
    /// <summary>
    /// UI刷新
    /// </summary>
    public void RefreshUI()
    {        
		currentAllGifts_.Clear();
        // The constructor copies GiftManager's list, so later removals there do not change this
        // snapshot until the next refresh.
        currentAllGifts_ = new List<GiftTaskInfo>(GiftManager.GetInstance().GetAllGifts());
        // 加入無資料畫面
        if (currentAllGifts_ == null || currentAllGifts_.Count == 0)
        {
            AddNoDataPanel();
        }
        // 移除無資料畫面
        else
        {
            RemoveNoDataPanel();
        }
        // The gift count sizes the list, and OnInitGiftItem fills each row. With zero gifts the
        // count is 0 and only the no-data panel is shown.
        endlessList.Init(OnInitGiftItem, currentAllGifts_.Count);
    }
    #endregion

    /// <summary>
    /// 初始化物件
    /// </summary>
    /// <param name="go">物件</param>
    /// <param name="realIndex">真實位置上標</param>
    private void OnInitGiftItem(GameObject go, int realIndex)
    {
        // dragPanel comes from the base class. Its width is passed to each row so the row
        // background matches the visible panel.
        UIPanel endlessListPanel = dragPanel.GetComponent<UIPanel>();
        GiftItemController giftItemController = go.GetComponent<GiftItemController>();

        // Rows read GiftManager's live list by index, not this snapshot. An index at or past its
        // end gives null, and the row is left uninitialised.
        GiftTaskInfo giftInfo = GiftManager.GetInstance().GetGiftTaskInfoByIndex(realIndex);
        if (giftInfo != null)
        {
            giftItemController.Init(giftInfo, endlessListPanel.width, OnGetGift, RefreshUIGrid);
        }
    }

    #region UI刷新 列表
    /// <summary>
    /// UI刷新
    /// </summary>
    public void RefreshUIGrid()
    {
        // Unlike RefreshUI, this rebuilds only the list and leaves the no-data panel as it was. It
        // runs after a claim and when a row expires.
        currentAllGifts_ = new List<GiftTaskInfo>(GiftManager.GetInstance().GetAllGifts());
        endlessList.Init(OnInitGiftItem, currentAllGifts_.Count);
    }
    #endregion

    #region UI開時移動
    public void RefreshOnStart()
    {
        int count = GiftManager.GetInstance().GetAllGifts().Count;
        int height = count * itemHeight;
        // Tweens dragPanel's "Move" property back to the origin over TIME_MOVE seconds. The panel
        // closes straight away when there are no gifts.
        HOTween.To(dragPanel, TIME_MOVE, new TweenParms().Prop("Move", new Vector3(0, 0, 0))).Play();

        // item count 等於0時關閉
        if (count == 0)
        {
            OnClose();
        }
    }
    #endregion

	#region 關閉押下事件
    /// <summary>
    /// 關閉押下事件
    /// </summary>
    public void OnClose()
    {
		End();
    }
	#endregion



	/// <summary>
	/// Checks run in a fixed order. The gift's GetCoin is tested first, then its Coin-type amount:
	/// a full wallet shows a tip and stops, and a near-full wallet asks for confirmation. A gift
	/// with physical power then also asks for confirmation. Otherwise the claim is sent at once.
	/// Example: coin 0 and physical power 5 skips all coin checks and shows the physical-power
	/// confirm dialog.
	/// </summary>
	public void OnGetGift(GiftItemController target)
    {
		currentGiftItem_ = target;
		
		//金幣超過總數
		if(currentGiftItem_.GetGiftInfo().GetCoin() > 0 &&
		  PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
		    return;
        }
		
		//接近100%通知
		if(currentGiftItem_.GetGiftInfo().GetCoin() > 0 &&
		  PlayerInfo.GetInstance().IsCoinWillFull(currentGiftItem_.GetGiftInfo().GetCoin()))
		{
			// Confirming the dialog runs EnterCallback, which sends the claim for
			// currentGiftItem_. Passing null means cancelling does nothing.
			UIConfirmController.CreateWithText(EnterCallback, 
				null,
				LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
			return;
		}
		
		int giftItemCoin = currentGiftItem_.GetGiftInfo().GetCoinByType(KnapsackType.Coin);
		//金幣超過總數
		if(giftItemCoin > 0 && 
		   PlayerInfo.GetInstance().IsCoinFull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
		    return;
        }
		
		//接近100%通知
		if(giftItemCoin > 0 &&
		   PlayerInfo.GetInstance().IsCoinWillFull(giftItemCoin))
		{
			UIConfirmController.CreateWithText(EnterCallback, 
				null,
				LanguageManager.GetInstance().GetText("dialog_gift_coin_full_confirm_notify"));
			return;
		}
		
		//礼包是否拿到体力 ?打开界面 再挑战-----领取礼包提示
		if(currentGiftItem_.GetGiftInfo().GetPhysicalPower() > 0) 
		{
			UIConfirmController.CreateWithText(EnterCallback, 
				null,
				LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
			return;
		}
		
		// The target argument only matches the confirm-callback signature. EnterCallback never
		// reads it.
		EnterCallback(this.gameObject);
    }

    /// <summary>
    /// turn to 提示
    /// </summary>
    public void EnterCallback(GameObject target)
    {
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_GET_GIFT, GetGiftSuccess);
		// The gift id comes from the row stored in OnGetGift, so that field must be set before
		// this runs.
		loadCommand_.AddField("giftId", currentGiftItem_.GetGiftInfo().GetGiftID());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    private void GetGiftSuccess(MiniJson.JsonValue jsonData)
    {
        // HandleBox runs before Remove, so the reward dialogs start before GiftManager may hide
        // the gift icon for an empty list.
        GiftManager.GetInstance().HandleBox(jsonData);
        GiftManager.GetInstance().Remove(this.currentGiftItem_.GetGiftInfo());
        //刷新ui gridlist
        RefreshUIGrid();
    }
}
