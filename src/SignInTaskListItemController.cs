/*
 * Builds one row of the total sign-in reward list. Create loads the row prefab, parents it and
 * calls Init, which writes the day count into the title and builds the task's reward items from a
 * template that is shown only while they are made.
 */
using UnityEngine;

public class SignInTaskListItemController : MonoBehaviour
{
    private const int MAX_SIZE = 4;
    private static string GUI_PATH = "GUI/Task/SignInTotalRewardListItem";

    public UILabel titleLabel;
    public GameObject preTaskRewardItem;
    public GameObject[] rewardObj = new GameObject[MAX_SIZE];


    public static SignInTaskListItemController Create(int day, TaskInfo task, GameObject parent)
    {
        GameObject prefabObj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(prefabObj, parent);
        SignInTaskListItemController item = prefabObj.GetComponent<SignInTaskListItemController>();
        item.Init(day, task);
        return item;
    }

    public void Init(int day, TaskInfo task)
    {
        titleLabel.text = string.Format(LanguageManager.GetInstance().GetText("dialog_sign_in_task_total_notify"), day);
        preTaskRewardItem.SetActive(true);
        GUIHelpManager.GetInstance().CreateTaskRewards(task.GetReward(), rewardObj, preTaskRewardItem, false);
        preTaskRewardItem.SetActive(false);
    }
}
