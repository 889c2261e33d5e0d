/*
 * Extends the player view with content only an enemy has: drop-chance text, reward slots, own coin
 * and the guard marker. RefreshContent casts its argument to RobEnemyInfo, so only enemy data may
 * be passed in.
 */
using UnityEngine;

[System.Serializable]
public class RobEnemyView : RobPlayerView
{

    public UnityEngine.Transform ownCoinLabel;
    public UnityEngine.Transform ownCoinTxt;
    public WidgetsSequence ownCoinSequence;
    public UnityEngine.Transform sailorTokenLabel;

    public UnityEngine.GameObject[] rewardSlotObjs;
    public UnityEngine.GameObject guardObj;
    public override void RefreshContent(RobPlayerInfo robPlayerInfo)
    {
        base.RefreshContent(robPlayerInfo);

        RobEnemyInfo robEnemyInfo = (RobEnemyInfo)robPlayerInfo;
        InitProbability(robEnemyInfo);
        GUIHelpManager.GetInstance().CreateRewards(robEnemyInfo.GetRewardInfo(), rewardSlotObjs, true);
        NGUIUtility.SetLabelText(robEnemyInfo.GetOwnCoin().ToString(), ownCoinTxt);
        // LABEL_FORMAT from the base view wraps the localized coin caption.
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_own_coin_name")), ownCoinLabel);
        ownCoinSequence.Refresh();


        guardObj.SetActive(robEnemyInfo.IsGuard());
    }


    /// <summary>
    /// Maps drop rate 10, 30 and 60 to the small, middle and big probability texts; any other rate
    /// leaves the label empty.
    /// </summary>
    void InitProbability(RobEnemyInfo robEnemyInfo)
    {
        string probability = string.Empty;
        int temp = robEnemyInfo.GetDropRate();
        switch (temp)
        {
            case 10:
                probability = LanguageManager.GetInstance().GetText("rob_small_probability");
                break;
            case 30:
                probability = LanguageManager.GetInstance().GetText("rob_middle_probability");
                break;
            case 60:
                probability = LanguageManager.GetInstance().GetText("rob_big_probability");
                break;
            default:
                break;
        }

        NGUIUtility.SetLabelText(probability, sailorTokenLabel);
    }
}
