/*
 * Runs the sign-in panel: a horizontal list of daily sign-in rows plus one total sign-in reward
 * with its own claim button. Awake sets the labels, reads the total sign-in tasks, processes daily
 * and total tasks, builds the rows, picks the current total reward and scrolls. Daily rows report
 * claims through HandleTotalSignIn, which reprocesses total tasks and redraws the count and the
 * total reward. Claiming the total reward goes through GetTask, RequestReward and
 * OnReceiveRewardSuccess, which all share currentTask_.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class SignInTaskController : MonoBehaviour
{
    static int DAY_INTERNAL = 5;
    static int MAX_SIZE = 4;

    public Transform titleTrans;
    public UIGrid uiGrid;
    public Transform totalLabelTrans;
    public UIScrollView movePanel;

    public GameObject preObj;
    public GameObject button01Obj;
    public GameObject button02Obj;
    public GameObject button03Obj;
    public Transform button01LabelTrans;
    public Transform button02LabelTrans;
    public Transform button03LabelTrans;
    public Transform button04LabelTrans;
    public GameObject preRewardItem;
    public GameObject[] rewardObj = new GameObject[MAX_SIZE];

    private List<NewbieTaskListItemController> taskItems_ = new List<NewbieTaskListItemController>();
    /// <summary>
    /// Read once in Awake; later calls to RefreshUI walk this same list.
    /// </summary>
    private List<TaskInfo> totalSignInTasks_;
    private TaskInfo currentTask_;
    /// <summary>
    /// Set by RefreshUI to the total reward on show, and read by OnGetTotal.
    /// </summary>
    private TaskInfo currentTotalTask_;
    private int moveNum_ = 1;

    void Awake()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), button01LabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_get_reward"), button02LabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_got_reward"), button03LabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_signin_total_reward_detail"), button04LabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_sign_in_task_title"), titleTrans);
        totalSignInTasks_ = TaskManager.GetInstance().GetTasksByType(TaskType.TotalSignInReward);
        RefreshTotalSignIn();
        TaskManager.GetInstance().ProcessDailySignInTasks();
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        RefreshList();
        RefreshUI();
        MoveToCurrentReward();
    }

    private void MoveToCurrentReward()
    {
        // moveNum_ is the 1-based index of the last Finish row, since every Finish row overwrites
        // it. With Finish rows at 2 and 5 and cellWidth 120, the grid slides 480 units left over
        // 0.8 seconds, with y and z set to 0.
        float refreshWidth = uiGrid.cellWidth * (moveNum_-1);
        HOTween.To(uiGrid.transform,
                     0.8f,
                     new TweenParms().Prop("localPosition", new Vector3(uiGrid.transform.localPosition.x - refreshWidth, 0, 0)))
                     .Play();
    }

    public void OnGetTotal(GameObject target)
    {
        GetTask(currentTotalTask_);
    }

    private void RefreshTotalSignIn()
    {
        NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sign_in_task_total_notify"), PlayerInfo.GetInstance().GetTotalSignInCount()), totalLabelTrans);
    }

    private void HandleTotalSignIn()
    {
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();
        RefreshTotalSignIn();
        RefreshUI();
    }

    private void RefreshList()
    {
        foreach (NewbieTaskListItemController item in taskItems_)
        {
            item.End();
        }

        taskItems_.Clear();

        // Each row is cloned from preObj and gets HandleTotalSignIn as its claim callback.
        List<TaskInfo> lst = TaskManager.GetInstance().GetTasksByType(TaskType.DailySignIn);

        int index = 1;
        foreach (TaskInfo task in lst)
        {
            NewbieTaskListItemController item = NewbieTaskListItemController.CreateWithPrefab(preObj, index,task, HandleTotalSignIn, uiGrid.gameObject);
            taskItems_.Add(item);
            if (task.IsFinish())
            {
                moveNum_ = index;
            }
            index++;
        }

        uiGrid.Reposition();

    }

    private void RefreshUI()
    {
        // Takes the first total task that is not End and draws its reward: Finish shows the claim
        // button and other states show the second button. If every task is End, the loop leaves
        // currentTotalTask_ at the last task, whose reward shows with the got marker.
        bool isAllFinish = true;
        foreach (TaskInfo task in totalSignInTasks_)
        {
            currentTotalTask_ = task;
            if (task.IsEnd())
            {
                continue;
            }
            else
            {
                button03Obj.SetActive(false);
                if (task.IsFinish())
                {
                    button01Obj.SetActive(true);
                    button02Obj.SetActive(false);
                }
                else
                {
                    button01Obj.SetActive(false);
                    button02Obj.SetActive(true);
                }

                InitRewardItem(currentTotalTask_);

                isAllFinish = false;

                break;
            }
        }

        if (isAllFinish)
        {
            button01Obj.SetActive(false);
            button02Obj.SetActive(false);
            button03Obj.SetActive(true);

            InitRewardItem(currentTotalTask_);
        }
    }

    private void InitRewardItem(TaskInfo task)
    {
        // The template is active only while the helper builds reward items into rewardObj.
        preRewardItem.SetActive( true );
        GUIHelpManager.GetInstance().CreateRewardsWithMoney(preRewardItem,
                                                          task.GetReward(),
                                                          rewardObj, false);
        preRewardItem.SetActive(false);
    }


    private void GetTask(TaskInfo task)
    {
        // currentTask_ is stored first because RequestReward may run later from a confirm dialog
        // and reads it then.
        currentTask_ = task;
        if (currentTask_.IsFinish())
        {
            
            // Checks run in order and the first match ends the call. A power reward task with full
            // power shows a tip, and a coin reward with a full coin store shows a tip. A power
            // reward task asks for confirmation, a coin reward that would fill the store also
            // asks, and otherwise the request goes out at once. Tasks not in Finish do nothing.
            if (currentTask_.IsDailyNobilityPpTask() || currentTask_.IsDailyPhysicalPowerTask())
            {
                if (PlayerInfo.GetInstance().IsPhysicalPowerFull())
                {

                    WeakTipController.Create(LanguageManager.GetInstance().GetText("full_of_physical_power"));
                    
                    return;
                }
            }

            if (currentTask_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
                return;
            }

            if (currentTask_.IsDailyNobilityPpTask() || currentTask_.IsDailyPhysicalPowerTask())
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_get_physical_power_reward_notify"));
                return;
            }

            if (currentTask_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(currentTask_.GetReward().GetCoin()))
            {
                UIConfirmController.CreateWithText(RequestReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
                return;
            }

            RequestReward(gameObject);
        }
    }

    private void RequestReward(GameObject go)
    {
        SocketNetCommand request = new SocketNetCommand(this, NetProtocol.ON_RECEIVE_REWARD, OnReceiveRewardSuccess, OnReceiveRewardFail);
        request.AddField("taskId", currentTask_.GetID());
        SocketManager.GetInstance().Send(request);
    }

    private void OnReceiveRewardSuccess(JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        // Unlike the daily rows, this path does not raise the sign-in counts. It records the task
        // and redraws the total reward through RefreshUI.
        if (currentTask_.IsDailySignInTask())
        {
            PlayerInfo.GetInstance().AddFinishedDailyTaskType((int)currentTask_.GetTaskType());
        }
        else
        {
            PlayerInfo.GetInstance().AddFinishedTask(currentTask_.GetID());
        }
        
        TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
        TaskManager.GetInstance().ShowNewbieIcon();
        RefreshUI();
    }

    private void OnReceiveRewardFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);

        // An already-received reply takes the success path, so the shown total reward moves on.
        if (statusCode == NetStatusCode.REWARD_TASK_HAD_RECEIVED)
        {
            OnReceiveRewardSuccess(jsonData);
        }
    }

    public void OnSignInTotalRewardDetail( GameObject go )
    {
        SignInTotalRewardController.Create();
    }
}
