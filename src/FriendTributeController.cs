/*
 * Fills a tab with tribute entries and the number of helps the player has left. Awake registers
 * NextFrame with the sibling TabItemController. On that event the title is set, Init(true) runs
 * and the tribute list is requested. The reply sets helpTaCount_, parses the entries and rebuilds
 * the FriendTributeItem rows, each of which reads IsFriend and IsHelpTaAvailable when it is
 * created. After a successful help, a row calls HelpTaFinish, which lowers the count and redraws
 * the label.
 */
using System.Collections.Generic;
using MiniJson;

public class FriendTributeController : UnityEngine.MonoBehaviour
{
    public UITable uiTable;
    public LanguageFriendSocialTextPair countLabel;
    public UnityEngine.GameObject countObj;
    public UnityEngine.Transform titleTrans;

    /// <summary>
    /// Decides whether fGpId is sent, whether countObj is shown and whether the helped total is
    /// reported to FriendManager.
    /// </summary>
    private bool isFriend_;
    /// <summary>
    /// Set from "availHelpTaTotalCount" on each reply and lowered by one for each local help.
    /// </summary>
    private int helpTaCount_;

    private List<TributeInfo> itemsData_ = new List<TributeInfo>();
    private List<FriendTributeItem> items_ = new List<FriendTributeItem>();

    private TabItemController root_;

    private void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // The listener is keyed by this instance's id.
        root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    }

    private void Init(bool isFriend)
    {
        isFriend_ = isFriend;
        countObj.SetActive(false);
    }

    public void NextFrame(UnityEngine.GameObject gameObj)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.raftingbox_message.ToString()), titleTrans);

        Init(true);
        RequestTribute();
    }

    public void RequestTribute()
    {
        // The friend's id comes from FriendManager's current friend player info.
        FriendPlayerInfo friendPlayerInfo = FriendManager.GetInstance().GetFriendPlayerInfo();

        SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_FRIEND_SOCIAL_TRIBUTE , RequestTributeSuccess);

        if (isFriend_)
        {
            command.AddField("fGpId", friendPlayerInfo.GetUserId());
        }

        SocketManager.GetInstance().Send(command);
    }

    public void RequestTributeSuccess(JsonValue json)
    {
        helpTaCount_ = json.Get("availHelpTaTotalCount").GetInt();
        LoadTributeDatas(json);
        RefreshData();
        RefreshCountLabel();
    }

    /// <summary>
    /// Counts the entries already helped and reports the count only when isFriend_ is false; four
    /// entries with two helped give SetTributeCount(2), and empty data keeps the old list and
    /// reports 0.
    /// </summary>
    private void LoadTributeDatas(JsonValue jsonData)
    {
        JsonValue shareData = jsonData.Get("data");

        int tributeHelpedCount = 0;
        if (!shareData.IsNull() && shareData.GetLength() > 0)
        {
            itemsData_.Clear();
            for (int i = 0; i < shareData.GetLength(); i++)
            {
                TributeInfo item = new TributeInfo();
                item.Init(shareData.Get(i));

                itemsData_.Add(item);

                if (item.IsHelped())
                {
                    tributeHelpedCount++;
                }
            }
        }

        if (!isFriend_)
        {
            FriendManager.GetInstance().SetTributeCount(tributeHelpedCount);
        }

        // The facebookId is stored in FriendManager, where FriendTributeItem reads it after a
        // successful help.
        string fbId = string.Empty;
        fbId = jsonData.Get("facebookId").GetString();

        FriendManager.GetInstance().SetFBId(fbId);
    }

    /// <summary>
    /// Rows are made after helpTaCount_ is set, so each row captures the current availability.
    /// </summary>
    private void RefreshData()
    {
        foreach (FriendTributeItem item in items_)
        {
            item.End();
        }

        items_.Clear();

        foreach (TributeInfo itemData in itemsData_)
        {
            items_.Add(FriendTributeItem.Create(itemData, null, this));
        }

        uiTable.Reposition();
    }

    private void RefreshCountLabel()
    {
        if (isFriend_)
        {
            countObj.SetActive(true);
        }
        else
        {
            countObj.SetActive(false);
        }

        countLabel.Refresh(helpTaCount_.ToString());
    }

    public bool IsHelpTaAvailable()
    {
        return helpTaCount_ > 0;
    }

    /// <summary>
    /// HelpTaFinish is called by a row after a successful help.
    /// </summary>
    public void HelpTaFinish()
    {
        DecHelpTaCount();
        RefreshCountLabel();
    }

    public void DecHelpTaCount()
    {
        helpTaCount_--;
    }

    public UnityEngine.GameObject GetTributesTableObj()
    {
        return uiTable.gameObject;
    }

    public bool IsFriend()
    {
        return isFriend_;
    }

}
