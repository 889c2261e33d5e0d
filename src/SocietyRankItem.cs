/*
 * Fills one row of the society ranking or search list from a SocietyRankInfo and offers two
 * actions on that society: view its details or ask to join. UpdateItem stores the society id that
 * both buttons read, so a press before any update sends nothing because the id is still empty.
 * Before any join request is sent, joining is checked locally against the player's level and
 * whether the player already belongs to a society.
 */
using UnityEngine;

public class SocietyRankItem : MonoBehaviour
{
    public UILabel labSocietyFame;
    public UILabel labSocietyRank;
    public UILabel labSocietyName;
    public UITexture texLogo;
    public GameObject btnSocietyView;
    public GameObject btnSocietyRequest;
    public GameObject kingView;

    public LanguageSocietyTextPair tagSocietyRank;
    public UILabel OwnerLabel;
    public UILabel CountLabel;
    public UILabel terrioryLabel;
    public LanguageSocietyTextPair tagSocietyView;
    public LanguageSocietyTextPair tagSocietyRequest;

    private string societyId_ = string.Empty;

    /// <summary>
    /// Caption and value separated by " : ".
    /// </summary>
    private const string STRING_FORMAT = "{0} : {1}";
    public void Awake()
    {
        UIEventListener.Get(btnSocietyView).onClick = OnViewClickEventHandler;
        UIEventListener.Get(btnSocietyRequest).onClick = OnRequestClickEventHandler;

        tagSocietyView.Refresh();
        tagSocietyRequest.Refresh();
    }

    public void UpdateItem(SocietyRankInfo data)
    {
        societyId_ = data.GetSocietyID();
        labSocietyFame.text = data.GetSocietyFame().ToString();
        SetRankLabel(data);
        labSocietyName.text = data.GetSocietyName();

        OwnerLabel.text = string.Format(STRING_FORMAT, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_owner_name.ToString()),
            data.GetSocietyLordName());
        // Member count is shown as current/max, e.g. 12 and 30 give "12/30".
        CountLabel.text = string.Format(STRING_FORMAT, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_counter_name.ToString()),
            data.GetSocietyMemberNum().ToString() + "/" + data.GetSocietyMaxNum().ToString());
        terrioryLabel.text = string.Format(STRING_FORMAT, LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_terriory.ToString()),
            data.GetChapterCount().ToString());
        int logo = data.GetSocietyLogo();
        var logoInfo = SailFactory.GetInstance().GetBadgePart(logo);
        // The texture and king marker are only updated when the badge part is found; with an
        // unknown logo id both keep whatever they showed before.
        if (logoInfo != null)
        {
            texLogo.mainTexture = Resources.Load(logoInfo.texturePath_) as Texture2D;
            if(data.IsKing() == true)
            {
                kingView.SetActive(true);
            }
            else
            {
                kingView.SetActive(false);
            }
        }
        // The row's GameObject is renamed to its rank, e.g. rank 3 gives "3".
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
        // time with a short tip and no request.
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
        // A negative rank shows the localized no-rank text; zero and positive ranks show the
        // number itself.
        RankStr = Rank < 0 ? LanguageManager.GetInstance().GetText("society_no_rank_tip") : Rank.ToString();
        labSocietyRank.text = RankStr;
    }
}
