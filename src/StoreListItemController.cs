/*
 * Handles one row in the store list. Create and CreateWithPrefab clone the row under the store
 * table. Init fills in the name, price, buttons, icon and discount ribbon. OnBuy checks money and
 * the friend-store level, then sends ON_STORE_BUY. A success updates currency, reloads
 * StoreManager's trade messages and marks the item bought. Success and failure both call the list
 * callback, which is StoreController.RefreshUI, so the totals and trade list follow.
 */
using UnityEngine;
using System;

public class StoreListItemController : ListItemController
{
    const string GUI_PATH = "GUI/Store/StoreListItem";
    /// <summary>
    /// Item name, then the count inside an NGUI colour tag, e.g. "Sword x3".
    /// </summary>
    const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

    public Transform nameTrans;
    public Transform moneyTrans;
    public Transform priceTrans;
    public Transform friendshipPointTrans;
    public Transform buyLabelTrans;
    public GameObject buyButtonObj;
    public Transform boughtLabelTrans;
    public GameObject boughtButtonObj;

    public StoryRewardController iconController;

    public GameObject discountObj;
    public UILabel discountLabel;
    private StoreItem item_;
    /// <summary>
    /// Null marks the player's own store; isfriendstore_ is derived from it in Init.
    /// </summary>
    private string fGpid_ = string.Empty;
    private SocketNetCommand loadCommand_;
    private ListItemController.ListDelegate listCallback_;
    private bool isfriendstore_;
    public static StoreListItemController Create(StoreItem item, ListItemController.ListDelegate callback,string fGpid,GameObject parent)
    {
		GameObject obj = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj,parent.gameObject);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);

		StoreListItemController controller = obj.GetComponent<StoreListItemController>();
        controller.Init(item,fGpid,callback);
	    return controller;
	}

    public static StoreListItemController CreateWithPrefab(StoreItem item, ListItemController.ListDelegate callback, GameObject Obj, string fGpid, GameObject parent)
    {
        GameObject obj = (GameObject)Instantiate(Obj);
        NGUIUtility.SetParent(obj, parent.gameObject);
        obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1.0f);

        StoreListItemController controller = obj.GetComponent<StoreListItemController>();
        controller.Init(item, fGpid, callback);
        return controller;
    }

    /// <summary>
    /// For fragments the name comes from fragment-name text, for other items from
    /// KnapsackItemHelper. Coin prices are shortened by CutDownNum and other currencies are shown
    /// in full. Both prices include the friend-store markdown.
    /// </summary>
    public void Init(StoreItem item,string fGpid, ListItemController.ListDelegate callback)
    {
        item_ = item;
        fGpid_ = fGpid;
        isfriendstore_ = fGpid_ == null ? false : true;
        listCallback_ = callback;
        
		if (FragmentManager.GetInstance().IsFragment(item_.GetItem()))
			NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, LanguageManager.GetInstance().GetText(GlobalConfig.GetFragmentName((int)item_.GetItem().GetItemType(), item_.GetItem().GetData())), item_.GetNum()), nameTrans);
        else
            NGUIUtility.SetLabelText(string.Format(NAME_FORMATE, KnapsackItemHelper.Create(item_.GetItem()).GetName(), item_.GetNum()), nameTrans);
        NGUIUtility.SetSprite(item_.GetCurrencyIcon(), moneyTrans,true);
        if (item_.IsCoinType())
        {
            NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(item_.GetCurrency(isfriendstore_)), priceTrans);
        }
        else
            NGUIUtility.SetLabelText(item_.GetCurrency(isfriendstore_).ToString(), priceTrans);
        RefreshButton();

        iconController.Init(item_.GetItem());
        RefreshDisCountObj();
    }

    /// <summary>
    /// Both labels get the same text for each state, and only one of the two buttons is active,
    /// chosen by IsBuy.
    /// </summary>
    void RefreshButton()
    {
        NGUITools.SetActive(buyButtonObj, !item_.IsBuy());
        NGUITools.SetActive(boughtButtonObj, item_.IsBuy());

        StoreItemBuyState state = item_.GetBuyState();
        if (state == StoreItemBuyState.bought)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought"), boughtLabelTrans);
        }
        else if (state == StoreItemBuyState.boughtByOthers)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought_by_other"), boughtLabelTrans);
        }
        else if (state == StoreItemBuyState.unBought)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_buy"), boughtLabelTrans);
        }

        if (state == StoreItemBuyState.bought)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought"), buyLabelTrans);
        }
        else if (state == StoreItemBuyState.boughtByOthers)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_has_bought_by_other"), buyLabelTrans);
        }
        else if (state == StoreItemBuyState.unBought)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_buy"), buyLabelTrans);
        }
    }

    /// <summary>
    /// Checks run in order, money first and then the minimum level for friend stores. Either
    /// failure shows a tip and sends nothing.
    /// </summary>
    public void OnBuy()
    {
        if (!MoneyTypeHelper.CheckEnough(item_.GetCurrencyType(), item_.GetCurrency(isfriendstore_)))
        {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
            return;
        }

        if (isfriendstore_ && PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfFriendStore)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_permit_buy.ToString()), GlobalConfigManager.BaseLevelOfFriendStore));
            return;
        }
        loadCommand_ = new SocketNetCommand(this, NetProtocol.ON_STORE_BUY, BuySuccess, BuyFail);
 
        if (isfriendstore_)
        {
            // The server needs the friend's id only when buying from a friend's store.
            loadCommand_.AddField("fGpId", fGpid_);
        }
        loadCommand_.AddField("id", item_.GetID());
        // "type" carries the item's id and "data" its extra value, alongside the slot id.
        loadCommand_.AddField("type", item_.GetItem().GetID());
        loadCommand_.AddField("data", item_.GetItem().GetData());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    /// <summary>
    /// The local state changes only after the server confirms. The callback then lets
    /// StoreController redraw the totals and trade messages.
    /// </summary>
    void BuySuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData);
        StoreManager.GetInstance().Load(jsonData);
        item_.Buy(isfriendstore_);
        RefreshButton();
        if (listCallback_ != null)
        {
            listCallback_(this);
        }
        RefreshDisCountObj();
        RecipeTaskManager.GetInstance().UpdateTaskAdd((int)RecipeTaskType.BuyStoreItem);
    }

    /// <summary>
    /// The item's state is left unchanged. Only the two status codes below get a tip, but the
    /// callback still runs so the totals are redrawn.
    /// </summary>
    void BuyFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == NetStatusCode.STORE_REFRESH_BUY_FAIL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_store_refresh_buy_fail_notify"));
        }
        if (statusCode == NetStatusCode.ALREADY_BUY)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_store_already_buy_notify"));
        }
        if (listCallback_ != null)
        {
            listCallback_(this);
        }
        RefreshDisCountObj();
    }

    /// <summary>
    /// Percent value: at 80 the ribbon shows, with 8 (tenths) in Chinese and 20 (percent off)
    /// otherwise. A value of 100 or more, or a bought item, hides it.
    /// </summary>
    void RefreshDisCountObj()
    {
        if (item_.IsBuy())
        {
            discountObj.SetActive(false);
            return;
        }
        int value = SessionManager.GetInstance().GetDiscount(1);
        string intro = LanguageManager.GetInstance().GetText("dialog_discount_ribbon_intro");
        if (value < 100)
        {
            discountObj.SetActive(true);
            string discountShow;
            if (LanguageManager.GetInstance().IsChinese())
            {
                discountShow = String.Format(intro, ((value + 0.0f) / 10).ToString());
            }
            else
            {
                discountShow = String.Format(intro,(100-value).ToString());
            }
            discountLabel.text = discountShow;
        }
        else
        {
            discountObj.SetActive(false);
        }
    }

    public StoreItem GetItem()
    {
        return item_;
    }

	/// <summary>
	/// Marks any pending buy command as destroyed before the base teardown runs.
	/// </summary>
	public override void End()
	{
        if (loadCommand_ != null)
        {
            loadCommand_.SetDestroy(true);
        }
	    base.End();
	}

}
