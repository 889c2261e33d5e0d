/*
 * Requests the society ranking when the tab starts and shows it in an infinite scroller, along
 * with the player's own rank and score. The reply's societys array is parsed into
 * societyRankCache_, which the scroller's item handler reads by index. The myRank object fills the
 * rank and score labels. An empty array shows a no-data panel instead and leaves the list and
 * own-rank labels as they were.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
public class RankSocietyRankController : MonoBehaviour
{
    List<SocietyRankInfo> societyRankCache_ = new List<SocietyRankInfo>();
    List<SocietyRankInfo> societyRanks;
    UIScrollView draggablePanel;
    public UIInfiniteScroller scroller;

    private TabItemController tabroot_;
    public Transform rankTrans;
    public Transform scoreTrans;
    public Transform rankObj;
    public void Awake()
    {
        tabroot_ = gameObject.GetComponent<TabItemController>();
    }

    public void Start()
    {
        Init();
    }

    void Init()
    {
		// The number of entries requested comes from GlobalConfigManager.RankNumCount, and
		// OnFameRank handles the reply.
		SocketNetCommand cmd = new SocketNetCommand(this,NetProtocol.ON_SOCIETY_RANK,OnFameRank);
        cmd.AddField("num",GlobalConfigManager.RankNumCount);
		SocketManager.GetInstance().Send(cmd);
    }

    void OnFameRank(MiniJson.JsonValue json)
    {

        MiniJson.JsonValue jsonArray = json.Get("societys");
        if (jsonArray.GetLength() == 0)
        {
            AddNoDataPanel();
            return;
        }
        RemoveNoDataPanel();

        societyRankCache_.Clear();
        // Null entries are skipped, so the cache can be shorter than the array, and scroller
        // indexes follow the cache, not the array.
        for (int i = 0; i <= jsonArray.GetLength() - 1; i++)
        {
            SocietyRankInfo temp = new SocietyRankInfo();
            MiniJson.JsonValue json1 = jsonArray.Get(i);
            if (json1 == null)
            {
                continue;
            }
            temp.Init(json1);
            societyRankCache_.Add(temp);
        }
        MiniJson.JsonValue myRankJson = json.Get("myRank");
        InitJson(myRankJson);
        draggablePanel = GetComponentInChildren<UIScrollView>();
        UpdateSocietyRankPage();
    }

    void UpdateSocietyRankPage()
    {
        int count = societyRankCache_.Count;
        if (count == 0)
        {
            return;
        }

        scroller.total = count;
        // The handler captures count when it is set up. Indexes at or beyond it are ignored, so
        // rows never read past the cache.
        scroller.onAddItemEventHandler = delegate(GameObject go, int index)
        {
            if (index >= count)
            {
                return;
            }
            go.GetComponent<SocietyRankItemUser>().UpdateItem(societyRankCache_[index]);
        };
        scroller.Reposition();
    }

    void InitJson(MiniJson.JsonValue json)
    {
        SetMineInfo(json);
    }
    void SetMineInfo(MiniJson.JsonValue jsonMine)
    {
        ArenaRankData rankDataMine = new ArenaRankData();
        rankDataMine.Init(jsonMine);
        // A rank of zero or below hides the own-rank block.
        if (rankDataMine.rank_ <= 0)
        {
            NGUITools.SetActive(rankObj.gameObject, false);
            return;
        }
        NGUITools.SetActive(rankObj.gameObject, true);
        int rank = rankDataMine.rank_;
        long score = rankDataMine.value_;
        string rankTxt = rank.ToString();
        // Ranks beyond the limit are shown capped. For example, with a limit of 100, a rank of 150
        // reads "100+".
        if (rank > GlobalConfigManager.RankLimitCount)
        {
            rankTxt = GlobalConfigManager.RankLimitCount + "+";
        }
        rankTxt = string.Format(LanguageManager.GetInstance().GetText("dialog_society_score_name"), rankTxt);
        string scoreTxt = string.Format(LanguageManager.GetInstance().GetText("dialog_society_rank_name"), score);
        NGUIUtility.SetLabelText(rankTxt, rankTrans);
        NGUIUtility.SetLabelText(scoreTxt, scoreTrans);
    }

    NoDataController noDataController_;

    /// <summary>
    /// Creates at most one no-data panel; repeated empty replies keep the existing one.
    /// </summary>
    private void AddNoDataPanel()
    {
        if (noDataController_ != null)
        {
            return;
        }
        noDataController_ = NoDataController.Create(gameObject);
    }

    /// <summary>
    /// Ends the panel if one is present and clears the reference, so a later empty reply can create
    /// a new one.
    /// </summary>
    private void RemoveNoDataPanel()
    {
        if (noDataController_ != null)
        {
            noDataController_.End();
        }
        noDataController_ = null;
    }
}
