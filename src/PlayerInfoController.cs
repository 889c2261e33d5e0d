/*
 * Keeps the HUD labels and the detailed player-info panel in step with the PlayerInfo,
 * SocietyManager and GameManager singletons. Start fills in the localized captions and the icon,
 * then starts a delayed coroutine that finishes loading the ship scene. Every frame, Update and
 * the three Show methods compare each value with a cached last value. A label is rewritten only
 * when its value has changed. The shield and promotion countdowns are the exception: they are
 * recomputed every frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerInfoController : MonoBehaviour {

    private const string BLANK_TIME               = "00:00";
    private const string SHIELD_TIME_FORMAT       = "{0:D2}:{1:D2}:{2:D2}";
    private const string PASS_POWER_FORMAT        = "[ff0000]{0}[-]/{1}";
    private const string PLAYER_INFO_PASS_POWER_FORMAT  = "[ff0000]{0}[-]";
    public  Transform powerText;
    public  WidgetsSequence powerSeq;
    public  UISlider powerProgress;
    public  Transform coinText;
    public  WidgetsSequence coinSeq;
    public  Transform maxCoinText;
    public  Transform reputeText;
    public  Transform moneyText;
    public  WidgetsSequence moneySeq;
    public  Transform workerText;
    public  Transform levelText;
    public  UISlider expProgress;
    public  Transform expText;
    public  Transform playerNameText;
    public  Transform playerImage;
    public  Transform vipText;
    public  Transform fameText;
    public  Transform promotionTime;
    public  Transform nobilityTrans;
    public  Transform shieldTimeTrans;

    #region 21_PlayerInfoUI

    public   UILabel    playerInfoLabel;

    public   UILabel    playerInfoNameLabel;
    public   Transform  playerInfoNameText;

    public   UILabel    playerInfoNobilityLabel;
    public   UILabel    playerInfoNobilityText;

    public   UILabel    playerInfoLevelLabel;
    public   UILabel    playerInfoLevelText;

    public  UILabel    playerInfoVipLabel;
    public  UILabel    playerInfoVipText;

    public   UILabel    playerInfoExpLabel;
    public   UILabel    playerInfoExpText;

    public   UILabel    playerInfoEngLabel;
    public   UILabel    playerInfoEngText;
    public   UILabel    playerInfoEngAddText;

    public   UILabel    playerInfoCoinLabel;
    public   UILabel    playerInfoCoinText;

    public   UILabel    playerInfoMaxCoinLabel;
    public   UILabel    playerInfoMaxCoinText;

    public   UILabel    playerInfoMoneyLabel;
    public   UILabel    playerInfoMoneyText;

    public   UILabel    playerInfoFameLabel;
    public   UILabel    playerInfoFameText;

    public   UILabel    playerInfoBuildLabel;
    public   UILabel    playerInfoBuildText;
    public   UILabel    playerInfoBuildAddText;

    public   UILabel    playerInfoLikeLabel;
    public   UILabel    playerInfoLikeText;

    public   WidgetsSequence         engSequence;
    public   WidgetsSequence         buildSequence;

    public   UILabel         expTitleText;
    public   UILabel         engTitleText;
    public   UILabel         maxTitleText;

    #endregion

    /// <summary>
    /// The -1 starting values differ from any real count or level, so the first Update writes every
    /// one of these labels. The cached name starts empty, so the name is written on the first frame
    /// unless the name itself is empty.
    /// </summary>
    private int       lastCoin_       = -1;
    private int       lastMaxCoin_    = -1;
    private int       lastRepute_     = -1;
    private int       lastMoney_      = -1;
    private int       lastFame_       = -1;
    private int       lastVIP_        = -1;
    private int       lastBuildingCount_ = -1; 
    private int       lastBuildingMaxCount_ = -1;
    private int       lastPhysicalPower_ = -1;
    private int       lastLevel_     = -1;
    private int       lastExp_       = -1;
    private int       lastNobility_      = -1;
    private int       lastIcon_;
    private int       lastLike_  = -1;
    private string    lasetName_ = string.Empty;
    private UIAtlas   iconAtlas_;
    private UIAtlas   iconsAtlas_;
    
    /// <summary>
    /// Sets the icon once here and caches it, so Update redraws the icon only when it changes
    /// later. The label captions below are static localized text and are not refreshed again.
    /// </summary>
    public  void      Start()
    {
        NGUIUtility.SetPlayerIcon (playerImage, PlayerInfo.GetInstance ().GetIcon (), false);
        lastIcon_ = PlayerInfo.GetInstance ().GetIcon ();

        playerInfoLabel.text            = LanguageManager.GetInstance().GetText ("player_info");
        playerInfoNameLabel.text        = LanguageManager.GetInstance().GetText ("player_info_name") ;
        playerInfoNobilityLabel.text    = LanguageManager.GetInstance().GetText ("player_info_nobility");
        playerInfoLevelLabel.text       = LanguageManager.GetInstance().GetText ("player_info_level");
        playerInfoVipLabel.text         = LanguageManager.GetInstance().GetText ("player_info_vip");
        playerInfoExpLabel.text         = LanguageManager.GetInstance().GetText ("player_info_exp");
        playerInfoEngLabel.text         = LanguageManager.GetInstance().GetText ("player_info_eng");
        playerInfoCoinLabel.text        = LanguageManager.GetInstance().GetText ("player_info_coin");

        playerInfoMaxCoinLabel.text     = LanguageManager.GetInstance().GetText ("player_info_max_coin");
        playerInfoMoneyLabel.text       = LanguageManager.GetInstance().GetText ("player_info_money");

        playerInfoFameLabel.text        = LanguageManager.GetInstance().GetText ("player_info_fame");
        playerInfoBuildLabel.text       = LanguageManager.GetInstance().GetText ("player_info_build");
        playerInfoLikeLabel.text        = LanguageManager.GetInstance().GetText ("player_info_good");
        expTitleText.text               = LanguageManager.GetInstance().GetText ("dialog_exp_title_text");
        engTitleText.text               = LanguageManager.GetInstance().GetText ("dialog_eng_title_text");
        maxTitleText.text               = LanguageManager.GetInstance().GetText ("dialog_max_title_text");

        // FinalLoadInit runs after a one-second delay, so the scene post-load step and the asset
        // unload happen after the first frames have already drawn.
        StartCoroutine (FinalLoadInit ());
    }

    public  void      Update () 
    {
        // Each block updates the HUD label and its twin in the info panel, then stores the new
        // value. Coin and money also call RefreshFromRight on their WidgetsSequence so the row
        // re-lays out when the text width changes.
        if(PlayerInfo.GetInstance().GetCoin() != lastCoin_)
        {
            NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoin()), coinText);
            coinSeq.RefreshFromRight ();
            playerInfoCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoin());
            lastCoin_ = PlayerInfo.GetInstance().GetCoin();
        }

        if (PlayerInfo.GetInstance().GetCoinCapacity() != lastMaxCoin_)
        {   
            // The HUD shows the capacity with a "Max:" prefix, and the panel shows only the
            // comma-formatted number.
            NGUIUtility.SetLabelText("Max:"+CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity()), maxCoinText);
            playerInfoMaxCoinText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetCoinCapacity());
            lastMaxCoin_ = PlayerInfo.GetInstance().GetCoinCapacity();
        }
        if (PlayerInfo.GetInstance().GetMoney() != lastMoney_)
        {
            NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetMoney()), moneyText);
            moneySeq.RefreshFromRight ();
            playerInfoMoneyText.text = CurrencyUtility.GetCommaNum(PlayerInfo.GetInstance().GetMoney());
            lastMoney_ = PlayerInfo.GetInstance().GetMoney();
        }

        // The change test reads the fame from GetSocietyInfo().GetSocietyMyFame(), while the
        // labels display GetMySocietyFame(). The cache stores the value that was tested.
        if(SocietyManager.GetInstance ().GetSocietyInfo ().GetSocietyMyFame () != lastFame_)
        {
            NGUIUtility.SetLabelText(CurrencyUtility.GetCommaNum(SocietyManager.GetInstance ().GetMySocietyFame ()),fameText);
            playerInfoFameText.text = CurrencyUtility.GetCommaNum(SocietyManager.GetInstance ().GetMySocietyFame ());
            lastFame_ = SocietyManager.GetInstance ().GetSocietyInfo ().GetSocietyMyFame ();
        }
        if(PlayerInfo.GetInstance().GetVipLevel() != lastVIP_)
        {
            // The HUD writes "VIP 3" and the panel writes "VIP.3" for the same level.
            NGUIUtility.SetLabelText("VIP "+PlayerInfo.GetInstance().GetVipLevel().ToString(), vipText);
            playerInfoVipText.text = "VIP."+PlayerInfo.GetInstance().GetVipLevel().ToString();
            lastVIP_ = PlayerInfo.GetInstance().GetVipLevel();
        }

        if (PlayerInfo.GetInstance ().GetUserName () != lasetName_) 
        {
            // The name is drawn through NameIconHelper together with the nobility level, for both
            // the HUD and the panel labels. ShowNobility repeats these two calls when only the
            // nobility changes.
            NameIconHelper.GetInstance().SetName (PlayerInfo.GetInstance().GetUserName (),PlayerInfo.GetInstance().GetNobilityLevel(), playerNameText,false);
            NameIconHelper.GetInstance().SetName (PlayerInfo.GetInstance().GetUserName (),PlayerInfo.GetInstance().GetNobilityLevel(), playerInfoNameText,false);
            lasetName_ = PlayerInfo.GetInstance ().GetUserName ();
        }

        if (PlayerInfo.GetInstance ().GetIcon () != lastIcon_) 
        {
            NGUIUtility.SetPlayerIcon (playerImage, PlayerInfo.GetInstance().GetIcon (),false);
            lastIcon_ = PlayerInfo.GetInstance ().GetIcon ();
        }

        if (PlayerInfo.GetInstance().GetLikeCount () != lastLike_) 
        {
            playerInfoLikeText.text = PlayerInfo.GetInstance().GetLikeCount().ToString();
            lastLike_ = PlayerInfo.GetInstance().GetLikeCount(); 
        }

        // Shows a countdown while the shield end time is still ahead of the game clock. For
        // example, 3725 seconds remaining gives "01:02:05", which is placed into the localized
        // "light_tip_fame_name" template. Once the shield has ended, the label is set to a single
        // space.
        if (GameManager.GetInstance ().GetCurrentTime () < PlayerInfo.GetInstance ().GetShiledTime ())
        {
            long j = PlayerInfo.GetInstance().GetShiledTime() - GameManager.GetInstance().GetCurrentTime();
            TimeSpan ts = TimeSpan.FromSeconds((double)j);
            string n_mt = string.Format(SHIELD_TIME_FORMAT, ts.Hours, ts.Minutes, ts.Seconds);
            string text = string.Format(LanguageManager.GetInstance().GetText("light_tip_fame_name"), n_mt);
            NGUIUtility.SetLabelText (text, shieldTimeTrans);
        }
        else 
        {
            string text =" ";
            NGUIUtility.SetLabelText (text, shieldTimeTrans);
        }

        // The promotion countdown runs only when the level qualifies for a promotion and good 1001
        // has not been bought. It is formatted the same way as the shield time.
        if(GlobalConfigManager.GetPromotionLevel(PlayerInfo.GetInstance().GetLevel())&& !PlayerInfo.GetInstance().IsBoughtGoodId(1001))
        {
            if (GameManager.GetInstance ().GetCurrentTime () < GlobalConfigManager.GetPromotionTime ())
            {
                long j = GlobalConfigManager.GetPromotionTime() - GameManager.GetInstance().GetCurrentTime();
                TimeSpan ts = TimeSpan.FromSeconds((double)j);
                string n_mt = string.Format(SHIELD_TIME_FORMAT, ts.Hours, ts.Minutes, ts.Seconds);
                NGUIUtility.SetLabelText (n_mt, promotionTime);
            }
            else
            {
                // Once the promotion time has passed, the promotion flag is turned off. The
                // promotionTime label keeps its last text.
                PlayerInfo.GetInstance().SetPromotion(false);
            }
        }
        // Recomputes when either the busy-building count or the builder total changes.
        if (lastBuildingCount_ != PlayerInfo.GetInstance ().GetBuildingCount () || lastBuildingMaxCount_ != PlayerInfo.GetInstance ().GetBuilderNum () ) {
            lastBuildingCount_ = PlayerInfo.GetInstance ().GetBuildingCount ();
            lastBuildingMaxCount_ = PlayerInfo.GetInstance ().GetBuilderNum ();
            // Shows free builders over total: with 3 builders and 1 building in progress, the text
            // is "2/3".
            NGUIUtility.SetLabelText (PlayerInfo.GetInstance().GetBuilderNum () - PlayerInfo.GetInstance ().GetBuildingCount () + "/" + PlayerInfo.GetInstance ().GetBuilderNum (), workerText);
            playerInfoBuildText.text = (PlayerInfo.GetInstance().GetBuilderNum () - PlayerInfo.GetInstance().GetBuildingCount ())+"/"+PlayerInfo.GetInstance ().GetBuilderNum ();
            playerInfoBuildAddText.text = string.Empty;

            buildSequence.Refresh ();
        }


        // These run every frame, and each returns early unless its own cached value has changed.
        ShowNobility ();
        ShowPhysicalPower ();
        ShowLevelExp ();
    }

    public  void  ShowNobility()
    {
        // Sets the cache first and then draws the nobility name in the colour that ColorsFactory
        // gives for its level.
        if(lastNobility_ != PlayerInfo.GetInstance().GetNobilityLevel())
        {
            lastNobility_ = PlayerInfo.GetInstance().GetNobilityLevel();
            // The NobilityManager lookup must find an entry for the current level, because info is
            // used without a null check.
            NobilityInfo info = NobilityManager.GetInstance().Get(PlayerInfo.GetInstance().GetNobilityLevel());
            NGUIUtility.SetLabelText(info.GetLocalName(), nobilityTrans);
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(info.GetLevel()), nobilityTrans);
            // The player name is drawn again because its rendering takes the nobility level.
            NameIconHelper.GetInstance().SetName(
                PlayerInfo.GetInstance().GetUserName(), 
                PlayerInfo.GetInstance().GetNobilityLevel(), playerNameText,false);
            playerInfoNobilityText.text = info.GetLocalName();
            playerInfoNobilityText.color = ColorsFactory.GetInstance().GetNobilityColor(info.GetLevel());
            NameIconHelper.GetInstance().SetName (PlayerInfo.GetInstance().GetUserName(), PlayerInfo.GetInstance().GetNobilityLevel (), playerInfoNameText,false);

        }
    }

    public  void  ShowPhysicalPower()
    {
        if(lastPhysicalPower_ != PlayerInfo.GetInstance().GetPhysicalPower())
        {
            lastPhysicalPower_ = PlayerInfo.GetInstance().GetPhysicalPower();
            // When power is over the maximum, the current value is wrapped in NGUI's
            // [ff0000]...[-] colour tags, so 120 of 100 shows as a red "120" followed by "/100".
            // Otherwise the text is plain, like "40/100".
            if(PlayerInfo.GetInstance().GetPhysicalPower() > PlayerInfo.GetInstance().GetMaxPhysicalPower())
            {
                NGUIUtility.SetLabelText(string.Format(PASS_POWER_FORMAT, PlayerInfo.GetInstance().GetPhysicalPower(), PlayerInfo.GetInstance().GetMaxPhysicalPower()), powerText);
                playerInfoEngText.text = string.Format(PASS_POWER_FORMAT, PlayerInfo.GetInstance().GetPhysicalPower(), PlayerInfo.GetInstance().GetMaxPhysicalPower());
                playerInfoEngAddText.text = string.Empty;
                engSequence.Refresh();
            }
            else
            {
                NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetPhysicalPower() + "/" + PlayerInfo.GetInstance().GetMaxPhysicalPower(), powerText);
                playerInfoEngText.text = PlayerInfo.GetInstance().GetPhysicalPower() + "/" + PlayerInfo.GetInstance().GetMaxPhysicalPower();
                playerInfoEngAddText.text = string.Empty;
                engSequence.Refresh();
            }
            powerSeq.RefreshFromRight();
            // The bar fill is power divided by max, so 50 of 100 gives 0.5. Zero or negative power
            // gives 0. Over-max power gives a value above 1.
            powerProgress.sliderValue = PlayerInfo.GetInstance().GetPhysicalPower() <= 0 
                ? 0 
                : Convert.ToSingle(PlayerInfo.GetInstance().GetPhysicalPower())/Convert.ToSingle(PlayerInfo.GetInstance().GetMaxPhysicalPower());
        }
    }

    public void  ShowLevelExp()
    {
        // A level change refreshes only the level labels. The experience text is rewritten only
        // when the experience total itself changes.
        if(lastLevel_ != PlayerInfo.GetInstance().GetLevel())
        {
            lastLevel_ = PlayerInfo.GetInstance().GetLevel();
            NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetLevel().ToString(), levelText);

            playerInfoLevelText.text = PlayerInfo.GetInstance().GetLevel().ToString();

        }

        if(lastExp_ != PlayerInfo.GetInstance().GetExp())
        {
            lastExp_ = PlayerInfo.GetInstance().GetExp();
            // A next-level threshold of 0 or less means the top level, so the text shows "Max/Max"
            // and the bar is full.
            if (PlayerInfo.GetInstance().GetNextExp() <= 0)
            {
                NGUIUtility.SetLabelText("Max/Max", expText);
                playerInfoExpText.text = "Max/Max";
            }
            else
            {
                // Experience is shown relative to the current level's band. With a previous
                // threshold of 100, a next threshold of 300 and experience of 150, the text is
                // "50/200" and the bar is 0.25.
                NGUIUtility.SetLabelText((PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp()) + "/" + (PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp()), expText);
                playerInfoExpText.text = (PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp()) + "/" + (PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp());
                
            }
            expProgress.sliderValue = PlayerInfo.GetInstance().GetNextExp() <= 0 
                ? 1.0f : Convert.ToSingle(PlayerInfo.GetInstance().GetExp() - PlayerInfo.GetInstance().GetPrevExp())
                    /Convert.ToSingle(PlayerInfo.GetInstance().GetNextExp() - PlayerInfo.GetInstance().GetPrevExp());
        }
    }
    /// <summary>
    /// Waits one second after Start, then runs the ship-scene post-load step and asks UIManager to
    /// unload unused assets.
    /// </summary>
    public  IEnumerator FinalLoadInit()
    {
        yield return new WaitForSeconds(1);
        GameManager.GetInstance().ShipScenePostLoad();
        UIManager.GetInstance().UnloadUnusedAssets();
    }
}
