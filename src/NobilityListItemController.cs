/*
 * Builds one row of a nobility list from a prefab and fills it from a NobilityInfo. Create
 * instantiates the prefab, parents it, moves it on z and calls Init. Init sets localized captions,
 * highlights the row that matches the player's current nobility level, places up to three reward
 * amounts into fixed slots, and then refreshes the widget sequence. End detaches and destroys the
 * row.
 */
using UnityEngine;
using System.Collections.Generic;

public class NobilityListItemController : MonoBehaviour
{
    #region GUI

    private const string GUI_PATH = "GUI/Nobility/NobilityListItem";

    private const string CUR_SPRITE_BACKGROUND = "juwei_tiao_bg02";
    private const string LABEL_FORMAT = "{0}:";

    public Transform coinLabelTrans;
    public Transform reputeLabelTrans;
    public Transform nameLabelTrans;
    public GameObject reward1Obj;
    public GameObject reward2Obj;
    public GameObject reward3Obj;
    public Transform coinTrans;
    public Transform coinIconTrans;
    public Transform FameTrans;
    public Transform FameIconTrans;
    public Transform DiamenTrans;
    public Transform DiamenIconTrans;
    public Transform reputeTrans;
    public Transform nameTrans;

    public Transform backgroundTrans;

    public WidgetsSequence sequence;
    #endregion
    #region Logic

    NobilityInfo data_;
    List<KnapsackItem> rewardInfos_ = new List<KnapsackItem>();
    #endregion

    public NobilityListItemController()
    {
    }

    public static NobilityListItemController Create(NobilityInfo nobility, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        Vector3 position = obj.transform.localPosition;
        // Only z is changed after parenting, to -1 relative to the parent; the x and y left by
        // SetParent are kept.
        position.z = -1;
        obj.transform.localPosition = position;
        NobilityListItemController controller = obj.GetComponent<NobilityListItemController>();
        controller.Init(nobility);
        return controller;
    }

    public void Init(NobilityInfo nobility)
    {
        data_ = nobility;
        rewardInfos_ = data_.GetRewards();
        // This is a reference comparison with the manager's entry for the player's level, so only
        // an instance obtained from NobilityManager can be highlighted; Get returns null for an
        // unknown level, which matches no row.
        if (nobility == NobilityManager.GetInstance().Get(PlayerInfo.GetInstance().GetNobilityLevel()))
        {
            NGUIUtility.SetSprite(CUR_SPRITE_BACKGROUND, backgroundTrans);
        }
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_nobility_daily_coin")), coinLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_world_rank"), reputeLabelTrans);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_nobility")), nameLabelTrans);

        // Slots follow list position, not reward kind: index 0 fills the coin slot, 1 the fame
        // slot, and every later index writes to the third slot, each overwriting the previous one.
        // A zero amount leaves its slot unactivated without shifting the rest, so amounts [0, 5,
        // 3] activate only slots two and three.
        for (int i = 0; i < rewardInfos_.Count; i++)
        {
            if (rewardInfos_[i].GetNum() == 0) continue;
            KnapsackItemHelper helper = KnapsackItemHelper.Create(rewardInfos_[i]);
            if (i == 0)
            {
                reward1Obj.SetActive(true);
                NGUIUtility.SetSprite(helper.GetRewardIcon(), coinIconTrans);
                NGUIUtility.SetLabelText(rewardInfos_[i].GetNum().ToString(), coinTrans);
            }
            else if (i == 1)
            {
                reward2Obj.SetActive(true);
                NGUIUtility.SetSprite(helper.GetRewardIcon(), FameIconTrans);
                NGUIUtility.SetLabelText(rewardInfos_[i].GetNum().ToString(), FameTrans);
            }
            else
            {
                reward3Obj.SetActive(true);
                NGUIUtility.SetSprite(helper.GetRewardIcon(), DiamenIconTrans);
                NGUIUtility.SetLabelText(rewardInfos_[i].GetNum().ToString(), DiamenTrans);
            }
        }
        NGUIUtility.SetLabelText(data_.GetDisplayRank(), reputeTrans);
        NGUIUtility.SetLabelText(data_.GetLocalName(), nameTrans);

        NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().GetNobilityColor(data_.GetLevel()), nameTrans);
        // Runs last, after the slots are activated and every label is filled, so it works on the
        // row's final content.
        sequence.Refresh();
    }

    public NobilityInfo GetData()
    {
        return data_;
    }

    public void End()
    {
        // Detaching first removes the row from its parent's children at once, because Destroy
        // takes effect only at the end of the frame.
        this.transform.parent = null;
        Destroy(this.gameObject);
    }
}
