/*
 * Shows the outcome of a played maze run each time it is enabled. SetReward stores the reward JSON
 * before activating the object, so OnEnable can read it. OnEnable clears the saved run, picks the
 * win or lose sound, title and light from MazeManager.IsPass, fills the sailor, elapsed time and
 * coin and exp totals from MazeManager, then places extra items in up to six slots. Closing, by
 * button or BackEnd, resets MazeManager's run state and calls SceneToShipOutSide.
 */
using UnityEngine;

public class UIMazeResultPanel : SweepBasic
{
    #region reward content

    public UnityEngine.GameObject btnReturn;
    public UnityEngine.GameObject[] iconArray;
    public MiniJson.JsonValue jReward;

    #endregion

    // 三个 Label 依序对应左、中、右
    // 左边显示时间
    public UILabel labResultTime;
    // 中间显示金币
    public UILabel labMoney;
    // 右边显示经验
    public UILabel labExp;

    // 底部海贼信息
    public UILabel labSailorName;
    public UILabel labLv;

    public UILabel tagTotalTime;
    public UILabel tagCoin;
    public UILabel tagExp;

    public UISprite icon;

    public Transform successLight;
    public Transform failLight;

    private int curIndex = -1;
    private const int MAX_LABEL = 3;
    private const int MAX_SLOT = 6;

    private const string SUCCESS_NAME = "mazeSuccess";
    private const string FAIL_NAME = "mazeFail";

    public void SetReward(MiniJson.JsonValue reward)
    {
        jReward = reward;
        gameObject.SetActive(true);
    }

    public override void Awake()
    {
        UIEventListener.Get(btnReturn).onClick = OnClose;
        tagTotalTime.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_total_time_tag.ToString());
        tagCoin.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sweep_get_coin.ToString());
        tagExp.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sweep_get_exp.ToString());
    }

    /// <summary>
    /// Awake is overridden without calling the base, so the base Awake runs here, just before the
    /// base Start.
    /// </summary>
    public override void Start()
    {
        base.Awake();
        base.Start();
    }

    void OnEnable()
    {
        MazeManager.Instance.Doc.Empty();
        if (MazeManager.Instance.IsPass)
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
            NGUIUtility.SetSprite(SUCCESS_NAME, titleTrans);

            // The inherited titleLightTrans field is pointed at whichever light is shown.
            titleLightTrans = successLight;

            NGUITools.SetActive(successLight.gameObject, true);
            NGUITools.SetActive(failLight.gameObject, false);
        }
        else
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
            NGUIUtility.SetSprite(FAIL_NAME, titleTrans);

            titleLightTrans = failLight;

            NGUITools.SetActive(successLight.gameObject, false);
            NGUITools.SetActive(failLight.gameObject, true);
        }
        if (wordsShift != null)
        {
            wordsShift.Refresh();
        }
        long sailorID = MazeManager.Instance.CurSailorID;
        // CurSailorID must be a key of MazeManager.Sailors, or the indexer throws.
        SailorInfo tempInfo = MazeManager.Instance.Sailors[sailorID];
        SailorInfo realInfo = SailorTokenManager.GetInstance().GetSailorByID(tempInfo.GetID());
        // 底部海贼信息
        labSailorName.text = realInfo.GetLocalName();
        //品质改色
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[tempInfo.GetStar()], this.labSailorName.gameObject.transform);
        labLv.text = tempInfo.GetLevel().ToString();


        // 时间计算：总时-剩余时间
        labResultTime.text = MazeManager.Instance.TimeToString(MazeManager.Instance.CurConfig.TimeLimit - MazeManager.Instance.tickTime);
        // 海贼图片
        NGUIUtility.SetPlayerIcon(icon.transform, realInfo.GetIcon(), false);
        // 金币
        labMoney.text = MazeManager.Instance.totalCoin.ToString();
        // 经验
        labExp.text = MazeManager.Instance.totalExp.ToString();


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

    }

    private void AddRewardSlot(KnapsackItem k)
    {
        // Slots fill from index 0; with MAX_SLOT 6 a seventh item finds curIndex at 5, fails the
        // check and is only logged.
        if (curIndex + 1 >= MAX_SLOT)
        {
            BJDebug.Log("[UIMazeResultPanel] out of range slot");
            return;
        }
    
        curIndex++;

        GUIHelpManager.GetInstance().CreateKnapsackInfoItem(k, iconArray[curIndex]);
    }

    public override void BackEnd()
    {
        OnClose(null);
    }


    public void OnClose(GameObject go)
    {
        // Resets the run state shared through MazeManager before leaving, so the next maze panel
        // starts with no selected sailor or maze and zero totals.
        MazeManager.Instance.CurSailorID = -1;
        MazeManager.Instance.CurMazeID = -1;
        MazeManager.Instance.totalCoin = 0;
        MazeManager.Instance.totalExp = 0;
        MazeManager.Instance.totalMat = 0;
        GameManager.GetInstance().SceneToShipOutSide();
    }
   
}
