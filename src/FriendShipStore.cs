/*
 * Runs a store window priced in friendship points. It loads the item list and trade messages from
 * the server, builds one row per item and counts down to the next automatic reload. NextFrame sets
 * the labels, draws the points total and trade list, then calls RequestStore. Its success handler
 * fills itemsData_ through LoadStoreDatas, loads the same JSON into StoreManager, rebuilds rows
 * and messages and starts the timer. state_ gates the countdown, and rows call RefreshUI back
 * after each buy reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendShipStore : UIRootComponent
{
	private const string GUI_PATH = "GUI/Friend/FriendShipStore";
	private const string MONEY_NOTIFY_KEY = "Store";
	
	public Transform titleTrans;
	public Transform timeLabelTrans;
	public UITable uiStoreTable;
	public UITable uiTradeTable;
	public Transform totalFriendshipPointLabelTrans;
	public Transform refreshButtonTrans;
	public GameObject refreshBtnObj;
	public GameObject preStoreInfoItem;
	
	public GameObject leftObj;
	public GameObject rightObj;
	public GameObject preObj;
	
	/// <summary>
	/// Entries parsed from the last response that had a non-empty data array; the rows in items_
	/// are rebuilt from this list.
	/// </summary>
	private List<StoreItem> itemsData_ = new List<StoreItem>();
	private List<FriendShipStoreItem> items_ = new List<FriendShipStoreItem>();
	private List<StoreTradeListItemController> tradeItems_ = new List<StoreTradeListItemController>();
	
	/// <summary>
	/// Refresh while a load or refresh request is pending, Timing once its reply or failure has
	/// arrived; UpdateTime counts down only in Timing, so an expired timer triggers one request
	/// rather than one per frame.
	/// </summary>
	private State state_;
	
	/// <summary>
	/// Invoked by OnClose just before the window ends.
	/// </summary>
	private SystemDelegate.VoidDelegate finishCallback_;
	
	/// <summary>
	/// Instantiates the prefab from Resources and hands the callback to Init; store contents are
	/// requested later from NextFrame, not here.
	/// </summary>
	public static FriendShipStore Create(SystemDelegate.VoidDelegate finishCallback)
	{
		var go = Instantiate(Resources.Load( GUI_PATH )) as GameObject;
		FriendShipStore store =  go.GetComponent<FriendShipStore>();
		store.Init(finishCallback);
		return store;
	}
	
	public void Init(SystemDelegate.VoidDelegate finishCallback)
	{
		finishCallback_ = finishCallback;
	}
	
	public override void NextFrame()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_title_friendship_store.ToString()), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageJewelryDialogKey.dialog_button_bar_refresh.ToString()), refreshButtonTrans);
		
		// Draws the points total and whatever trade messages StoreManager already holds before the
		// server answers.
		RefreshUI(null);
		
		RequestStore();
	}
	
	/// <summary>
	/// A missing or empty data array leaves the previous itemsData_ in place rather than clearing
	/// it, and a missing refreshTime keeps the old refreshTime_.
	/// </summary>
	void LoadStoreDatas(MiniJson.JsonValue jsonData)
	{
		MiniJson.JsonValue storeData = jsonData.Get("data");
		
		if(!storeData.IsNull() && storeData.GetLength() > 0)	
		{
			itemsData_.Clear();
			
			for(int i = 0; i < storeData.GetLength(); ++i)
			{
				StoreItem item = new StoreItem();
				item.Init(storeData.Get(i));
				itemsData_.Add(item);
			}
		}

		if(!jsonData.Get("refreshTime").IsNull())
		{
			refreshTime_ = jsonData.Get("refreshTime").GetLong();
		}
	}
	
	public void OnRefresh()
	{
		// The dialog text includes the price for the player's current refresh count; confirming
		// calls OnConfirmRefresh.
		UIMoneyConfirmController confrim = UIMoneyConfirmController.Create(MONEY_NOTIFY_KEY, OnConfirmRefresh, null,
			string.Format(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_refresh_friendship_store.ToString()), 
			GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())));
	}
	
	public void OnConfirmRefresh(GameObject go)
	{
		// The same price is checked locally against friendship points, so no request is sent when
		// the player cannot pay.
		if(!PlayerInfo.GetInstance().IsEnoughFriendshipPoint(GlobalConfigManager.GetStoreRefreshDiamod(PlayerInfo.GetInstance().GetRefreshStoreCount())))
		{
			WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(MoneyType.FriendshipPoint));
			return ;
		}
		
		// Switching to Refresh stops UpdateTime from firing its own load while this request is
		// pending.
		UpdateState(State.Refresh);
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIENDSHIP_STORE_REFRESH, OnRefreshSuccess, OnRefreshFail);
		SocketManager.GetInstance().Send(command);
	}
	
	void OnRefreshSuccess( MiniJson.JsonValue jsonData)
	{
		RewardInfo status = NetUtility.ProcessCurrency(jsonData, true);
		
		// Stores the server's refresh count, so the next dialog and check use the price for that
		// count.
		PlayerInfo.GetInstance().SetRefreshStoreCount(jsonData.Get("refreshStoreCount").GetInt());
		
		LoadStoreDatas(jsonData);
		StoreManager.GetInstance().Load(jsonData);
		
		RefreshData();
		
		RefreshUI(null);
		
		// The target is absolute: refreshTime 3600 received at game time 1000 gives 4600, and the
		// label starts at 01:00:00.
		nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
		UpdateState(State.Timing);
	}
	
	void OnRefreshFail( MiniJson.JsonValue jsonData)
	{
		int errorCode = NetUtility.GetStatusCode(jsonData);
		if(errorCode == NetStatusCode.FRIENDSHIP_POINT_NOT_ENOUGH)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageErrorMessageKey.dialog_friendship_point_not_enough.ToString()));
		}
		
		// Rows are rebuilt from the unchanged itemsData_ and the countdown resumes toward the
		// previous target.
		RefreshData();
		
		RefreshUI(null);
		
		UpdateState(State.Timing);
	}

	public void Update()
	{
		UpdateTime();
	}
	
	/// <summary>
	/// refreshTime_ is the relative wait sent by the server; nextRefreshTime_ is that wait added to
	/// the game clock when a reply arrived.
	/// </summary>
	long refreshTime_;
	long nextRefreshTime_;
	void UpdateTime()
	{
		if(state_ != State.Timing)
		{
			return ;
		}
		
		// Once the time is up, RequestStore sets state_ to Refresh, so this branch requests only
		// once per expiry.
		long leftTime = nextRefreshTime_ - GameManager.GetInstance().GetCurrentTime();
		if(leftTime <= 0)
		{
			RequestStore();
			return ;
		}
		
		// The remaining value is read as seconds, so 75 is shown as 00:01:15.
		System.TimeSpan span = System.TimeSpan.FromSeconds((double)leftTime);
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_store_refresh_time_notify.ToString()), 
			span.ToString())
			, timeLabelTrans);
	}
	
	void UpdateState(State state)
	{
		state_ = state;
	}
	
	void RequestStore()
	{
		UpdateState(State.Refresh);
		SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIENDSHIP_STORE_LOAD, RequestStoreSuccess, RequestStoreFail);
        command.UseSign();
		SocketManager.GetInstance().Send(command);
		
	}
	
	void RequestStoreSuccess( MiniJson.JsonValue jsonData)
	{
		LoadStoreDatas(jsonData);
		StoreManager.GetInstance().Load(jsonData);
		
		RefreshData();
		
		RefreshMsgData();
		
		nextRefreshTime_ = refreshTime_ + GameManager.GetInstance().GetCurrentTime();
		UpdateState(State.Timing);
		// The countdown label is switched on only after a successful load.
		timeLabelTrans.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// nextRefreshTime_ is left unchanged here; if it has already passed, UpdateTime sends another
	/// load on the next frame.
	/// </summary>
	void RequestStoreFail( MiniJson.JsonValue jsonData)
	{
		RefreshData();
		
		RefreshMsgData();
		
		UpdateState(State.Timing);
	}
	
	/// <summary>
	/// Ends every existing row, then creates one per entry in itemsData_ under uiStoreTable with
	/// RefreshUI as its callback. When preObj is null no rows are created. Reposition lays out the
	/// table again.
	/// </summary>
	void RefreshData()
	{
		foreach(var item in items_)
		{
			item.End();
		}
		items_.Clear();
		
		List<StoreItem> items = itemsData_;
		foreach(var item in items)
		{
			if(preObj != null)
			{
				items_.Add(FriendShipStoreItem.Create(item, RefreshUI, preObj, uiStoreTable.gameObject));
			}
		}
		
		uiStoreTable.Reposition();
	}

	void RefreshMsgData()
	{
		foreach(var item in tradeItems_)
		{
			item.End();
		}
		tradeItems_.Clear();
		
		List<StoreTradeInfo> tradeMsgs = StoreManager.GetInstance().GetMsgs();

		// The template is active only while it is being cloned, so the copies start visible while
		// the template itself never shows as an entry.
		preStoreInfoItem.gameObject.SetActive(true);
		foreach(var item in tradeMsgs)
		{
			tradeItems_.Add(StoreTradeListItemController.Create(preStoreInfoItem, item, uiTradeTable.gameObject));
		}
		preStoreInfoItem.gameObject.SetActive(false);
		
		uiTradeTable.Reposition();
	}
	
	/// <summary>
	/// Called directly and as the row callback; the itemController argument is not used.
	/// </summary>
	public void RefreshUI(ListItemController itemController)
	{
		if(totalFriendshipPointLabelTrans != null)
		{
			NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetFriendshipPoint().ToString(), totalFriendshipPointLabelTrans);
		}
		
		RefreshMsgData();
	}
	
	public void OnClose()
	{
		// The caller is notified before End tears the window down.
		finishCallback_();
		
		End();
	}
}
