/*
 * Shows the newbie login reward list and scrolls it to the first claimable day. Awake processes
 * newbie tasks before RefreshList builds one item per task, so the items read task states after
 * that step. MoveToCurrentReward then uses the index that RefreshList recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class NewbieTaskController : MonoBehaviour
{
    public Transform titleTrans;
    public UIGrid uiGrid;

    NewbieTaskListItemController currentItem_;

    private List<NewbieTaskListItemController> taskItems_ = new List<NewbieTaskListItemController>();
    int moveNum_ = 1;

    void Awake()
    {
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_newbie_task_title"),titleTrans );
        TaskManager.GetInstance().ProcessNewbieRewardTasks();
        RefreshList();
        MoveToCurrentReward();
    }

    private void MoveToCurrentReward()
    {
        // moveNum_ is the 1-based index of the first Finish task. With it at 3 and cellHeight 100,
        // the grid rises 200 units over 0.8 seconds. With no Finish task it stays 1 and the offset
        // is 0.
        float refreshHeight = uiGrid.cellHeight * (moveNum_-1);
        HOTween.To(uiGrid.transform,
                     0.8f,
                     new TweenParms().Prop("localPosition", new Vector3(0, uiGrid.transform.localPosition.y+refreshHeight, 0)))
                     .Play();
    }

    private void RefreshList()
    {
        foreach (NewbieTaskListItemController item in taskItems_)
        {
            item.End();
        }

        taskItems_.Clear();

        List<TaskInfo> lst = TaskManager.GetInstance().GetTasksByType( TaskType.NewbieLoginReward );

        int index = 1;
        bool isFirst = false;

        foreach (TaskInfo task in lst)
        {
            NewbieTaskListItemController item = NewbieTaskListItemController.Create(index, task, OnRewardCallback, uiGrid.gameObject);
            taskItems_.Add(item);

            if (task.IsFinish() && !isFirst)
            {
                moveNum_ = index;
                isFirst = true;
            }
            index++;
        }

        uiGrid.Reposition();

    }

    /// <summary>
    /// Called by an item after a claim. Once no newbie reward is left, sign-in tasks are processed
    /// and the icon is updated.
    /// </summary>
    private void OnRewardCallback()
    {
        if (!TaskManager.GetInstance().HasNewbieReward())
        {
            TaskManager.GetInstance().ProcessDailySignInTasks();
            TaskManager.GetInstance().ProcessTotalSignInRewardTasks();
            TaskManager.GetInstance().ShowNewbieIcon();
        }

    }

}
