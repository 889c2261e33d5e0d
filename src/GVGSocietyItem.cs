/*
 * Fills one row of a GVG match log. UpdateItem takes a GVGSocietyLogInfo, puts its Myself side in
 * the left cell and its Enemy side in the right cell, and shows cup, stage and group from the
 * Myself side. When GVGManager reports the player as joined, it also fills up to MAX_SLOT reward
 * slots from the log's rewards. OnRequeset starts a replay: it first looks for a log cached under
 * the left side's LogId, and if none is found it requests one over the socket and caches the
 * reply. ReplayImpl then reads the cached copy and loads a battle scene built from it.
 */
using UnityEngine;
using System;
using System.IO;

public class GVGSocietyItem : MonoBehaviour
{
    /// <summary>
    /// Caps how many reward icons AddRewardSlot places, matching the size of slotObjs; any items
    /// past this count are logged and dropped.
    /// </summary>
    private const int MAX_SLOT = 4;
    /// <summary>
    /// Formats an item count for its icon, so a count of 3 is shown as "x3".
    /// </summary>
    private static string NUM_FORMAT = "x{0}";
    private static string SLOT_LABEL = "x{0}";

    [Serializable]
    public class UIGVGSocietyItemCell
    {
        public UILabel areaNameLabel;
        public UILabel societyNameLabel;
        public UILabel resultLabel;
        public Transform anchorStatue;
        private const string ATTACK_NAME = "gong";
        private const string DEFEND_NAME = "fang";

        /// <summary>
        /// Write-only: true puts the ATTACK_NAME sprite on anchorStatue and false puts the
        /// DEFEND_NAME sprite there.
        /// </summary>
        public bool IsAttack
        {
            set
            {
                if (value)
                {
                    NGUIUtility.SetSprite(ATTACK_NAME, anchorStatue);
                }
                else
                {
                    NGUIUtility.SetSprite(DEFEND_NAME, anchorStatue);
                }
            }
        }
        /// <summary>
        /// Write-only: picks the localized win or lose text for this side's result label.
        /// </summary>
        public bool IsWinner
        {
            set
            {
                if (value)
                {
                    resultLabel.text = LanguageManager.GetInstance().GetText("dialog_win_label");
                }
                else
                {
                    resultLabel.text = LanguageManager.GetInstance().GetText("dialog_lose_label");
                }
            }
        }

        /// <summary>
        /// Both labels fill the same normal_format template, with a localized caption as the first
        /// argument and the value as the second, so the layout of the final text depends on that
        /// template.
        /// </summary>
        public void SetName(string name, string areaName)
        {
            societyNameLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.normal_format.ToString()), LanguageManager.GetInstance().GetText("dialog_label_union_chat"), name);
            areaNameLabel.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.normal_format.ToString()), LanguageManager.GetInstance().GetText("arena_info_area"), areaName);
        }

    }
    public GVGSocietyItem.UIGVGSocietyItemCell left;
    public GVGSocietyItem.UIGVGSocietyItemCell right;
    public LanguageGVGTextPair lbVideo;
    public LanguageGVGTextPair lbReward;
    public UILabel lbCup;
    public UILabel lbGroup;
    public GameObject[] slotObjs = new GameObject[MAX_SLOT];
    public GameObject rewardObj;
    public GameObject preItem;

    /// <summary>
    /// Number of reward slots already filled; AddRewardSlot uses it as the next slot index and adds
    /// one for each item it places.
    /// </summary>
    int currentSloatIndex_;
    RewardInfo reward_;
    GVGSocietyItemInfo leftInfo_;
    GVGSocietyItemInfo rightInfo_;
    GVGSocietyLogInfo logInfo_;
    int cup_;
    int stage_;
    int group_;
    int index_;
    UIEventListener.VoidDelegate getRewardFun_;

    /// <summary>
    /// logInfo_ has to be set before the two sides are read from it. Cup, stage and group are taken
    /// from the Myself side only.
    /// </summary>
    public void UpdateItem(GVGSocietyLogInfo info, int index, UIEventListener.VoidDelegate getRewardFun)
    {
        getRewardFun_ = getRewardFun;
        index_ = index;
        lbVideo.Refresh();
        lbReward.Refresh();

        logInfo_ = info;
        leftInfo_ = logInfo_.Myself;
        rightInfo_ = logInfo_.Enemy;
        cup_ = leftInfo_.Cup;
        stage_ = leftInfo_.Stage;
        group_ = leftInfo_.Group;
        left.SetName(leftInfo_.Name, leftInfo_.AreaName);
        left.IsAttack = leftInfo_.RoleType;
        left.IsWinner = leftInfo_.IsWinner;
        right.SetName(rightInfo_.Name, rightInfo_.AreaName);
        right.IsAttack = rightInfo_.RoleType;
        right.IsWinner = rightInfo_.IsWinner;
        lbCup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_cup_title.ToString()),
                                 cup_);
        // Two-step lookup: the gvg_stage template is filled with the stage number, and the
        // resulting string is then looked up again as a text key to get the stage name that is
        // shown.
        string groupString = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_stage.ToString()),
                                          stage_);
        groupString = LanguageManager.GetInstance().GetText(groupString);
        lbGroup.text = string.Format(LanguageManager.GetInstance().GetText(LanguageGVGKey.gvg_stage_group.ToString()),
                                      groupString, group_);
        // When the player has not joined, the reward section is left untouched, so rewardObj keeps
        // whatever active state it already had.
        if (GVGManager.GetInstance().GetJoinStatus())
        {
            reward_ = logInfo_.Rewards;
            if (reward_.HasExtraItems())
            {
                NGUITools.SetActive(rewardObj, true);
                if (reward_.HasExtraItems())
                {
                    foreach (KnapsackItem item in reward_.GetItems())
                    {
                        AddRewardSlot(item);
                    }
                }
            }
            else
            {
                NGUITools.SetActive(rewardObj, false);
            }
        }
    }

    /// <summary>
    /// Places a reward icon for one item in the next free slot, cloning it from preItem and
    /// labelling it with the item count.
    /// </summary>
    void AddRewardSlot(KnapsackItem k)
    {
        if (currentSloatIndex_ >= MAX_SLOT)
        {
            BJDebug.Log("[GVGSocietyItem] out of range slot");
            return;
        }
        // The template is switched on only around the clone call and switched off right after, so
        // it stays hidden between calls.
        preItem.active = true;
        StoryRewardController pro = StoryRewardController.CreateByPrefab(preItem, k, false);
        NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, k.GetNum()), pro.numTrans);
        NGUIUtility.SetParent(pro.gameObject, slotObjs[currentSloatIndex_].gameObject);
        preItem.active = false;
        currentSloatIndex_++;
    }

    /// <summary>
    /// Looks up the cache by the LogId as a string. When nothing is cached, it sends the numeric id
    /// as "logId" and waits for one of the callbacks. A failed request does nothing.
    /// </summary>
    void OnRequeset()
    {
        MiniJson.JsonValue loadJson = GVGManager.GetInstance().LoadGVGLog(leftInfo_.LogId.ToString());
        if(loadJson == null)
        {
            SocketNetCommand command = new SocketNetCommand(this, NetProtocol.ON_GVG_MY_SOCIETY_LOG, new CSharpCallbackFun(OnRequestSuccess), new CSharpCallbackFun(OnRequestFail));
            command.AddField("logId", leftInfo_.LogId);
            SocketManager.GetInstance().Send(command);
        }
        else
        {
            ReplayImpl();
        }

    }
    void OnRequestSuccess(MiniJson.JsonValue json)
    {
        // The reply must be saved first because ReplayImpl reads the log back from the cache, not
        // from this reply.
        SaveLogToLocal(json);
        ReplayImpl();
    }
    void OnRequestFail(MiniJson.JsonValue json)
    {
    }
    //保存日志
    void SaveLogToLocal(MiniJson.JsonValue logJson)
    {
        // Null or JSON-null replies are not stored, so the ReplayImpl call that follows finds
        // nothing and shows the replay-fail tip.
        if (logJson == null || logJson.IsNull())
        {
            return;
        }
        GVGManager.GetInstance().SaveGVGLog(this.leftInfo_.LogId.ToString(), logJson);
    }
    //播放日志
    void ReplayImpl()
    {
        // Any exception during loading or parsing is only logged and then handled like missing
        // data, so each failure ends with the same replay-fail tip.
        MiniJson.JsonValue loadJson = null;
        try
        {
            loadJson = GVGManager.GetInstance().LoadGVGLog(leftInfo_.LogId.ToString());
        }
        catch (System.Exception e)
        {
            BJDebug.Log("Exception" + e.ToString());
        }
        if (loadJson == null || loadJson.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }
        MiniJson.JsonValue temp = null;
        try
        {
            // The cached record keeps the battle under "log" as a JSON string, which is parsed
            // again here into an object.
            temp = MiniJson.JsonUtility.ToObjectFromJS(loadJson.Get("log").GetString());
        }
        catch (System.Exception e)
        {
            BJDebug.Log("Exception" + e.ToString());
        }
        if (temp == null || temp.IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_info_replay_fail"));
            return;
        }

        // Outside a running guide, sets a GVGLivePage that opens tab index 2 as the steps page.
        // During a guide, the steps page is left unchanged.
        if (!GuideManager.GetInstance().IsWorking())
        {
            SessionManager.GetInstance().SetStepsPage(new GVGLivePage(2));
        }

        // face is 0 when the left side attacked and 1 when it defended; the wrapped battle data is
        // built from it.
        int face = leftInfo_.RoleType ? 0 : 1;
        MiniJson.JsonValue battleInfoJson = BattleGVGController.Wrap(temp, face);

        // The scene name comes from the integer scene id inside the wrapped battleInfo.
        string sceneName = BattleSceneFactory.GetSceneName(battleInfoJson.Get("battleInfo").Get("scene").GetInt());
        BattleScene scene = new BattleScene(battleInfoJson, sceneName);
        HTSceneManager.GetInstance().LoadScene(scene);
    }
}
