/*
 * Shows one world-ranking reward row: the nobility name in its nobility colour, the rank text, and
 * up to three reward icons with their counts. Create loads the row prefab, sets its local z to -1
 * and calls Init. Init takes the name and colour from the NobilityInfo that NobilityManager
 * returns for the config's level, while the rank and rewards come from the passed config itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankWorldRewardInfoItem : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Warfare/Pirate/WorldRewardInfoItem";

    public GameObject reward1Obj;
    public GameObject reward2Obj;
    public GameObject reward3Obj;
    public Transform nobilityTrans;
    public Transform rewardIcon1;
    public Transform rewardIcon2;
    public Transform rewardIcon3;
    public Transform rewardNum1;
    public Transform rewardNum2;
    public Transform rewardNum3;
    public Transform rankTrans;
    private NobilityInfo data_;

    public static RankWorldRewardInfoItem Create(NobilityInfo config)
    {
        GameObject obj = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
        Vector3 nPos = obj.transform.localPosition;
        nPos.z = -1;
        obj.transform.localPosition = nPos;
        RankWorldRewardInfoItem controller = obj.GetComponent<RankWorldRewardInfoItem>();
        controller.Init(config);
        return controller;
    }

    public void Init(NobilityInfo config)
    {
        // data_ is looked up again by level rather than used as passed, so name and colour follow
        // the manager's entry for that level.
        data_ = NobilityManager.GetInstance().Get(config.GetLevel());
        NGUIUtility.SetLabelText(data_.GetLocalName(), nobilityTrans);
        NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(data_.GetLevel()), nobilityTrans);
        NGUIUtility.SetLabelText(config.GetDisplayRank(), rankTrans);
        List<KnapsackItem> rewards = config.GetRewards();
        for (int i = 0; i < config.GetRewards().Count; i++)
        {
            // A zero-count reward is skipped, so its slot is never activated here.
            if (rewards[i].GetNum() == 0)
            {
                continue;
            }
            KnapsackItemHelper tempHelper = KnapsackItemHelper.Create(rewards[i]);
            // Slots are chosen by list index, not by a count of shown rewards. For counts 5, 0, 7,
            // slot one shows 5, slot two is left alone and slot three shows 7.
            if (i == 0)
            {
                reward1Obj.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon1);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum1);
            }
            else if (i == 1)
            {
                reward2Obj.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon2);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum2);
            }
            else
            {
                reward3Obj.SetActive(true);
                NGUIUtility.SetSprite(tempHelper.GetRewardIcon(), rewardIcon3);
                NGUIUtility.SetLabelText(rewards[i].GetNum().ToString(), rewardNum3);
            }
        }
    }
}
