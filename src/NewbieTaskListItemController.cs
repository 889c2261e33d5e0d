/*
 * Builds one day row for a task list, shows the task reward, and claims it from the server. Create
 * loads the row from a resource path and CreateWithPrefab clones a given object; both parent it
 * and call Init, which stores the day, task and callback, fills reward items and calls Refresh.
 * OnHunt runs guard checks before RequestReward. On success the player's task record and counters
 * are updated, task lists are reprocessed, the row is refreshed and the owning list's callback is
 * invoked.
 */
using UnityEngine;
using MiniJson;

public class NewbieTaskListItemController : MonoBehaviour
{
    static string GUI_PATH = "GUI/Task/NewbieTaskListItem";
    static int MAX_SIZE = 4;

    public static NewbieTaskListItemController Create(int day, TaskInfo task, SystemDelegate.VoidDelegate callback, GameObject parent)
    {
        GameObject prefabObj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(prefabObj, parent);
        prefabObj.transform.localPosition = NGUIUtility.GetRefineVec(prefabObj.transform.localPosition, Vector3Flag.z, -1);
        NewbieTaskListItemController item = prefabObj.GetComponent<NewbieTaskListItemController>();
        item.Init(day, task, callback);
        return item;
    }

    public static NewbieTaskListItemController CreateWithPrefab(GameObject preObj, int day, TaskInfo task, SystemDelegate.VoidDelegate callback, GameObject parent)
    {
        GameObject prefabObj = GameObject.Instantiate(preObj) as GameObject;
        NGUIUtility.SetParent(prefabObj, parent);
        prefabObj.transform.localPosition = NGUIUtility.GetRefineVec(prefabObj.transform.localPosition, Vector3Flag.z, -1);
        NewbieTaskListItemController item = prefabObj.GetComponent<NewbieTaskListItemController>();
        item.Init(day, task, callback);
        return item;
    }

    public bool isSignInTaskItem;
    public GameObject preTaskRewardItem;
    public Transform dayLabelTrans;
    public GameObject[] rewardObj = new GameObject[MAX_SIZE];
    public GameObject buttonObj;
    public GameObject buttonObj2;
    public Transform buttonLabelTrans;
    public Transform button02LabelTrans;
    public Transform labelTrans;

    private TaskInfo task_;
    private int day_;
    private int currentIndex_;
    private SystemDelegate.VoidDelegate listCallback_;

    private void Init(int day, TaskInfo task, SystemDelegate.VoidDelegate callback)
    {
        day_ = day;
        task_ = task;
        listCallback_ = callback;
        NGUIUtility.SetLabelText(string.Format( LanguageManager.GetInstance().GetText("dialog_label_the_n_day"),day_), dayLabelTrans);
        preTaskRewardItem.SetActive(true);
        // isSignInTaskItem is a per-prefab flag that picks which helper builds the reward items.
        // The template is active only while they are built.
        if (isSignInTaskItem)
        {
            GUIHelpManager.GetInstance().CreateTaskRewards(task.GetReward(),
                                                           rewardObj, preTaskRewardItem, false);
        }
        else
        {
            GUIHelpManager.GetInstance().CreateRewardsWithMoney(preTaskRewardItem,
                                                               task.GetReward(),
                                                               rewardObj, false);
        }
        preTaskRewardItem.SetActive(false);
        Refresh();
    }

    private void Refresh()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), buttonLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), button02LabelTrans);
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_label_got_reward"),labelTrans);
        // A Finish task can be claimed, so only buttonObj shows. End shows the got label alone,
        // and other states show buttonObj2.
        if (task_.IsFinish())
        {
            NGUITools.SetActive(buttonObj, true);
            NGUITools.SetActive(buttonObj2, false);
            labelTrans.gameObject.SetActive(false);
        }
        else if (task_.IsEnd())
        {
            NGUITools.SetActive(buttonObj, false);
            NGUITools.SetActive(buttonObj2, false);
            labelTrans.gameObject.SetActive(true);
        }
        else
        {
            NGUITools.SetActive(buttonObj, false);
            NGUITools.SetActive(buttonObj2, true);
            labelTrans.gameObject.SetActive(false);
        }
    }

    public void OnHunt()
    {
        // Nothing happens unless the task is Finish. Checks run in order: a full coin store stops
        // with a tip, power reward tasks ask for confirmation, and a coin reward that would fill
        // the store also asks. Only when none of these apply is the request sent at once.
        if (task_.IsFinish())
        {
            if (task_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }

            if (task_.IsDailyNobilityPpTask() || task_.IsDailyPhysicalPowerTask())
            {
                // RequestReward is passed as the accept action and runs only if the player
                // confirms.
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
                return;
            }

            if (task_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(task_.GetReward().GetCoin()))
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                return;
            }

            RequestReward(gameObject);
        }
    }

    private void RequestReward(GameObject go)
    {
        SocketNetCommand request = new SocketNetCommand(this, NetProtocol.ON_RECEIVE_REWARD, OnReceiveRewardSuccess,OnReceiveRewardFail);
        request.AddField("taskId", task_.GetID());
        SocketManager.GetInstance().Send(request);
    }

    private void OnReceiveRewardSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        
        // A daily sign-in claim adds its task type to the finished daily types and raises both the
        // continuous and total sign-in counts. Any other task is recorded by ID.
        if (task_.IsDailySignInTask())
        {
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)task_.GetTaskType());
            PlayerInfo.GetInstance().IncContinuitySignInCount();
            PlayerInfo.GetInstance().IncTotalSignInCount();
        }
        else
        {
            PlayerInfo.GetInstance().AddFinishedTask(task_.GetID());
        }

        // Reprocessing comes after the player record is updated and before Refresh and the list
        // callback run.
        TaskManager.GetInstance().ProcessNewbieRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();
        TaskManager.GetInstance().ProcessDailySignInTasks();
        Refresh();
        // The callback is optional. NewbieTaskController passes OnRewardCallback and
        // SignInTaskController passes HandleTotalSignIn.
        if (listCallback_ != null)
        {
            listCallback_();
        }
        RedTipManager.GetInstance().ResetSignInRed();
    }

    private void OnReceiveRewardFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);

        // An already-received reply is handled as a success so local records catch up; other
        // failures are ignored.
        if (statusCode == NetStatusCode.REWARD_TASK_HAD_RECEIVED)
        {
            OnReceiveRewardSuccess(jsonData);
        }
    }

    public TaskInfo GetItem()
    {
        return task_;
    }

    /// <summary>
    /// Unparenting first keeps the grid from seeing this row before the deferred Destroy completes.
    /// </summary>
    public void End()
    {
        this.transform.parent = null;
        Destroy(this.gameObject);
    }
}
