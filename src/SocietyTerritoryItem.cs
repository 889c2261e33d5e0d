/*
 * One row in the territory panel. Create adds a copy of the prefab under the parent and runs Init,
 * which fills the chapter name and bonus text and sets up the reward controls. The reward controls
 * depend on whether the society can still occupy and whether the reward was taken. Init also fills
 * the member slots and reward icons. The fetch flow checks the page's remaining count, the
 * player's devotion and coin headroom before sending the request. A success marks the reward taken
 * and lowers the page's count. SetTerritoryPage must be called before the reward button can be
 * pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;

public class SocietyTerritoryItem : MonoBehaviour
{
    private const int MAX_SIZE = 4;

    public GameObject preRewardObj;

    public UILabel storyNameLabel;

    public LanguageSocietyTextPair produceIntroLabel;

    public GameObject rewardBtnObj;

    public GameObject fetchedBtnObj;

    public GameObject permitRewardSide;

    public LanguageSocietyTextPair fetchedLabel;

    public LanguageSocietyTextPair noAvailLabel;

    public LanguageSocietyTextPair fetchLabel;

    public UILabel societyAdd;

    public GameObject[] rewardObjs = new GameObject[MAX_SIZE];

    public OccupyLogItem.MemberSide[] members;

    public string selfBgName;

    private SocietyTerritoryInfo territoryInfo_;

    private SocietyTerritoryPanel page_;

    private bool canOccupy_;

    public static SocietyTerritoryItem Create(GameObject preObj, GameObject parent, SocietyTerritoryInfo territoryInfo, bool canOccupy)
    {
        GameObject gameObject = NGUITools.AddChild(parent, preObj);
        SocietyTerritoryItem component = gameObject.GetComponent<SocietyTerritoryItem>();
        component.Init(territoryInfo, canOccupy);
        return component;
    }

    private void Init(SocietyTerritoryInfo territoryInfo, bool canOccupy)
    {
        this.territoryInfo_ = territoryInfo;
        this.canOccupy_ = canOccupy;
        this.storyNameLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(this.territoryInfo_.GetChapterId()));
        this.produceIntroLabel.Refresh();
        this.fetchLabel.Refresh();
        this.fetchedLabel.Refresh();
        string text = string.Format(LanguageManager.GetInstance().GetText("dialog_society_occupy_add"), GlobalConfigManager.AdditionExpRatioOfStory, GlobalConfigManager.AdditionCoinRatioOfStory);
        // The localized template is filled with the experience and coin ratios, then its escape
        // sequences are turned into real characters.
        this.societyAdd.text = MiniJson.JsonUtility.UnEscapeJavascriptString(text);
        // While the chapter can be occupied the whole reward side is hidden; otherwise either the
        // fetch button or the fetched marker shows.
        if (this.canOccupy_)
        {
            this.permitRewardSide.SetActive(false);
        }
        else
        {
            this.permitRewardSide.SetActive(true);
            if (this.territoryInfo_.IsReceived())
            {
                this.fetchedBtnObj.SetActive(true);
                this.rewardBtnObj.SetActive(false);
            }
            else
            {
                this.fetchedBtnObj.SetActive(false);
                this.rewardBtnObj.SetActive(true);
                // The click handler is only attached while the reward is unclaimed.
                UIEventListener.Get(this.rewardBtnObj).onClick = new UIEventListener.VoidDelegate(this.OnFetchReward);
            }
        }
        this.RefreshMembers();
        GUIHelpManager.GetInstance().CreateTaskRewards(territoryInfo.GetReward(), this.rewardObjs, this.preRewardObj, true);
    }

    public void SetTerritoryPage(SocietyTerritoryPanel page)
    {
        this.page_ = page;
    }

    public void NoAvailCount()
    {
        // Only rows that still show the fetch button are switched, to the fetched marker with the
        // no-count text, once the page has no fetches left.
        if (!this.canOccupy_ && !this.fetchedBtnObj.active)
        {
            this.fetchedBtnObj.SetActive(true);
            this.rewardBtnObj.SetActive(false);
            this.noAvailLabel.Refresh();
        }
    }

    private void RefreshMembers()
    {
        List<SocietyLordInfo> members = this.territoryInfo_.GetMembers();
        for (int i = 0; i < this.members.Length; i++)
        {
            OccupyLogItem.MemberSide memberSide = this.members[i];
            // Slots past the member count are hidden, and members past the slot count are not
            // shown; with 4 slots and 2 members, slots 2 and 3 are hidden.
            if (i >= members.Count)
            {
                memberSide.infoObj.SetActive(false);
            }
            else
            {
                SocietyLordInfo societyLordInfo = members[i];
                GUIHelpManager.GetInstance().SetName(societyLordInfo.GetName(), societyLordInfo.GetNobility(), memberSide.name.transform, false);
                GUIHelpManager.GetInstance().SetIcon(societyLordInfo.GetIcon(), memberSide.icon, false);
                memberSide.lbLv.text = string.Format("{0}{1}", LanguageManager.GetInstance().GetText("dialog_label_level"), societyLordInfo.GetLevel());
            }
        }
    }

    private void OnFetchReward(GameObject go)
    {
        // The checks run in order: remaining fetch count, then devotion against the configured
        // cost, then coin overflow.
        if (!this.page_.hasAvailCount())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_no_avail_fetch_count.ToString()));
            return;
        }
        if (SocietyManager.GetInstance().GetMyDevote() < GlobalConfigManager.ConsumeDevoteNumber)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.get_territory_reward_no_enough_contribution.ToString()));
            return;
        }
        RewardInfo reward = this.territoryInfo_.GetReward();
        int coin = reward.GetCoin();
        // A reward with no coin skips the overflow warning; otherwise confirming the dialog sends
        // the same request.
        if (coin > 0 && PlayerInfo.GetInstance().IsCoinWillFull(coin))
        {
            ConfirmDlg.CreateConfirm(new UIEventListener.VoidDelegate(this.RequestFetchReward), null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"), true);
            return;
        }
        this.RequestFetchReward(gameObject);
    }

    private void RequestFetchReward(GameObject go)
    {
        SocketNetCommand socketNetCommand = new SocketNetCommand(this, NetProtocol.ON_SOCIETY_GET_TERRITORY_REWARD, new CSharpCallbackFun(this.OnFetchRewardSuccess), new CSharpCallbackFun(this.OnFetchRewardFail));
        socketNetCommand.AddField("chapterId", this.territoryInfo_.GetChapterId());
        SocketManager.GetInstance().Send(socketNetCommand);
    }

    private void OnFetchRewardSuccess(JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        // The local flag is updated so the row stays in the fetched state if it is drawn again,
        // and the page's count drops by one.
        this.territoryInfo_.SetReceived(true);
        this.fetchedBtnObj.SetActive(true);
        this.rewardBtnObj.SetActive(false);
        this.page_.DecAvailCount();
    }

    private void OnFetchRewardFail(JsonValue json)
    {
        int statusCode = NetUtility.GetStatusCode(json);
        if (statusCode == NetStatusCode.SOCIETY_REWARD_OVER_MAX)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_no_avail_fetch_count.ToString()));
        }
        else if (statusCode == 1055)
        {
            // Code 1055 shows the same tip as the local devotion check.
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.get_territory_reward_no_enough_contribution.ToString()));
        }
        else if (statusCode == NetStatusCode.SOCIETY_REWARD_HAS_GOT)
        {
            // The server reports the reward as already taken, so the local state is brought in
            // line with it.
            this.territoryInfo_.SetReceived(true);
            this.fetchedBtnObj.SetActive(true);
            this.rewardBtnObj.SetActive(false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_has_got_reward.ToString()));
        }
        else if (statusCode == NetStatusCode.SOCIETY_REWARD_NOT_FETCH_TIME)
        {
            // Outside the fetch time the whole reward side is hidden; codes not listed here are
            // silent.
            this.permitRewardSide.SetActive(false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_not_in_fetch_time.ToString()));
        }
    }
}
