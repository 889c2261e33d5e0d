/*
 * Shows the occupation log list for the chapter currently chosen in SocietyManager and replays a
 * selected battle. The first ActiveTab event from the sibling TabItemController sends one fetch.
 * Its reply is merged into OccupyConfigManager, and the list is then rebuilt from that store. Each
 * row's button maps by instance ID to its log entry. Clicking a row either fetches the battle
 * record from the server and saves it on the entry, or uses the saved copy, and then loads a
 * battle scene. selectLogInfo_ holds the entry being replayed and blocks further clicks while it
 * is set.
 */
using UnityEngine;

public class OccupyLogPanel : MonoBehaviour
{
    public GameObject preLogItem;
    public UIGrid container;

    public UILabel noDataLabel;
    public GameObject noDataObj;

    /// <summary>
    /// Keyed by the instance ID of each row's button object, so OnReplay can find the entry from
    /// the clicked GameObject.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, OccupyLogInfo> occupyLogMap_ = new System.Collections.Generic.Dictionary<int, OccupyLogInfo>();

    private TabItemController root_;
    public void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        // The listener is registered under this component's instance ID so that ActiveTab can
        // remove exactly this registration.
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
    }

    void ActiveTab(GameObject go)
    {
        RequestLogs();
        // Removing the listener after the first activation means the logs are requested only once
        // while this component exists.
        root_.RemoveEventListener("ActiveTab", GetInstanceID().ToString());
    }

    void RequestLogs()
    {
        int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
        SocketNetCommand netCmd = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_OCCUPY_LOG_FETCH, new CSharpCallbackFun(OnRequestSuccess));
        netCmd.AddField("chapterId", chapterId);
        netCmd.AddField("count", GlobalConfigManager.LimitOccupyTime);
        netCmd.AddField("lastTime", OccupyConfigManager.GetInstance().GetLastFetchLogTime(chapterId));
        SocketManager.GetInstance().Send(netCmd);
    }

    void OnRequestSuccess(MiniJson.JsonValue logJson)
    {
        int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
        // The new entries go into the store rather than straight to the list; RefreshLogs then
        // reads back whatever the store holds for the chapter.
        OccupyConfigManager.GetInstance().AddOccupyLogs(logJson.Get("occupyLogs"), chapterId);
        RefreshLogs();
    }

    void RefreshLogs()
    {
        occupyLogMap_.Clear();
        int chapterId = SocietyManager.GetInstance().GetOccupyChapterId();
        OccupyLogInfo[] logInfos = OccupyConfigManager.GetInstance().GetOccupyLogs(chapterId);
        // A null array is the empty case handled here: the no-data object is shown and no rows are
        // built.
        if (logInfos == null)
        {
            noDataObj.SetActive(true);
            noDataLabel.text = LanguageManager.GetInstance().GetText("dialog_no_data_info");
            return;
        }
        // Rows are created from the last array element to the first.
        for (int i = logInfos.Length - 1; i >= 0; i--)
        {
            OccupyLogItem item = OccupyLogItem.Create(preLogItem, container.gameObject, logInfos[i]);
            occupyLogMap_[item.btnObj.GetInstanceID()] = logInfos[i];
            UIEventListener.Get(item.btnObj).onClick = OnReplay;
        }
        container.Reposition();
    }
    /// <summary>
    /// Set while a replay is being prepared. OnReplay ignores clicks while it is non-null, and
    /// ReplayImpl clears it when the log cannot be loaded.
    /// </summary>
    OccupyLogInfo selectLogInfo_ = null;
    public void OnReplay(GameObject go)
    {
        OccupyLogInfo item = occupyLogMap_[go.GetInstanceID()];
        if (item == null)
        {
            return;
        }
        if (selectLogInfo_ != null)
        {
            return;
        }
        selectLogInfo_ = item;
        // Without a saved battle record, the server is asked for it; OnFetchLogSuccess stores the
        // record on this same entry and continues.
        if (!item.HasLog())
        {
            SocketNetCommand cmd = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_OCCUPY_BATTLE_LOG, new CSharpCallbackFun(OnFetchLogSuccess));
            cmd.AddField("id", item.GetId());
            SocketManager.GetInstance().Send(cmd);
        }
        else
        {
            ReplayImpl();
        }
    }

    void OnFetchLogSuccess(MiniJson.JsonValue json)
    {
        // The fetched record is wrapped and saved on the entry, and ReplayImpl reads it back
        // through GetBattleLog rather than from this reply.
        json = BattleArenaController.Wrap(json.Get("log"), 0);
        selectLogInfo_.SaveLogToLocal(json);
        ReplayImpl();
    }

    void ReplayImpl()
    {

        MiniJson.JsonValue battleLogJson = null;

        // Loading errors are logged and swallowed, which leaves battleLogJson null; the check
        // below turns that into a failure tip.
        try
        {
            battleLogJson = HTUtility.LoadBattleLog(selectLogInfo_.GetBattleLog());
            BJDebug.Log("[OccupyLogPanel  battleLogJson] : " + MiniJson.JsonUtility.ToString(battleLogJson));
        }
        catch ( System.Exception ex)
        {
            BJDebug.Log("Exception" + ex.ToString());
        }

        if (battleLogJson == null || battleLogJson.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            selectLogInfo_ = null;
            return;
        }


        // The session page is switched to Occupy only when no guide is running.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetPage(SessionManager.Page.Occupy);
        }
        MiniJson.JsonValue json = null;
        json = BattleArenaController.Wrap(battleLogJson.Get("log"), 0);
        // The wrapped data gets an isLocalVideo flag of 1. The scene name comes from the numeric
        // battleInfo.scene value via BattleSceneFactory.
        json.Add("isLocalVideo", 1);
        string sceneName = BattleSceneFactory.GetSceneName(json.Get("battleInfo").Get("scene").GetInt());
        BattleScene battleScene = new BattleScene(json, sceneName);
        HTSceneManager.GetInstance().LoadScene(battleScene);
    }
}
