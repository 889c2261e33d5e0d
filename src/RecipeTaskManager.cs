/*
 * Keeps recipe task progress by task ID and feeds it to MetallManager. OnRequest sends a
 * non-blocking ON_METALL_GET request, and a reply rewrites the stored entries and passes the whole
 * dictionary to MetallManager.InitRecipes. Local updates change one entry and broadcast it as
 * RecipeTaskEvent_UPDATE, which MetallManager handles.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecipeTaskManager : MonoBehaviour {

    private bool isSignInRequest;

    private static RecipeTaskManager instance_ = null;
    public static RecipeTaskManager GetInstance() {
        return instance_;
    }

    void Awake() {
        instance_ = this;
    }

    public void OnRequest() {
        SocketNetCommand c = new SocketNetCommand(this, NetProtocol.ON_METALL_GET,
                new CSharpCallbackFun(OnRequestSucceess),
                new CSharpCallbackFun(OnRequestFail));
        c.SetIsBlock(false);
        SocketManager.GetInstance().Send(c);
    }

    void OnRequestSucceess(MiniJson.JsonValue json) {
        NetUtility.ProcessCurrency(json, isSignInRequest); // 防止其他界面在签到数据从服务器回来之前覆盖这些数据
        // Only the first reply is processed with false; every later reply passes true.
        isSignInRequest = true;

        var taskJson = json.Get("taskScheduleInfo");
        for (int i = 0; i < taskJson.GetLength(); ++i) {
            MetallRecipeSource source = new MetallRecipeSource();
            source.Load(taskJson.Get(i));
            // Entries are overwritten by ID and never removed here, so tasks missing from a reply
            // keep their older values.
            taskInfoDict_[source.ID] = source;
        }

        MetallManager.GetInstance().InitRecipes(taskInfoDict_);
    }

    void OnRequestFail(MiniJson.JsonValue json) {
    }

    private Dictionary<int, MetallRecipeSource> taskInfoDict_ = new Dictionary<int, MetallRecipeSource>();

    /// <summary>
    /// 更新接口
    /// </summary>
    /// <param name="id"></param>
    /// <param name="addValue"></param>
    public void UpdateTaskAdd(int id, int addValue = 1) {
        MetallRecipeSource source = null;
        // An unknown ID gets a new entry with zero progress and a zero target.
        if (!taskInfoDict_.TryGetValue(id, out source)) {
            source = new MetallRecipeSource();
            source.ID = id;
            taskInfoDict_[id] = source;
        }

        source.CurValue += addValue;
        // Progress never drops below zero; for example current 1 with addValue -3 gives 0.
        source.CurValue = Mathf.Max(source.CurValue, 0);
        EventNotificationCenter.GetInstance().Broadcast(RecipeTaskEvent.RecipeTaskEvent_UPDATE, source);
    }

    /// <summary>
    /// 更新之下的所有information的值
    /// </summary>
    /// <param name="id"></param>
    /// <param name="value"></param>
    public void UpdateTask(RecipeTaskType id, int value) {
        UpdateTask((int)id, value);
    }

    public void UpdateTask(int id, int value) {
        MetallRecipeSource source = null;
        if (!taskInfoDict_.TryGetValue(id, out source)) {
            source = new MetallRecipeSource();
            source.ID = id;
            taskInfoDict_[id] = source;
        }

        // Unlike UpdateTaskAdd, this sets an absolute value and only ever raises it: current 4
        // with value 2 stays 4.
        source.CurValue = Mathf.Max(source.CurValue, value);
        EventNotificationCenter.GetInstance().Broadcast(RecipeTaskEvent.RecipeTaskEvent_UPDATE, source);
        
    }

    public void Clear() {
        // Clears stored progress but leaves the sign-in flag set.
        taskInfoDict_.Clear();
    }
}

public class RecipeTaskEvent {
    public static string RecipeTaskEvent_INIT = "RecipeTaskEvent_INIT";
    public static string RecipeTaskEvent_UPDATE = "RecipeTaskEvent_UPDATE";
}
