/*
 * Shows the result of a sweep. Create instantiates the prefab from Resources; for an active prefab
 * Unity runs Awake during Instantiate, so the tag labels are set before SetReward stores the reply
 * and callback and calls Init. Init clears the saved run, plays the win sound and fills the
 * sailor's name, quality colour, level and icon. It first shows MazeManager's coin and exp totals,
 * then, if a reply is present, places extra items in up to six slots and replaces the totals with
 * the reply's own amounts. OnClose runs the callback before closing the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMazeSweepResultPanel : SweepBasic
{
    #region reward content

    public UnityEngine.GameObject btnReturn;
    public UnityEngine.GameObject[] iconArray;
    public MiniJson.JsonValue jReward;

    #endregion

    // 三个 Label 依序对应左、中、右
    // 中间显示金币
    public UILabel labMoney;
    // 右边显示经验
    public UILabel labExp;
    // 底部海贼信息
    public UILabel labSailorName;
    public UILabel labLv;
    public UILabel labReturn;

    public UILabel tagTotalCoin;
    public UILabel tagTotalExp;

    public Transform iconTrans;

    private int curIndex = -1;
    private const int MAX_LABEL = 3;
    private const int MAX_SLOT = 6;


    static string GUI_PATH = "Maze/Prefabs/UIMazeSweepResultPanel";

    public Transform sailorProgressLabelTrans;
    public UISlider sailorProgress;


    public static UIMazeSweepResultPanel Create(MiniJson.JsonValue reward, SystemDelegate.GoDelegate callFun)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        UIMazeSweepResultPanel controller = go.GetComponent<UIMazeSweepResultPanel>();

        controller.SetReward(reward, callFun);

        return controller;
    }

    private SystemDelegate.GoDelegate callFun_;

    private void SetReward(MiniJson.JsonValue reward, SystemDelegate.GoDelegate callFun)
    {
        jReward = reward;
        callFun_ = callFun;
        Init();
    }

    public override void Awake()
    {
        labReturn.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.basic_return.ToString());
        tagTotalCoin.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sweep_get_coin.ToString());
        tagTotalExp.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sweep_get_exp.ToString());
        base.Awake();
    }

    private void Init()
    {
        if (wordsShift != null)
        {
            wordsShift.Refresh();
        }
        MazeManager.Instance.Doc.Empty();
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);

        long sailorID = MazeManager.Instance.CurSailorID;
        // CurSailorID, set by the maze panel's selection, must be a key of MazeManager.Sailors or
        // the indexer throws.
        SailorInfo tempInfo = MazeManager.Instance.Sailors[sailorID];
        SailorInfo realInfo = SailorTokenManager.GetInstance().GetSailorByID(tempInfo.GetID());

        // 底部海贼信息
        labSailorName.text = realInfo.GetLocalName();
        //品质改色
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[tempInfo.GetStar()], this.labSailorName.gameObject.transform);
        labLv.text = tempInfo.GetLevel().ToString();

        // 海贼图片
        NGUIUtility.SetPlayerIcon(iconTrans, realInfo.GetIcon(), false);

        // 金币显示
        labMoney.text = MazeManager.Instance.totalCoin.ToString();

        // 经验显示
        labExp.text = MazeManager.Instance.totalExp.ToString();

        // Without a reply the totals from MazeManager stay on screen and InitData is skipped.
        if (jReward == null) return;
        RewardInfo reward = new RewardInfo();
        reward.Init(jReward);

        if (reward == null) return;

        curIndex = -1;

        // 额外掉落
        if (reward.HasExtraItems())
        {
            foreach (KnapsackItem k in reward.GetItems())
            {
                AddRewardSlot(k);
            }
        }
        // Replaces the coin and exp shown above with the addCoin and addSailorExp amounts from
        // this sweep.
        InitData();
    }
    /// <summary>
    /// The slider shows progress within the current level as (exp - prevExp) / (nextExp - prevExp);
    /// e.g. prev 100, next 300 and exp 250 give 0.75 and the label 250/300. A nextExp of 0 or less
    /// shows an empty bar and exp/Max.
    /// </summary>
    public void InitProgress()
    {
        Dictionary<long, SailorInfo> sailors = MazeManager.Instance.Sailors;
        SailorInfo data = sailors[MazeManager.Instance.CurSailorID];

        this.sailorProgress.sliderValue = data.GetNextExp() > 0 ? 1f * (data.GetExp() - data.GetPrevExp()) / (1f * (data.GetNextExp() - data.GetPrevExp())) : 0;
        if (data.GetNextExp() > 0)
        {
            NGUIUtility.SetLabelText(data.GetExp() + "/" + data.GetNextExp(), sailorProgressLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(data.GetExp() + "/Max", sailorProgressLabelTrans);
        }
    }
    //刷新数据
    private void InitData()
    {
        labMoney.text = (jReward.Get("addCoin").GetInt()).ToString();
        labExp.text = (jReward.Get("addSailorExp").GetInt()).ToString();
    }

    private void AddRewardSlot(KnapsackItem k)
    {
        // Same six-slot limit as the play result panel: items after the sixth are logged and
        // dropped.
        if (curIndex + 1 >= MAX_SLOT)
        {
            BJDebug.Log("[UIMazeSweepResultPanel] out of range slot");
            return;
        }
        curIndex++;

        GUIHelpManager.GetInstance().CreateKnapsackInfoItem(k, iconArray[curIndex]);
    }

    public void OnClose()
    {
        // The callback, which the maze panel uses to re-run InitUI, runs before the panel closes.
        if(callFun_!=null)
        {
            callFun_(gameObject);
        }
        // With more than two UIs counted, the panel ends through EndWithMask, otherwise through
        // End.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
    }
}
