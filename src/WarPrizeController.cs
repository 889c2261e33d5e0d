/*
 * Builds the concrete result panel from the GUI_PATH prefab. Create instantiates the prefab, and
 * Init stores the outcome, reward, star count and chapterId_ before running the base setup and
 * InitGUI. InitGUI fills the reward grid, chooses between the Next and Again buttons, starts the
 * experience animation on a win, and starts the star chain. That chain runs InitStar, AddStart,
 * DoAnim, ActionFinish and StarFinish, then back to InitStar, until starCount_ stars are placed.
 * chapterId_ is compared against story ids; OnAgain retries it, and OnNext advances it through
 * GetNextStoryId.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WarPrizeController : WarPrizeBaseController
{
    private const string GUI_PATH = "GUI/Warfare/WarPrizePanel";
    private const int MAX_SLOT = 6;
    private const int MAX_LABEL = 4;
    private const string LABEL_FORMAT = "{0}:";
    private const string LABEL_NAME = "Label";
    private const string VALUE_NAME = "Value";

    public Transform     shineTrans;

    public GameObject    addExpObj;
    public GameObject    startItemObj;
    public GameObject    starContentObj;
    public GameObject    rewardObj;

    public Transform     starPoint;

    private int                 currentLabelIndex_ = 0;            //当前战利品属性索引
    private bool                isWin_ = false;                   //战斗是否获胜
    private RewardInfo          reward_ = null;                    //奖励信息封装类
    /// <summary>
    /// Also the index into starPointObjs for the next star, so starCount_ above 3 would index past
    /// the array.
    /// </summary>
    private int                 curentStarIndex_ = 0;             //当前星星多少个
    private int                 starCount_ = 0;
    /// <summary>
    /// The star currently animating. Each AddStart replaces it, so the tween callbacks always act
    /// on the newest star.
    /// </summary>
    private GameObject          starObj;
    private int                 chapterId_;

    /// <summary>
    /// Target slots for the stars; each star flies from starPoint to the slot at its index.
    /// </summary>
    public GameObject[]         starPointObjs = new GameObject[3];

    public static WarPrizeController Create(bool isWin, RewardInfo reward, int star = 0, int chapterId = 1)
    {
        return Create(isWin, reward, false, star, chapterId);
    }

    /// <summary>
    /// The prefab's root must carry a WarPrizeController, otherwise component is null and Init
    /// throws.
    /// </summary>
    public static WarPrizeController Create(bool isWin, RewardInfo reward, bool isQuickBattle,int star = 0, int chapterId = 1)
    {
        GameObject original = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        WarPrizeController component = original.GetComponent<WarPrizeController>();
        component.Init(isWin, reward, isQuickBattle, star, chapterId);
        return component;
    }

    /// <summary>
    /// Fields are set first because base Init and InitGUI both read them.
    /// </summary>
    public void Init(bool isWin, RewardInfo reward, bool isQuickBattle, int star, int chapterId)
    {
        isWin_ = isWin;
        reward_ = reward;
        starCount_ = star;
        chapterId_ = chapterId;
        BJDebug.Log("chapterId_:" + chapterId_);

        Init(isWin, isQuickBattle);
        InitGUI();
    }

    protected override void Init(bool isWin, bool isQuickBattle)
    {
        base.Init(isWin, isQuickBattle);
    }

    private void InitGUI()
    {

        //金钱
        if (reward_.GetCoin() > 0)
        {
            KnapsackItem knapsackItem = new KnapsackItem();
            knapsackItem.SetItemType(KnapsackType.Coin);
            knapsackItem.SetNum(reward_.GetCoin());
            AddReward(knapsackItem);//添加到奖励栏
        }

        //物品
        if (reward_.HasExtraItems())
        {
            foreach (KnapsackItem ki in reward_.GetItems())
            {
                AddReward(ki);
            }
        }
        // Runs once after every reward clone has been parented, so the grid lays out all entries
        // together.
        uiGrid.Reposition();

        NGUITools.SetActive(replayObj, true);
        NGUITools.SetActive(closeObj, true);
        // This is the loss default; the win branch below overwrites againObj.
        NGUITools.SetActive(againObj, !isWin_);
        NGUITools.SetActive(starContentObj, isWin_);

        if(isWin_)
        {

            AddExpAnim(reward_);

            //是否胜利音乐
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
            // Next shows while the next story is not yet passed, and Again shows once it is. For
            // example, with a player story id of 12 and a next id of 11, 12 > 11 makes it passed,
            // so Again is shown.
            NGUITools.SetActive(nextObj, !IsPassedTheStory(GetNextStoryId()));
            NGUITools.SetActive(againObj, IsPassedTheStory(GetNextStoryId()));
            // On the chapter's last story, IsLastStory is true. Outside the IxsaVik platform this
            // always hides Next and shows Again; on that platform Again shows only if the next
            // story is already passed.
            if (IsLastStory())
            {
                if (GamePlatform.GetInstance().IsIxsaVikPlatform())
                {
                    if (IsPassedTheStory(GetNextStoryId()))
                    {
                        NGUITools.SetActive(nextObj, !IsLastStory());
                        NGUITools.SetActive(againObj, IsLastStory());
                    }
                    else
                    {
                        NGUITools.SetActive(nextObj, false);
                        NGUITools.SetActive(againObj, false);
                    }
                }
                else
                {
                    NGUITools.SetActive(nextObj, !IsLastStory());
                    NGUITools.SetActive(againObj, IsLastStory()); 
                }
            }

            Debug.Log("level----------:" + PlayerInfo.GetInstance().GetLevel());
			// At player level 3 or below, Next is hidden whatever the branches above chose.
			if (PlayerInfo.GetInstance().GetLevel() <= 3)
            {
				NGUITools.SetActive(nextObj, false); 
			}
        }
        else
        {
            addExpObj.SetActive(false);
            NGUITools.SetActive(nextObj, false);
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);

        }

        //星数
        StartCoroutine(InitStar(1));
    }

    //重生
    public override void OnAgain(GameObject go)
    {
        OnBattle();
    }

    /// <summary>
    /// Sends a battle-start request for chapterId_ carrying only the current user's id. On reply,
    /// OnStroyStartFight loads the battle scene.
    /// </summary>
    private void OnBattle()
    {
        SocketNetCommand start = new SocketNetCommand(this, NetProtocol.ON_BATTLE_START, OnStroyStartFight, OnStoryFail);
        MiniJson.JsonValue gpIds = MiniJson.JsonValue.Array();
        gpIds.Add(PlayerInfo.GetInstance().GetUserId());
        start.AddField("gpIds", gpIds);
        start.AddField("battleInfo", BattleChapterController.WrapBattleInfo(chapterId_));
        SocketManager.GetInstance().Send(start);
    }

    private void OnStroyStartFight(MiniJson.JsonValue json)
    {

        // Wraps the server's root payload together with chapterId_, and looks up the scene name
        // through the same id.
        MiniJson.JsonValue root = BattleChapterController.Wrap(json.Get("root"), chapterId_);
        string sceneName = BattleSceneFactory.GetSceneName(TranscriptManager.GetInstance().GetSceneByStoryId(chapterId_));
        BattleScene scene = new BattleScene(root, sceneName);
        HTSceneManager.GetInstance().LoadScene(scene);       
    }

    private void OnStoryFail(MiniJson.JsonValue json)
    {
    }

    //下一个
    public override void OnNext(GameObject go)
    {
        // The physical power check and the loading check both come before chapterId_ changes, so a
        // refused request leaves the current story in place.
        Story story = TranscriptManager.GetInstance().GetStory(GetNextStoryId());
        if (!PlayerInfo.GetInstance().IsPhysicalPowerEnough(story.GetCostPhysicalPower()))
        {
            GUIHelpManager.GetInstance().ShowBuyPhysicalPowerDialog();
            return;
        }
        if (HTSceneManager.GetInstance().IsLoadingScene())
        {            
            return;
        }
        chapterId_ = GetNextStoryId();
        OnBattle();
    }

    private IEnumerator InitStar(float wait)
    {
        yield return new WaitForSeconds(wait);

        AddStart();
    }

    /// <summary>
    /// Stops once curentStarIndex_ reaches starCount_, which ends the chain. The clone starts at
    /// starPoint with the template's scale and parent of the target slot.
    /// </summary>
    private void AddStart()
    {
        if (curentStarIndex_ >= starCount_)
        {
            return;
        }

        Vector3 v = starPointObjs[curentStarIndex_].transform.localPosition;
        Vector3 scale = startItemObj.transform.localScale;
        starObj = (GameObject)GameObject.Instantiate(startItemObj);
        starObj.transform.parent = starPointObjs[curentStarIndex_].transform.parent;
        starObj.SetActive(true);
        starObj.transform.localPosition = starPoint.localPosition;
        starObj.transform.localScale = scale;
        StartCoroutine(DoAnim(v));
    }
    
    /// <summary>
    /// After 0.06 s it grows to unit scale, snaps alpha to 1 and moves to v over 0.04 s; arriving
    /// at v triggers ActionFinish.
    /// </summary>
    private IEnumerator DoAnim(Vector3 v)
    {
        yield return new WaitForSeconds(0.06f);
        UISprite starSpr = starObj.GetComponentInChildren<UISprite>();
        HOTween.To(starObj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))).Play();
        HOTween.To(starSpr, 0.005f, new TweenParms().Prop("alpha", 1)).Play();
        HOTween.To(starObj.transform, 0.04f, new TweenParms().Prop("localPosition", v).OnComplete(ActionFinish)).Play();
    }
    /// <summary>
    /// Pops the star to 1.1 scale; StarFinish then settles it back to 1.
    /// </summary>
    private void ActionFinish()
    {
        HOTween.To(starObj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1.1f)).OnComplete(StarFinish)).Play();
    }

    private void StarFinish()
    {       
        HOTween.To(starObj.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))).Play();
        // The index advances before InitStar(0), so the next star uses the next slot with no extra
        // delay.
        curentStarIndex_ += 1;
        StartCoroutine(InitStar(0));
    }

    /// <summary>
    /// Stories are looked up by chapter key CalChapter(chapterId_) * 100, so a result of 2 gives
    /// key 200. The current id is last if it equals the final story's id. A null list also counts
    /// as last.
    /// </summary>
    public bool IsLastStory()
    {
        bool isLastStory = true;
        List<Story> list = TranscriptManager.GetInstance().GetStories(GlobalConfig.CalChapter(chapterId_) * 100);
        if (list != null)
        {
            Story story = list[list.Count - 1];
            if (chapterId_ != story.GetStoryId())
            {
                isLastStory = false;
            }
        }

        return isLastStory;
    }

    /// <summary>
    /// Strictly greater, so the story whose id equals the player's current one is not yet passed.
    /// </summary>
    public bool IsPassedTheStory(int id)
    {
        return PlayerInfo.GetInstance().GetStoryId() > id;
    }

    /// <summary>
    /// Caps the player's story id at the final story id.
    /// </summary>
    private int GetNextFightStoryId()
    {
        int playerNextId = PlayerInfo.GetInstance().GetStoryId();
        int storyEnd = GetEndStoryId();

        return Mathf.Min(playerNextId, storyEnd);
    }

    private int GetEndStoryId()
    {
        return TranscriptManager.GetInstance().GetEndStoryId();
    }

    /// <summary>
    /// Inside a chapter, the next id is chapterId_ + 1. On the chapter's last story, it walks the
    /// chapters dictionary in its enumeration order and returns the first story of the entry after
    /// the current chapter. With no later chapter, or no story list, it falls back to
    /// GetNextFightStoryId.
    /// </summary>
    private int GetNextStoryId()
    {
        List<Story> list = TranscriptManager.GetInstance().GetStories(GlobalConfig.CalChapter(chapterId_) * 100);

        if (list != null)
        {
            Story story = list[list.Count - 1];
            if (chapterId_ == story.GetStoryId())
            {
                Dictionary<int, Chapter> chapters = TranscriptManager.GetInstance().GetChapters();
                bool passedCurChapter = false;
                foreach (KeyValuePair<int, Chapter> item in chapters)
                {
                    if (passedCurChapter && chapters.ContainsKey(item.Key))
                    {
                        return TranscriptManager.GetInstance().GetStories(chapters[item.Key].GetChapterId())[0].GetStoryId();
                    }
                    if (item.Value.GetChapterId() == GlobalConfig.CalChapter(chapterId_) * 100)
                    {
                        passedCurChapter = true;
                    }
                }
            }
            else
            {            
               return chapterId_ + 1;
            }
        }

        return GetNextFightStoryId();
    }
}
