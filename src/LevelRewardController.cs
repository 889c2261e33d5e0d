/*
 * Lists level rewards in a grid and scrolls it to the first reward that is not yet ended.
 * RefreshList rebuilds the items and counts the leading ended rewards, then repositions the grid
 * and tweens it by that many cells. OnClose runs two separate TaskManager checks to decide whether
 * to hide the reward tip and the reward entry.
 */
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class LevelRewardController : MonoBehaviour {
    public UIGrid uiGrid;
    public UILabel titleLabel;

    private List<LevelRewardListItemController> levelItems_ = new List<LevelRewardListItemController>();
    private LevelRewardListItemController currentItem_;

    private int moveNum_;

    void Awake() {
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_level_reward_title");

        RefreshList();
    }

    /// <summary>
    /// Old items are ended before the list is cleared, so a rebuild does not leave them behind.
    /// </summary>
    private void RefreshList() {
        foreach (LevelRewardListItemController item in levelItems_) {
            item.End();
        }
        levelItems_.Clear();

        bool isEnd = false;
        List<LevelRewardInfo> list = TaskManager.GetInstance().GetLevelRewards();
        moveNum_ = 0;

        // Only the leading run of ended rewards counts, because isEnd latches true at the first
        // open one; ended, ended, open, ended gives moveNum_ = 2.
        foreach (LevelRewardInfo info in list) {
            LevelRewardListItemController item = LevelRewardListItemController.Create(info, uiGrid.gameObject);
            levelItems_.Add(item);

            // 计算当前奖励的index
            if(info.IsEnd() && !isEnd) {
                moveNum_++;
            } else {
                isEnd = true;
            }
        }

        uiGrid.Reposition();
        MoveToCurrentReward();
    }

    /// <summary>
    /// The two checks are independent, so both commands can run in one close.
    /// </summary>
    public void OnClose() {
        if (TaskManager.GetInstance().HaseLevelReward()) {
        } else {
            NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_HIDE_LEVEL_REWARD_TIP);
        }

        if (TaskManager.GetInstance().EndLevelReward()) {
            NavigatorManager.GetInstance().RunCommand(NavigatorManager.COMMAND_HIDE_LEVEL_REWARD);
        }
    }

    private void MoveToCurrentReward() {
        // The offset is cellHeight times moveNum_ and is added to the grid's y; with cellHeight
        // 100 and moveNum_ 2 the grid slides 200 units over 0.5 seconds, while x and z are set to
        // 0.
        float offsetX = uiGrid.cellHeight * moveNum_;

        HOTween.To(uiGrid.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, uiGrid.transform.localPosition.y + offsetX, 0))).Play();
    }
}
