/*
 * Fills the rob intro panel. Init writes the player's name, icon, level and rank captions and
 * hides all three reward slots. RefreshRankValue or RefreshRankWorldValue then fill the current
 * and last rank, the refresh time and the rewards from a json holding a myRank object and
 * refreshTime. Local ranks are ints, where 0 or less means unranked, and their rewards come from
 * RobManager's rank ranges. World ranks are strings, where null or empty means unranked, and their
 * rewards come from NobilityManager. round_ and isWorldRank_ choose the captions and the refresh
 * text.
 */
using UnityEngine;

public class RobIntroController : MonoBehaviour
{
    public UILabel nameText;
    public UILabel levelText;
    public UILabel lastRankDesc;
    public UILabel curRankText;
    public UILabel curRankValue;
    public UILabel lastRankText;
    public UILabel lastRankValue;
    public UILabel refreshTimeText;
    public UISprite headIcon;

    public Transform rankTitleTrans;
    public Transform rankRewardTrans;

    public GameObject rewardObj;
    public GameObject reward1Obj;
    public GameObject reward2Obj;
    public GameObject reward3Obj;
    public Transform rewardIcon1;
    public Transform rewardIcon2;
    public Transform rewardIcon3;
    public Transform rewardNum1;
    public Transform rewardNum2;
    public Transform rewardNum3;

    public WidgetsSequence rankSequence;

    private int curRank_;
    private int lastRank_;
    private int round_;
    private string curWorldRank;
    private string lastWorldRank;
    private static string RANK_FORMAT = "{0}:";//排名
    private static string STRING_FORMAT = "{0} {1}";
    private ArenaRankData rankData_;

    private bool isWorldRank_;

    public static RobIntroController Create( GameObject preItem, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate( preItem);
        NGUIUtility.SetParent( obj, parent);
        RobIntroController component = obj.GetComponent<RobIntroController>();
        component.Init();
        return component;
    }

    public void Init()
    {
        NameIconHelper nameHelper = new NameIconHelper();

        RobPlayerInfo info = RobManager.GetInstance().GetMyRobPlayerInfo();

        string nameStr = string.Format( LanguageManager.GetInstance().GetText( "dialog_society_format"), 
                                        SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName(), 
                                        info.GetUserName());
        string rankStr = string.Format( RANK_FORMAT, LanguageManager.GetInstance().GetText( "rob_rank_text"));
        // The name label is set through NameIconHelper, together with the player's nobility.
        nameHelper.SetName( info.GetUserName(), info.GetNobility(), nameText.transform, false);

        NGUIUtility.SetPlayerIcon( headIcon.transform, info.GetIcon(), false);

        NGUIUtility.SetLabelText( info.GetLevel().ToString(), levelText.transform);

        NGUIUtility.SetLabelText( rankStr, curRankText.transform);
        NGUIUtility.SetLabelText( rankStr, lastRankText.transform);
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "rank_reward_info_desc"), rankRewardTrans);
        // All three reward slots start hidden; InitRewardInfo and InitWorldReward only ever switch
        // slots on.
        NGUITools.SetActive( reward1Obj.gameObject, false);
        NGUITools.SetActive( reward2Obj.gameObject, false);
        NGUITools.SetActive( reward3Obj.gameObject, false);
    }

    void RefreshUI()
    {        
        // In round 0 both the title and the last-rank description use the current-rank caption;
        // any other round uses the last-rank caption for both.
        if ( round_ == 0)
        {
            string curDesc = LanguageManager.GetInstance().GetText( "rob_current_rank");
            NGUIUtility.SetLabelText( curDesc, rankTitleTrans);
            NGUIUtility.SetLabelText( curDesc, lastRankDesc.transform);
        }
        else
        {
            string lastDesc = LanguageManager.GetInstance().GetText( "rob_last_rank_deex");
            NGUIUtility.SetLabelText( lastDesc, rankTitleTrans);
            NGUIUtility.SetLabelText( lastDesc, lastRankDesc.transform);
        }
    }


    /// <summary>
    /// Clears both value labels, stores round, then reads myRank.rank and myRank.lastRank. A
    /// current rank of 0 or less shows not_available and hides the reward block.
    /// </summary>
    public void RefreshRankValue( MiniJson.JsonValue    json, int     round)
    {
        if ( curRankValue.text != null || lastRankValue.text != null)
        {
            curRankValue.text = null;
            lastRankValue.text = null;
        }

        round_ = round;

        MiniJson.JsonValue myRankValue = json.Get( "myRank");

        curRank_ = myRankValue.Get( "rank").GetInt();
        lastRank_ = myRankValue.Get( "lastRank").GetInt();

        if ( curRank_ <= 0)
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( LanguageBudoKey.not_available.ToString()), curRankValue.transform);
            rewardObj.SetActive( false);
        }
        else
        {
            NGUIUtility.SetLabelText( curRank_.ToString() , curRankValue.transform);
            rewardObj.SetActive( true);
        }

        // A last rank above 0 goes to lastRankValue in round 0; in any other round it is written
        // to curRankValue.
        if ( lastRank_ <= 0)
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( LanguageBudoKey.not_available.ToString()), lastRankValue.transform);
        }
        else if ( round != 0)
        {
            NGUIUtility.SetLabelText( lastRank_.ToString(), curRankValue.transform);
        }
        else
        {
            NGUIUtility.SetLabelText( lastRank_.ToString(), lastRankValue.transform);
        }
        string rankStr = string.Format( RANK_FORMAT, LanguageManager.GetInstance().GetText( "rob_rank_text"));
        // Joins the caption and the value now in curRankValue: RANK_FORMAT turns caption X into
        // "X:", and STRING_FORMAT then gives "X: 12" for rank 12.
        curRankText.text = string.Format( STRING_FORMAT, rankStr, curRankValue.text);
        isWorldRank_ = false;
        // With isWorldRank_ false, RefreshTime shows the local refresh text when round_ is 0.
        RefreshTime( json, isWorldRank_);

        InitRewardInfo();
        RefreshUI();
        // rankSequence is optional and is refreshed only when assigned.
        if ( rankSequence != null)
        {
            rankSequence.Refresh();
        }
    }

    /// <summary>
    /// World variant: ranks are read as strings, and the captions are set directly instead of
    /// through RefreshUI. round_ is not updated here, yet RefreshTime still reads it.
    /// </summary>
    public void RefreshRankWorldValue( MiniJson.JsonValue json)
    {
        if ( curRankValue.text != null || lastRankValue.text != null)
        {
            curRankValue.text = null;
            lastRankValue.text = null;
        }

        MiniJson.JsonValue myWorldRankValue = json.Get( "myRank");

        curWorldRank = myWorldRankValue.Get( "rank").GetString();
        lastWorldRank = myWorldRankValue.Get( "lastRank").GetString();

        if ( curWorldRank == null || curWorldRank == string.Empty)
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( LanguageBudoKey.not_available.ToString()), curRankValue.transform);
            rewardObj.SetActive( false);
        }
        else
        {
            NGUIUtility.SetLabelText( curWorldRank , curRankValue.transform);
            rewardObj.SetActive( true);
        }

        string rankStr = string.Format( RANK_FORMAT, LanguageManager.GetInstance().GetText( "rob_rank_text"));
        curRankText.text = string.Format( STRING_FORMAT, rankStr, curRankValue.text);

        if ( lastWorldRank == null || lastWorldRank == string.Empty)
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( LanguageBudoKey.not_available.ToString()), lastRankValue.transform);
        }
        else
        {
            NGUIUtility.SetLabelText( lastWorldRank, lastRankValue.transform);
        }
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "rob_current_rank"), rankTitleTrans);
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "rob_last_rank_deex"), lastRankDesc.transform);

        isWorldRank_ = true;
        RefreshTime( json, isWorldRank_);
        InitWorldReward();
    }

    void InitWorldReward()
    {
        // The world reward is looked up by the current world rank string. Reward i goes to slot
        // i+1, and every index from 2 upward writes slot 3.
        NobilityInfo nobilityInfo = NobilityManager.GetInstance().GetRankWorldReward( curWorldRank);
        System.Collections.Generic.List<KnapsackItem> rewards = nobilityInfo.GetRewards();
        for ( int i = 0; i < nobilityInfo.GetRewards().Count; i++)
        {
            KnapsackItemHelper itemNumHelper = KnapsackItemHelper.Create( rewards[i]);
            if ( i == 0)
            {
                reward1Obj.SetActive( true);
                NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon1);
                NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum()), rewardNum1);
            }
            else if ( i == 1)
            {
                reward2Obj.SetActive( true);
                NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon2);
                NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum()), rewardNum2);
            }
            else
            {
                reward3Obj.SetActive( true);
                NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon3);
                NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum()), rewardNum3);
            }
        }
    }


    private void InitRewardInfo( )
    {         
        // Matches every configured range with start <= curRank_ <= end, inclusive at both ends;
        // rank 7 matches 4..10 but not 11..20. Each matching range writes its rewards into the
        // slots.
        System.Collections.Generic.List<RobRankRewarkConfig> robRank = RobManager.GetInstance().GetRankRewards();
        foreach ( RobRankRewarkConfig rank in robRank)
        {
            if ( curRank_ < rank.GetRankStart())
            {
                continue;
            }
            if ( curRank_ > rank.GetRankEnd())
            {
                continue;
            }
            System.Collections.Generic.List<KnapsackItem> rewards = rank.GetRewards();
            for ( int i = 0; i < rank.GetRewards().Count; i++)
            {

                // Items with count 0 are skipped but keep their index, so a zero at index 0 leaves
                // slot 1 untouched.
                if ( rewards[i].GetNum() == 0)
                {
                    continue;
                }
                KnapsackItemHelper itemNumHelper = KnapsackItemHelper.Create( rewards[i]);
                if ( i == 0)
                {
                    reward1Obj.SetActive( true);
                    NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon1);
                    NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum().ToString()), rewardNum1);
                }
                else if ( i == 1)
                {
                    reward2Obj.SetActive( true);
                    NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon2);
                    NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum().ToString()), rewardNum2);
                }
                else
                {
                    reward3Obj.SetActive( true);
                    NGUIUtility.SetSprite( itemNumHelper.GetRewardIcon(), rewardIcon3);
                    NGUIUtility.SetLabelText( string.Format( LanguageManager.GetInstance().GetText( "dialog_coin_ratio_num"), rewards[i].GetNum().ToString()), rewardNum3);
                }
            }
        }
    }

    private void RefreshTime( MiniJson.JsonValue json, bool isWorldRank)
    {
        // Elapsed seconds since refreshTime, as a TimeSpan, pick the largest unit: over 100 days
        // shows rank_rob_no_times, then days, hours, minutes. For example, 90000 s is 1 day 1
        // hour, so the day text gets "1".
        long refreshTime = json.Get( "refreshTime").GetLong();
        long curTime =  GameManager.GetInstance().GetCurrentTime() - refreshTime;
        System.TimeSpan ts = System.TimeSpan.FromSeconds( curTime);
        string refreshText = string.Empty;
        if (ts.Days > 100){
            refreshText =  LanguageManager.GetInstance().GetText( "rank_rob_no_times");
        } else if ( ts.Days > 0)
        {
            refreshText = LanguageManager.GetInstance().GetText( "dialog_rob_day_refresh");
            refreshText = string.Format( refreshText, ts.Days.ToString());
        } 
        else if ( ts.Hours > 0)
        {
            refreshText = LanguageManager.GetInstance().GetText( "dialog_rob_hour_refresh");
            refreshText = string.Format( refreshText, ts.Hours.ToString());
        }
        else
        {
            refreshText = LanguageManager.GetInstance().GetText( "dialog_rob_time_refresh");
            refreshText = string.Format( refreshText,  ts.Minutes.ToString());
        }

        // The computed text is shown only when round_ is not 0. In round 0 a fixed refresh text is
        // shown instead, chosen by isWorldRank.
        if ( round_ != 0)
        {
            NGUIUtility.SetLabelText( refreshText, refreshTimeText.transform);
        }
        else if ( isWorldRank)
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "dialog_fish_week_refresh_time"), refreshTimeText.transform);
        }
        else
        {
            NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText( "dialog_rob_rank_refresh_time"), refreshTimeText.transform);
        }
    }

    public void OnRewarInfoBtn()
    {
        // Opens the local rank reward list; the world button below opens the world list instead.
        RankRewardListController ctrl = RankRewardListController.Create( RewardType.Local);
    }

    public void OnWorldRewarInfoBtn()
    {
        RankRewardListController ctrl = RankRewardListController.CreateWorld( RewardType.World);
    }


}
