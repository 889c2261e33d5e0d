/*
 * Fills the artifact detail panel for one artifact and one selected ball. Refresh first rebuilds
 * ArtifactManager's attribute cache, then picks the owned or locked layout. Owned artifacts show
 * their stats, a level-colored title and the selected ball's bonus; locked ones show base stats
 * and the unlock text. Both paths end in RefreshCostInfo, which fills the slot objects with the
 * matching cost items using the artifact and ball that Refresh stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArtifactPropView : MonoBehaviour
{
    public UILabel nameLevelTxt;

    public LanguageArtifactTextPair artifactAttrLabel;
    public LanguageArtifactTextPair artifactDescLabel;
    public LanguageArtifactTextPair artifactUnlockLabel;
    public LanguageArtifactTextPair artifactFuMoBtnLabel;
    public LanguageArtifactTextPair artifactLockBtnLabel;

    public LanguagePropTextPair hpLabel;
    public UILabel hpTxt;
    public CurrencyAnimEffect hpAnimEffect;


    public LanguagePropTextPair attackLabel;
    public UILabel attackTxt;
    public CurrencyAnimEffect attackAnimEffect;

    public LanguagePropTextPair armorLabel;
    public UILabel armorTxt;
    public CurrencyAnimEffect armorAnimEffect;

    public LanguagePropTextPair hitLabel;
    public UILabel hitTxt;
    public CurrencyAnimEffect hitAnimEffect;

    public LanguagePropTextPair dodgeLabel;
    public UILabel dodgeTxt;
    public CurrencyAnimEffect dodgeAnimEffect;

    public LanguagePropTextPair critLabel;
    public UILabel critTxt;
    public CurrencyAnimEffect critAnimEffect;

    public LanguagePropTextPair tenacityLabel;
    public UILabel tenacityTxt;
    public CurrencyAnimEffect tenacityAnimEffect;

    public UILabel descLabel;

    public UILabel knapsackLabel;
    public UILabel fullTxt;

    public UILabel curProTxt;

    public UILabel lockCostLabel;
    public UILabel artifactName;


    public GameObject attrObj;
    public GameObject unlockObj;
    public GameObject curProObj;
    public GameObject[] slots;

    private const int MAX_LEVEL = 10;
    private ArtifactLevelConfig CurLevelConfig_;
    private ArtifactInfo curArtifactInfo_;
    private int ballId_;
    /// <summary>
    /// These use NGUI color markup, with LOCK_FORMAT for owned artifacts and ATTRI_FORMAT for
    /// locked ones. The stat fills {0}, so a value of 12 shows as +12 inside the color tags.
    /// </summary>
    private string LOCK_FORMAT = "[7cd43b]+{0}[-]";
    private string nullstring_ = string.Empty;
    private string colon_ = ":";
    private string Lparentheses_ = "(";
    private string Rparentheses_ = ")";
    private string space = "       ";
    private string ATTRI_FORMAT = "[a6937c]+{0}[-]";

    public ArtifactPropView()
    {

    }

    /// <summary>
    /// Awake runs once before any Refresh, so each stat label gets a single colon appended.
    /// </summary>
    public void Awake()
    {
        hpLabel.AddStr(colon_);
        attackLabel.AddStr(colon_);
        armorLabel.AddStr(colon_);
        hitLabel.AddStr(colon_);
        dodgeLabel.AddStr(colon_);
        critLabel.AddStr(colon_);
        tenacityLabel.AddStr(colon_);
    }

    public void Refresh(ArtifactInfo info, int ballId)
    {
        // RefreshCostInfo reads these two values after the branches below.
        curArtifactInfo_ = info;
        ballId_ = ballId;

        // Rebuilt here so that GetArtifactAttributeInfo below reflects the current ball
        // experience.
        ArtifactManager.GetInstance().SetArtifactAttributeInfo();
        // Falls back to the table's first row when no row exists for this ball and level.
        // ShowCurProValue reads this value.
        CurLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig(info, ballId);

        ArtifactConfig config = ArtifactManager.GetInstance().GetArtifactConfig(info.GetId());

        descLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactDesc(info.GetId()));
        artifactName.text = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name.ToString());
        
        artifactAttrLabel.Refresh();
        artifactDescLabel.Refresh();

        ArtifactAttributeInfo artifactAttr = ArtifactManager.GetInstance().GetArtifactAttributeInfo(info);

        if (ArtifactManager.GetInstance().IsArtifactUnlock(info.GetId()))
        {

            artifactFuMoBtnLabel.Refresh();
            attrObj.SetActive(true);
            unlockObj.SetActive(false);
            if (artifactAttr != null)
            {
                attackTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetAttack());
                armorTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetArmor());
                hpTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetHp());
                hitTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetHit());
                dodgeTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetDodge());
                critTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetCritical());
                tenacityTxt.text = string.Format(LOCK_FORMAT, artifactAttr.GetTenacity());
            }
            // GetColor receives the level, so level 5 picks quality color index 3. Level 0 and
            // levels 9 and above pick index 5.
            nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[info.GetColor(info.GetLevel())];

            // Maxed artifacts hide the next-bonus panel and show the max title instead of the
            // level.
            if (IsArtifactMax(info, ballId))
            {
                curProObj.SetActive(false);
                nameLevelTxt.text = GetArtifactNameWithMax(info.GetId());
				BJDebug.Log(GetArtifactNameWithMax(info.GetId()));
            }
            else
            {
                curProObj.SetActive(true);
                nameLevelTxt.text = GetArtifactNameWithLevel(info.GetId(), info.GetLevel());
            }
			BJDebug.Log(nameLevelTxt.text);

            ShowCurProValue(ballId);

            // Owned artifacts use the fumo description key here, while the locked branch uses the
            // unlock description key.
            knapsackLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_btn_cost.ToString()), LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_fumo_desc.ToString()));
        }
        else
        {
            artifactLockBtnLabel.Refresh();
            attrObj.SetActive(true);
            unlockObj.SetActive(true);
            // The locked layout shows the unlock panel and the bonus panel, which holds the unlock
            // text set below.
            curProObj.SetActive(true);
            // Locked artifacts always use the first quality color.
            nameLevelTxt.color = ColorsFactory.GetInstance().sailorQualityColors[0];
            nameLevelTxt.text = GetArtifactName(info);
            if (knapsackLabel.text != null)
            {
                knapsackLabel.text = nullstring_;
            }
            if (artifactAttr != null)
            {
                attackTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetAttack());
                armorTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetArmor());
                hpTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetHp());
                hitTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetHit());
                dodgeTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetDodge());
                critTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetCritical());
                tenacityTxt.text = string.Format(ATTRI_FORMAT, artifactAttr.GetTenacity());
            }
            knapsackLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_btn_cost.ToString()), LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_desc.ToString()));
            string curProText = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock.ToString());

            curProTxt.text = curProText;
        }

        // Runs in both branches after curArtifactInfo_ and ballId_ have been set.
        RefreshCostInfo();
    }

    /// <summary>
    /// The localized template takes the artifact name as {0} and the level as {1}.
    /// </summary>
    private string GetArtifactNameWithLevel(int id, int level)
    {
        string baseText = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_level.ToString());

        baseText = string.Format(baseText, LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)), level.ToString());
        return baseText;

    }

    private string GetArtifactNameWithLevelFull(int id, int level)
    {
        string baseText = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_level_full.ToString());
        baseText = string.Format(baseText, LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)), level.ToString());
        return baseText;
    }

    /// <summary>
    /// This template takes only the artifact name, as {0}.
    /// </summary>
    private string GetArtifactNameByIsUnlock(int id)
    {
        string baseText = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_unlock.ToString());
        baseText = string.Format(baseText, LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)));
        return baseText;

    }

    private string GetArtifactNameWithMax(int id)
    {
        string baseText = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_name_with_max.ToString());
		BJDebug.Log(LanguageArtifactKey.artifact_name_with_max.ToString());
		BJDebug.Log (baseText);

        baseText = string.Format(baseText, LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(id)));
        return baseText;
    }

    /// <summary>
    /// Returns the plain localized name with no level, as used for locked artifacts.
    /// </summary>
    private string GetArtifactName(ArtifactInfo info)
    {
        string baseText = LanguageManager.GetInstance().GetText(GlobalConfig.GetArtifactName(info.GetId()).ToString());
        return baseText;
    }

    /// <summary>
    /// The property name is passed as both {0} and {2}, and the bonus value as {1}.
    /// </summary>
    private void ShowCurProValue(int ballId)
    {
        string curValue = CurLevelConfig_.GetCurProValue().ToString();
        string curInfo = LanguageManager.GetInstance().GetText(LanguageArtifactKey.attifact_ball_full.ToString());
        string curProperty = ArtifactManager.GetInstance().GetCurPropertyName(CurLevelConfig_.GetCurPro());
        curInfo = string.Format(curInfo, curProperty, curValue, curProperty);

        curProTxt.text = curInfo;
    }

    /// <summary>
    /// An artifact below the table's last level is never max. At that level all seven balls must
    /// hold nonzero experience, read at that same level. If the last level is 10 and ball 5 holds
    /// 0, the result is false.
    /// </summary>
    public bool IsArtifactMax(ArtifactInfo info, int ballId)
    {
        if (info.GetLevel() < ArtifactManager.GetInstance().GetHighestLevel())
        {
            return false;
        }

        ArtifactLevelConfig artifactLevelConfig = ArtifactManager.GetInstance().GetArtifactLevelConfig(info, ballId);

        for (int i = ArtifactUtility.BEGIN_ARTIFACT_BALLID; i < 8; i++)
        {
            if (info.GetExpByBallId(i, ArtifactManager.GetInstance().GetHighestLevel()) == 0)
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Locked artifacts show the unlock cost from ArtifactConfig; owned ones show the cost of the
	/// selected ball's level row.
	/// </summary>
	private void RefreshCostInfo()
	{
        RewardInfo costInfo = new RewardInfo();

        if (!ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
        {
            ArtifactConfig artifactConfig = ArtifactManager.GetInstance().GetArtifactConfig(curArtifactInfo_.GetId());
            costInfo = artifactConfig.GetCostInfo();

            List<KnapsackItem> items = new List<KnapsackItem>();
            items = costInfo.GetCostItems();
            KnapsackItem artifactCoin = null;
            // Coin appears as an extra item only when its cost is positive.
            if (artifactConfig.GetCostCoin() > 0)
            {
                artifactCoin = KnapsackItem.Create(KnapsackType.Coin, artifactConfig.GetCostCoin());
                items.Add(artifactCoin);
            }
            InitCostItems(items);

            // Removes the added coin entry once the slots are built, leaving the list returned by
            // GetCostItems as it was before.
            if (artifactCoin != null && items.Contains(artifactCoin))
            {
                items.Remove(artifactCoin);
            }
        }
        else
        {
            ArtifactLevelConfig config = ArtifactManager.GetInstance().GetArtifactLevelConfig(curArtifactInfo_, ballId_);
            costInfo = config.GetCostInfo();

            List<KnapsackItem> items = new List<KnapsackItem>();
            items = costInfo.GetCostItems();
            KnapsackItem artifactCoin = null;
            if (config.GetCostCoin() > 0)
            {
                artifactCoin = KnapsackItem.Create(KnapsackType.Coin, config.GetCostCoin());
                items.Add(artifactCoin);
            }
            InitCostItems(items);

            if (artifactCoin != null && items.Contains(artifactCoin))
            {
                items.Remove(artifactCoin);
            }
        }

    }

    /// <summary>
    /// DestroyImmediate removes the child at once. Destroy waits until the end of the frame, so
    /// childCount would never drop and the loop would not finish.
    /// </summary>
    private void ResetItems(GameObject obj)
    {
        while (obj.transform.childCount > 0)
        {
            DestroyImmediate(obj.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Item i goes into slots[i] after that slot is emptied, and every slot past the last item is
    /// emptied too. More items than slots throws IndexOutOfRangeException; null data leaves all
    /// slots untouched.
    /// </summary>
    private void InitCostItems(List<KnapsackItem> data)
    {
        if (data == null)
        {
            return;
        }
        int i = 0;
        foreach (KnapsackItem item in data)
        {
            ResetItems(slots[i]);
            StoryRewardController controller = StoryRewardController.Create(item);
            NGUIUtility.SetParent(controller.gameObject, slots[i].gameObject);
            i++;
        }
        for (; i < slots.Length; i++)
        {
            ResetItems(slots[i]);
        }

    }

}
