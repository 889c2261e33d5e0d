/*
 * Fills a styled ranking row from a SocietyRankInfo. Ranks 1 to 3 get a medal, and every other
 * rank gets the numeric label. Awake localizes the caption labels, adds a colon to each, and hides
 * all three medals and the rank label, so UpdateItem only switches one on. The view and join
 * handlers follow the same rules as the plain ranking row.
 */
using UnityEngine;

public class SocietyRankItemUser : MonoBehaviour
{
    public UILabel labSocietyFame;
    public UILabel labSocietyRank;
    public UILabel labSocietyName;
    public UILabel labSocietyOwnerName;
    public UILabel labSocietyCounter;
    public UILabel labSocietyTerroiry;
    public UILabel labSocietyNameLabel;
    public UITexture texLogo;
    public GameObject btnSocietyView;
    public GameObject btnSocietyRequest;
    public GameObject kingView;

    public LanguageSocietyTextPair tagSocietyRank;
    public LanguageSocietyTextPair tagSocietyOwner;
    public LanguageSocietyTextPair tagSocietyCounter;
    public LanguageSocietyTextPair tagSocietyView;
    public LanguageSocietyTextPair tagSocietyRequest;
    public LanguageSocietyTextPair tagSocietyTerriory;

    public Transform championTrans;
    public Transform runnerUpTrans;
    public Transform thirdPlaceTrans;
    

    private string societyId_ = string.Empty;

    public void Awake()
    {
        tagSocietyOwner.Refresh();
        tagSocietyCounter.Refresh();
        tagSocietyTerriory.Refresh();

        // The colon is appended after Refresh, because Refresh sets the localized text it is added
        // to.
        tagSocietyOwner.label.text = tagSocietyOwner.label.text + ":";
        tagSocietyCounter.label.text = tagSocietyCounter.label.text + ":";
        tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ":";
        labSocietyNameLabel.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.dialog_society.ToString());

        //inite ranking label
        championTrans.gameObject.SetActive(false);
        runnerUpTrans.gameObject.SetActive(false);
        thirdPlaceTrans.gameObject.SetActive(false);
        labSocietyRank.gameObject.SetActive(false);
    }

    public void UpdateItem(SocietyRankInfo data)
    {
        int rank = data.GetSocietyRank();

        // Exactly one indicator is switched on per call, e.g. rank 2 shows the runner-up medal,
        // while rank 4 or -1 shows the text label that SetRankLabel fills.
        if (rank == 1)
        {
            championTrans.gameObject.SetActive(true);
            
        }
        else if (rank == 2)
        {
            runnerUpTrans.gameObject.SetActive(true);
        }
        else if (rank == 3)
        {
            thirdPlaceTrans.gameObject.SetActive(true);
        }
        else
        {
            labSocietyRank.gameObject.SetActive(true);
        }

        societyId_ = data.GetSocietyID();
        labSocietyFame.text = data.GetSocietyFame().ToString();
        SetRankLabel(data);
        // Unlike the plain row, values go into their own labels without a caption prefix, because
        // the captions were set once in Awake.
        labSocietyTerroiry.text = data.GetChapterCount().ToString();
        labSocietyName.text = data.GetSocietyName();
        labSocietyOwnerName.text = data.GetSocietyLordName();
        labSocietyCounter.text = data.GetSocietyMemberNum().ToString() + "/" + data.GetSocietyMaxNum().ToString();
        int logo = data.GetSocietyLogo();
        var logoInfo = SailFactory.GetInstance().GetBadgePart(logo);
        // Texture and king marker change only when the badge part for the logo id is found.
        if (logoInfo != null)
        {
            texLogo.mainTexture = Resources.Load(logoInfo.texturePath_) as Texture2D;
            if (data.IsKing() == true)
            {
                kingView.SetActive(true);
            }
            else
            {
                kingView.SetActive(false);
            }
        }
        gameObject.name = data.GetSocietyRank().ToString();
    }

    private void OnViewClickEventHandler(GameObject go)
    {
        if (societyId_ != null && societyId_ != string.Empty)
        {
            SocietyManager.GetInstance().PullOtherSocietyInfo(societyId_);
        }
    }

    private void OnRequestClickEventHandler(GameObject go)
    {
        // Join is refused below the configured entry level or while already in a society, each
        // with a short tip.
        if (PlayerInfo.GetInstance().GetLevel() < GlobalConfigManager.BaseLevelOfEnterSociety)
        {
            WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_society_no_enough_level"),
                GlobalConfigManager.BaseLevelOfEnterSociety));
            return;
        }

        if (SocietyManager.GetInstance().IsJoinSociety())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_has_society_tip"));
            return;
        }

        if (societyId_ != null && societyId_ != string.Empty)
        {
            SocietyManager.GetInstance().PullSocietyJoinInfo(societyId_);
        }
    }

    private void SetRankLabel(SocietyRankInfo data)
    {
        string RankStr = string.Empty;
        int Rank = data.GetSocietyRank();
        // Negative rank shows the localized no-rank text instead of a number.
        RankStr = Rank < 0 ? LanguageManager.GetInstance().GetText("society_no_rank_tip") : Rank.ToString();
        labSocietyRank.text = RankStr;
    }
}
