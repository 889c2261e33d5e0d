/*
 * Shows one occupant slot of a society. Given lord info, it shows the player's name with stars,
 * icon and level. Given null, it shows an empty-slot panel whose text depends on whether the slot
 * is the lord's. Create builds the prefab under a parent and calls Refresh at once, so lordInfo_
 * is stored before RefreshPlayer or a tap reads it. Tapping opens member details only when a
 * player is present.
 */
using UnityEngine;

public class SocietyOccupyPlayerItem : MonoBehaviour
{
    public PlayerDetail detail;
    public NoPlayer noPlayer;

    private SocietyLordInfo lordInfo_;
    private bool isLord_ = false;
    private bool isInit_ = false;

    private const string LEVEL_FORMAT = "{0}{1}";

    public static SocietyOccupyPlayerItem Create(GameObject preItemObj, SocietyLordInfo lordInfo, Transform parent, bool isLord)
    {
        GameObject go = HTUtility.BuildPrefab(preItemObj, parent);
        SocietyOccupyPlayerItem item = go.GetComponent<SocietyOccupyPlayerItem>();
        item.Refresh(lordInfo, isLord);
        return item;
    }

    public void Refresh(SocietyLordInfo lordInfo, bool isLord)
    {
        lordInfo_ = lordInfo;
        isLord_ = isLord;
        if (lordInfo == null)
        {
            // Null lord info means an empty slot: the placeholder is shown, the detail panel is
            // hidden, and the lord or join text is refreshed according to isLord.
            noPlayer.obj.SetActive(true);
            detail.obj.SetActive(false);
            if (isLord_)
            {
                noPlayer.lordLabel.Refresh();
            }
            else
            {
                noPlayer.joinLabel.Refresh();
            }
        }
        else
        {
            noPlayer.obj.SetActive(false);
            detail.obj.SetActive(true);
            RefreshPlayer();
        }
    }

    public void SetWaitingLabel(bool isWait)
    {
        noPlayer.lbWaitfing.gameObject.SetActive(isWait);
    }

    /// <summary>
    /// Reads lordInfo_ without a null check, so it is only called after Refresh got a non-null
    /// lord. The level text is the localized label joined directly to the number, e.g. label L and
    /// level 12 give L12.
    /// </summary>
    public void RefreshPlayer()
    {
        GUIHelpManager.GetInstance().SetName(lordInfo_.GetName(), lordInfo_.GetStar(), detail.nameTrans, false);
        NGUIUtility.SetPlayerIcon(detail.iconTrans, lordInfo_.GetIcon(), false);
        detail.levelTxt.text = string.Format(LEVEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_level"), lordInfo_.GetLevel().ToString());
    }

    public void OnButtonDown(GameObject go)
    {
        if (lordInfo_ != null)
        {
            SocietyMemberDetailController.Create(lordInfo_);
        }
    }

    private void Start()
    {

    }

    [System.Serializable]
    public class PlayerDetail
    {
        public GameObject obj;
        public Transform iconTrans;
        public Transform nameTrans;
        public UILabel levelTxt; //等级
    }

    [System.Serializable]
    public class NoPlayer
    {
        public GameObject obj;
        public UILabel lbWaitfing;
        public LanguageSocietyTextPair joinLabel;
        public LanguageSocietyTextPair lordLabel;
    }
}
