/*
 * Builds and manages one row of the friend list. Create instantiates the prefab under a parent,
 * and Init fills in the name, level, icon, pillage rank and four stat labels from a FriendInfo.
 * The row's two buttons forward to a popup callback with this row's transform and a flag that
 * tells help from communion. OnGetPp either claims points the friend gifted or sends points to the
 * friend, each through a socket request. When the server says the friend no longer exists, the row
 * is reported through the final callback. End detaches and destroys the row.
 */
using UnityEngine;
using MiniJson;

public class FriendListItemController : MonoBehaviour
{
	/// <summary>
	/// Joins a label prefix with its value, so a prefix "X: " and a value "12" become "X: 12".
	/// </summary>
	private const string LEVEL_FORMAT = "{0}{1}";
    private static string GUI_PATH = "GUI/Friend/FriendListItem";
    private static string LABEL_FORMAT = "{0}: ";
    public Transform nameTrans;
    public Transform levelTrans;
    public Transform iconTrans;
    public Transform robLabelTrans;
    public Transform hpLabelTrans;
    public Transform hpTrans;
    public Transform armorLabelTrans;
    public Transform armorTrans;
    public Transform motionLabelTrans;
    public Transform motionTrans;
    public Transform attackLabelTrans;
    public Transform attackTrans;
    public GameObject helpObj;
    public Transform helpTrans;
    public GameObject communionObj;
    public Transform communionTrans;
    public GameObject fbFriendObj;
    
    private FriendInfo data_;
    private bool isLockFight_;
    private FriendDelegate finalCallback_;
    private FriendPopupDelegate popupCallback_;

    public delegate void FriendDelegate(FriendListItemController item);
    public delegate void FriendPopupDelegate(Transform TouchTrans, bool isHelpBtn, FriendInfo data);

    /// <summary>
    /// Lays out the UITable on the given transform after its text has changed. A transform without
    /// a table is left alone.
    /// </summary>
    public void Reposition(Transform tableObj)
    {
        UITable table = tableObj.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
    }

    public static FriendListItemController Create(FriendInfo data, FriendDelegate callback, GameObject parent, FriendPopupDelegate popupCallback)
    {
        // Loads the prefab from Resources at GUI_PATH, parents it, and sets its local z to -1
        // before Init fills it.
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(go, parent);
        Vector3 localPos = go.transform.localPosition;
        localPos.z = -1f;
        go.transform.localPosition = localPos;
        FriendListItemController item = go.GetComponent<FriendListItemController>();
        item.Init(data, callback, popupCallback);
        return item;
    }

    public void Awake()
    {
        // Both click handlers are bound once here, so helpObj and communionObj must be assigned on
        // the prefab.
        UIEventListener.Get(helpObj.gameObject).onClick     = OnHelpClick;
        UIEventListener.Get(communionObj.gameObject).onClick = OnCommunionClick;
    }

    public void Init(FriendInfo data, FriendDelegate callback, FriendPopupDelegate popupCallback)
    {
        data_ = data;
        finalCallback_ = callback;
        popupCallback_ = popupCallback;
        NameIconHelper.GetInstance().SetName(data_.GetName(), data_.GetNobility(), nameTrans, false);
        NGUIUtility.SetLabelText(data_.GetLevel().ToString(), levelTrans);
        NGUIUtility.SetPlayerIcon(iconTrans, data_.GetIcon(), false);

		string tempStr = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_rank_name"));
		// A pillage rank of -1 shows the no-times text instead of a number. Any other value,
		// including 0, is shown as it is.
		if (data_.GetPillageRank() == -1)
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT, tempStr, LanguageManager.GetInstance().GetText("rank_rob_no_times")), robLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(LEVEL_FORMAT, tempStr, data_.GetPillageRank().ToString()), robLabelTrans);
		}

        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_hp")), hpLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_armor")), armorLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_motion")), motionLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("user_attr_attack")), attackLabelTrans);

        NGUIUtility.SetLabelText(data_.GetHp().ToString(), hpTrans);
        NGUIUtility.SetLabelText(data_.GetArmor().ToString(), armorTrans);
        NGUIUtility.SetLabelText(data_.GetMotion().ToString(), motionTrans);
        NGUIUtility.SetLabelText(data_.GetAttack().ToString(), attackTrans);
        // The table under each value's parent is laid out again once its new text is set.
        Reposition(hpTrans.parent);
        Reposition(armorTrans.parent);
        Reposition(motionTrans.parent);
        Reposition(attackTrans.parent);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_help"), helpTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_friend_communion"), communionTrans);
        if (data_.GetIsFBIn())
        {
            NGUITools.SetActive(fbFriendObj.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(fbFriendObj.gameObject, false);
        }
    }

    /// <summary>
    /// 接受或者赠送友情点
    /// </summary>
    public void OnGetPp()
    {
        // If the friend has a pending gift, the tap claims it; otherwise the tap sends points.
        // Both requests identify the friend by GetID, not by the GpID the popup uses.
        if(data_.HasGiftPp())
        {
            GetGiftPp();
        }
        else
        {
            SendPp();
        }
    }
    /// <summary>
    /// 接受赠送友情点
    /// </summary>
    private void GetGiftPp()
    {
        // Forwards straight to the request, with no step in between.
        GetGiftPpCallback();
    }
    /// <summary>
    /// 接受赠送友情点
    /// </summary>
    private void GetGiftPpCallback()
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_FRIEND_GET_PP, GetGiftPpSuccess, GetGiftPpFail);
        cmd.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// 接受赠送友情点成功
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void GetGiftPpSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        data_.ResetGiftPp();
    }
    /// <summary>
    /// 接受赠送友情点失败
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void GetGiftPpFail(JsonValue jsonData)
    {
        // The gift is cleared before the status is checked, just as it is on success.
        data_.ResetGiftPp();

        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == NetStatusCode.FRIEND_RECEIVE_PP_COUNT_LIMIT)
        {
            // The limit shown is the max friend count divided by FriendReceivePpMul, so a max of
            // 50 with a multiplier of 2 shows 25.
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_receive_pp_count_limit_notify"), 
                                                   PlayerInfo.GetInstance().GetMaxFriendCount() / GlobalConfigManager.FriendReceivePpMul));
        }
        else if (statusCode == NetStatusCode.NO_EXISTED_FRIEND)
        {
            // A friend missing on the server passes this row to finalCallback_, which is called
            // without a null check.
            finalCallback_(this);
        }
    }

    /// <summary>
    /// 赠送友情点
    /// </summary>
    private void SendPp()
    {
        SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SEND_PP, SendPpSuccess, SendPpFail);
        cmd.AddField("id", data_.GetID());
        SocketManager.GetInstance().Send(cmd);
    }
    /// <summary>
    /// 赠送友情点成功
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void SendPpSuccess(JsonValue jsonData)
    {
        WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_pp_notify"), data_.GetName()));
        // The local FriendInfo is marked as sent only after the server accepts the request.
        data_.SendPp();
    }
    /// <summary>
    /// 赠送友情点失败
    /// </summary>
    /// <param name="jsonData">Json data.</param>
    private void SendPpFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == NetStatusCode.FRIEND_SEND_PP_COUNT_LIMIT)
        {
            // The tip is filled with the friend's name and the configured SendFriendPpMaxCount.
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_pp_count_limit_notify"), 
                                                   data_.GetName(), GlobalConfigManager.SendFriendPpMaxCount));
        }
        else if (statusCode == NetStatusCode.NO_EXISTED_FRIEND)
        {
            finalCallback_(this);
        }
    }
    /// <summary>
    /// 好友信息
    /// </summary>
    /// <returns>The data.</returns>
    public FriendInfo GetData()
    {
        return data_;
    }

    /// <summary>
    /// 互助说明点击
    /// </summary>
    /// <param name="go"></param>
    public void OnHelpClick(GameObject go)
    {
        Debug.Log("OnHelpClick----------------");
        if (popupCallback_ != null)
        {
            // The flag is true for the help button, and OnCommunionClick passes false. Nothing
            // happens if no popup callback was given.
            popupCallback_(transform, true, data_);
        }
    }
    /// <summary>
    /// 感情点击
    /// </summary>
    /// <param name="go"></param>
    public void OnCommunionClick(GameObject go)
    {
        Debug.Log("OnCommunionClick----------------");
        if (popupCallback_ != null)
        {
            popupCallback_(transform, false, data_);
        }
    }

    public void End()
    {
        // Detaching first removes the row from its parent's children at once. Destroy only takes
        // effect at the end of the frame, so without this, a table repositioned in the same frame
        // would still count the row.
        transform.parent = null;
        GameObject.Destroy(this.gameObject);
    }
}
