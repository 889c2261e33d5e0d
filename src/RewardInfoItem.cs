/*
 * Shows one rob-ranking reward row: a rank or rank-range label and up to three reward icons with
 * their counts. Create loads the row prefab, sets its local z to -1 and calls Init with a
 * RobRankRewarkConfig. Init builds the rank text from a localized template, picked by whether the
 * range covers a single rank. It then fills the reward slots by list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardInfoItem : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Warfare/Pirate/rewardInfoItem";

    public GameObject rewardObj1;
    public GameObject rewardObj2;
    public GameObject rewardObj3;
    public Transform rankTrans;
    public Transform rewardIcon1;
    public Transform rewardIcon2;
    public Transform rewardIcon3;
    public Transform rewardNum1;
    public Transform rewardNum2;
    public Transform rewardNum3;

    public static RewardInfoItem Create(RobRankRewarkConfig config)
    {
        GameObject obj = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        Vector3 nPos = obj.transform.localPosition;
        nPos.z = -1;
        obj.transform.localPosition = nPos;
        RewardInfoItem controller = obj.GetComponent<RewardInfoItem>();
        controller.Init(config);
        return controller;
    }

    public void Init(RobRankRewarkConfig config)
    {
        // A single rank uses the one-argument template, so start 1 and end 1 formats with 1.
        // Otherwise the two-argument template gets start and end, so start 4 and end 10 passes 4
        // and 10.
        if (config.GetRankStart() == config.GetRankEnd())
        {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("rank_reward_info_item_rank1"), new object[] { config.GetRankStart() }), rankTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("rank_reward_info_item_rank2"), new object[] { config.GetRankStart(), config.GetRankEnd() }), rankTrans);
        }

        List<KnapsackItem> rewards = config.GetRewards();
        for (int i = 0; i < config.GetRewards().Count; i++)
        {
            // A zero-count entry leaves its slot untouched and does not shift later rewards into
            // it.
            if (rewards[i].GetNum() == 0)
            {
                continue;
            }
            KnapsackItemHelper tempHelper = KnapsackItemHelper.Create(rewards[i]);
            // The slot is chosen by index. For counts 3, 0, 8, slot one shows 3, slot two stays as
            // in the prefab and slot three shows 8.
            if (i == 0)
            {
                rewardObj1.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon1);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum1);
            }
            else if (i == 1)
            {
                rewardObj2.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon2);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum2);
            }
            else
            {
                rewardObj3.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon3);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum3);
            }
        }
    }
}
