/*
 * Shows one tribute entry as a list row, with a button whose label and pressed look follow the
 * entry's state and whether the viewer is the friend. The two Create overloads parent the row
 * under either a FriendTributeController table or a FriendDriftBox table. isNormal_ records which
 * of the two owns the row, so the friend id and the help result go back to that owner. Helping
 * passes a help-count check, a VIP check, an optional diamond confirmation and a currency check
 * before it reaches the server. Fetching first checks the physical power cap.
 */
using System;
using MiniJson;

public class FriendTributeItem : ListItemController
{
    private const string GUI_PATH = "GUI/Friend/FriendTributeItem";

    /// <summary>
    /// The item name is followed by the count inside an NGUI color tag.
    /// </summary>
    private const string NAME_FORMATE = "{0} [34e23c]x{1}[-]";

    public UILabel nameLabel;
    public LanguageFriendSocialTextPair needHelpBtnLabel;
    public LanguageFriendSocialTextPair helpTaBtnLabel;
    public LanguageFriendSocialTextPair helpedBtnLabel;
    public LanguageFriendSocialTextPair fetchedBtnLabel;
    public LanguageFriendSocialTextPair couldFetcheBtnLabel;
    public UnityEngine.GameObject fetchBtnPressedObj;
    public UnityEngine.GameObject fetchBtnObj;
    public StoryRewardController iconController;
    public LanguageFriendSocialTextPair priceLabel;
    public UnityEngine.GameObject priceObj;
    public UnityEngine.GameObject moneyMark;

    private TributeInfo item_;

    private FriendTributeController tributeController_;
    /// <summary>
    /// Copied from the owner at creation; true when viewing a friend's tributes.
    /// </summary>
    private bool IsFriend_;
    /// <summary>
    /// Read once from the owner's IsHelpTaAvailable when the row is created.
    /// </summary>
    private bool isHaveHelpCount_;

    private FriendDriftBox friendDriftBox_;
    /// <summary>
    /// True for rows owned by a FriendTributeController, false for rows owned by a FriendDriftBox.
    /// </summary>
    private bool isNormal_ = true;

    /// <summary>
    /// Instantiates the prefab, parents it under the controller's table and adjusts the z component
    /// of its local position through GetRefineVec.
    /// </summary>
    public static FriendTributeItem Create(TributeInfo item, ListDelegate callback, FriendTributeController tributeController)
    {
        UnityEngine.GameObject res = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(res, tributeController.GetTributesTableObj());

        res.transform.localPosition = NGUIUtility.GetRefineVec(res.transform.localPosition, Vector3Flag.z, -1);

        FriendTributeItem controller = res.GetComponent<FriendTributeItem>();

        controller.InitNormal(item, tributeController, callback);

        return controller;
    }

    /// <summary>
    /// Same steps as the other overload, but parented under the drift box's table, with isNormal_
    /// cleared.
    /// </summary>
    public static FriendTributeItem Create(TributeInfo item,FriendDriftBox friendDriftBox, ListDelegate callback)
    {
        UnityEngine.GameObject res = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(res, friendDriftBox.GetTributesTableObj());

        res.transform.localPosition = NGUIUtility.GetRefineVec(res.transform.localPosition, Vector3Flag.z, -1);

        FriendTributeItem controller = res.GetComponent<FriendTributeItem>();

        controller.InitDrift(item, callback, friendDriftBox);

        return controller;
    }

    private void InitNormal(TributeInfo item, FriendTributeController tributeController, ListDelegate callback)
    {
        tributeController_ = tributeController;
        IsFriend_ = tributeController.IsFriend();
        isHaveHelpCount_ = tributeController.IsHelpTaAvailable();

        isNormal_ = true;
        Init(item, callback);
    }

    private void InitDrift(TributeInfo item,ListDelegate callback, FriendDriftBox friendDriftBox)
    {
        friendDriftBox_ = friendDriftBox;
        IsFriend_ = friendDriftBox.IsFriend();
        isHaveHelpCount_ = friendDriftBox.IsHelpTaAvailable();

        isNormal_ = false;
        Init(item,callback);
    }

    /// <summary>
    /// The count is appended only when it is above zero; the VIP price shows only to a friend and
    /// only when the requirement is above zero, so a requirement of 3 displays "3".
    /// </summary>
    public void Init(TributeInfo item, ListDelegate callback)
    {
        item_ = item;
        callback_ = callback;
        KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(item.GetItem());

        if (item_.GetNum() > 0)
        {
            nameLabel.text = string.Format(NAME_FORMATE, itemHelper.GetName(),item_.GetNum());
        }
        else
        {
            nameLabel.text = itemHelper.GetName();
        }

        priceObj.SetActive(false);

        if (item_.GetVip() > 0 && IsFriend_)
        {
            priceObj.SetActive(true);
            priceLabel.Refresh(item_.GetVip().ToString());
        }

        iconController.Init(item_.GetItem());
        Refresh();
    }

    /// <summary>
    /// For an unhelped entry, the friend gets an active help button and the owner a pressed "need
    /// help"; for a helped entry, the friend sees a pressed "helped" and the owner an active fetch
    /// button; a fetched entry is pressed for both.
    /// </summary>
    private void Refresh()
    {
        // The money mark shows only for an unhelped diamond entry viewed by the friend.
        moneyMark.SetActive(false);
        if (item_.IsNoHelp() && item_.IsDiamondType() && IsFriend_)
        {
            moneyMark.SetActive(true);
        }

        if (item_.IsNoHelp())
        {
            if (IsFriend_)
            {
                fetchBtnPressedObj.SetActive(false);
                fetchBtnObj.SetActive(true);
                helpTaBtnLabel.Refresh();
            }
            else
            {
                needHelpBtnLabel.Refresh();
                fetchBtnObj.SetActive(false);
                fetchBtnPressedObj.SetActive(true);
            }
        }
        else if (item_.IsHelped())
        {
            if (IsFriend_)
            {
                helpedBtnLabel.Refresh();
                fetchBtnPressedObj.SetActive(true);
                fetchBtnObj.SetActive(false);
            }
            else
            {
                couldFetcheBtnLabel.Refresh();
                fetchBtnPressedObj.SetActive(false);
                fetchBtnObj.SetActive(true);
            }
        }
        else if (item_.IsFetch())
        {
            fetchedBtnLabel.Refresh();
            fetchBtnPressedObj.SetActive(true);
            fetchBtnObj.SetActive(false);
        }
    }

    /// <summary>
    /// Only two cases act: the owner fetching a helped entry and the friend helping an unhelped
    /// one.
    /// </summary>
    public void OnClick()
    {
        if (item_.IsHelped() && !IsFriend_)
        {
            OnClickFetch();
        }
        else if (item_.IsNoHelp() && IsFriend_)
        {
            OnClickHelping();
        }
    }

    /// <summary>
    /// The checks run in order: help count, then VIP level, then currency type.
    /// </summary>
    public void OnClickHelping()
    {
        if (! isHaveHelpCount_)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
            return;
        }

        // A player at VIP 2 facing a requirement of 3 gets the tip and no request is sent.
        if (PlayerInfo.GetInstance().GetVipLevel() < item_.GetVip())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_vip_level"));
            return;
        }

        // Diamond entries need a confirmation dialog that shows the price; other types go straight
        // to the request.
        if (item_.IsDiamondType())
        {
            UIConfirmController.CreateWithText(OnSendHelpRequest, null,
                String.Format(
                    LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_help_ta_fee_dialog.ToString()), item_.GetCurrency().ToString(),
                    LanguageManager.GetInstance().GetText("basic_money")));
        }
        else
        {
            OnSendHelpRequest(null);
        }
    }

    /// <summary>
    /// Checks the currency balance locally; fGpId comes from FriendManager for normal rows and from
    /// the drift box otherwise.
    /// </summary>
    public void OnSendHelpRequest(UnityEngine.GameObject go)
    {
        if (!MoneyTypeHelper.CheckEnough(item_.GetCurrencyType(),item_.GetCurrency()))
        {
            WeakTipController.Create(MoneyTypeHelper.GetMoneyTypeNoEnough(item_.GetCurrencyType()));
            return;
        }

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_HELP_TA, OnHelpSuccess, OnHelpFail);

        string fgId = FriendManager.GetInstance().GetFriendSocialId();
        if (!isNormal_)
        {
            fgId = friendDriftBox_.GetFGpId();
        }
        command.AddField("fGpId", fgId);
        command.AddField("productId", item_.GetID());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// After the currency is applied, a second tip warns when no friendship point was added,
    /// meaning the cap was reached.
    /// </summary>
    public void OnHelpSuccess(JsonValue json)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(json, true);
        int addFriendshipPoint = 0;

        addFriendshipPoint = json.Get("addFriendshipPoint").GetInt();

        KnapsackItemHelper itemHelper = KnapsackItemHelper.Create(item_.GetItem());
        WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_help_ta_tip.ToString()), itemHelper.GetName()));
        if (addFriendshipPoint <= 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_tip_get_friendshippoint_max"));
        }
        
        // The entry is marked helped and redrawn, and the owner lowers its count.
        item_.Help();
        Refresh();

        if (isNormal_)
        {
            tributeController_.HelpTaFinish();
        }
        else
        {
            friendDriftBox_.HelpTaFinish();
        }

        string fbId = FriendManager.GetInstance().GetFBId();
        // A Facebook message goes out only when social is open, the platform check passes and a
        // non-empty Facebook id was stored.
        if (SessionManager.GetInstance().IsOpenSocial() && GamePlatform.GetInstance().IsR2GamePlatform() && fbId != null && fbId != string.Empty)
        {
            string title = LanguageManager.GetInstance().GetText("dialog_send_fb_friend_title");
            string message = LanguageManager.GetInstance().GetText("dialog_send_fb_friend_message");

            SocialManager.GetInstance().SendMsgToFriend(fbId, title, message, 1);
        }
    }

    /// <summary>
    /// Two status codes get specific tips, and Refresh redraws the row from its unchanged state.
    /// </summary>
    public void OnHelpFail(JsonValue json)
    {
        int status = NetUtility.GetStatusCode(json);

        if (status == NetStatusCode.FRIEND_TRIBUTE_NO_ENOUGH_TIME_FAIL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_no_help_ta_count.ToString()));
        }
        if (status == NetStatusCode.FRIEND_TRIBUTE_HELP_STATE_FAIL)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_tribute_help_state_fail.ToString()));
        }

        Refresh();
    }

    /// <summary>
    /// If fetching would exceed the physical power cap, a confirmation is shown instead, and
    /// RequestReward sends the same request on confirm; for example, num 30 with power 100 and max
    /// 120 gives 130 &gt; 120, so the dialog appears.
    /// </summary>
    public void OnClickFetch()
    {
        if (item_.GetItem().GetItemType() == KnapsackType.PhysicalPower)
        {
            if (item_.GetNum() + PlayerInfo.GetInstance().GetPhysicalPower() > GlobalConfigManager.MaxPhysicalPower)
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
                return;
            }
        }

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_FETCH_TRIBUTE, OnFetchSuccess);
        command.AddField("productId", item_.GetID());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// The entry is marked fetched and redrawn, and FriendManager's tribute count is lowered.
    /// </summary>
    public void OnFetchSuccess(JsonValue json)
    {
        RewardInfo reward = NetUtility.ProcessCurrency(json, true);

        item_.Fetch();
        Refresh();

        FriendManager.GetInstance().DecTributeCount();
    }

    public void RequestReward(UnityEngine.GameObject go)
    {
        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_FETCH_TRIBUTE, OnFetchSuccess);
        command.AddField("productId", item_.GetID());
        SocketManager.GetInstance().Send(command);
    }
}
