/*
 * Opens a rank reward panel from one of two prefabs and fills its grid with one row per reward
 * entry. Create and CreateWorld differ only in the prefab they load. Both pass the RewardType to
 * Init, which sets the localized title and description. Init then picks the row source: rob rank
 * rewards for Pirate, nobility world rewards for any other value.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankRewardListController : UIRootComponent
{
    public UILabel lbTitle;
    public UILabel lbDesc;
    public UIGrid uiGrid;
    public bool isHideMask_ = false;
    private static string GUI_PATH = "GUI/Warfare/Pirate/RankRewarListPanel";
    public static RankRewardListController Create(RewardType rewardType)
    {
        GameObject obj = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        RankRewardListController controller = obj.GetComponent<RankRewardListController>();
        controller.Init(rewardType);
        return controller;
    }

    private static string GUI_WORLD_PATH = "GUI/Warfare/Pirate/RankWorldRewarListPanel";
    public static RankRewardListController CreateWorld(RewardType rewardType)
    {
        GameObject obj = (GameObject)Object.Instantiate(Resources.Load(GUI_WORLD_PATH));
        RankRewardListController controller = obj.GetComponent<RankRewardListController>();
        controller.Init(rewardType);
        return controller;
    }

    private static string DESC_FORMAT = "{0}:";
    public void Init(RewardType rewardType)
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_reward_info_title"), lbTitle.transform);
        // DESC_FORMAT appends a colon to the localized description.
        NGUIUtility.SetLabelText(string.Format(DESC_FORMAT, LanguageManager.GetInstance().GetText("rank_reward_info_desc")), lbDesc.transform);
        // Only Pirate takes this branch. Every other RewardType value falls through to the world
        // rewards.
        if (rewardType == RewardType.Pirate)
        {
            List<RobRankRewarkConfig> tempRobRankRewardData = RobManager.GetInstance().GetRankRewards();
            foreach (RobRankRewarkConfig temp in tempRobRankRewardData)
            {
                RewardInfoItem item = RewardInfoItem.Create(temp);
                // Rows are added to the grid without removing existing children, so calling Init
                // again on the same panel adds a second set.
                NGUIUtility.SetParent(item.gameObject, uiGrid.gameObject);
            }
        }
        else
        {
            List<NobilityInfo> tempRobRankRewardData = NobilityManager.GetInstance().GetRankWorldRewards();
            foreach (NobilityInfo temp in tempRobRankRewardData)
            {
                RankWorldRewardInfoItem item = RankWorldRewardInfoItem.Create(temp);
                NGUIUtility.SetParent(item.gameObject, uiGrid.gameObject);
            }
        }
        // Reposition runs once, after all rows are parented, so the grid lays them out in a single
        // pass.
        uiGrid.Reposition();
    }

    public void OnBtnDown()
    {
        // Closing is handed to the inherited EndWithMask.
        EndWithMask();
    }
}
