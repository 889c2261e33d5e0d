/*
 * Tab that shows a world ranking. Init writes the localised column headers and hides the three
 * podium rows. FetchRanks puts entries 0 to 2 into the podium rows and the rest into
 * rankInfoList_, which the endless list reads through OnInitGiftItem as rows come into view.
 * Leaving the tab hides it and destroys the children of the grid.
 */
using MiniJson;
using System.Collections.Generic;
using UnityEngine;

public class WorldRankListController : TabItemController
{
	public Transform rankTitle;

	public Transform nameTitle;

	public Transform levelTitle;

	public Transform reputationTitle;

	public Transform setverTitle;

	public UIGrid container_;

	public GameObject noDataPanel;

	public GameObject preRankListItem;

	public UIInfiniteScroller scroller;

	public UIEndlessList scroller_;

	public UILabel rewardLabel;

	public RobIntroController robIntroController_;

	private RobIntroController introController_;

	public WorldRankItemController[] podiumRankListItems;

	private RankType type_;

	private List<RobWorldRankData> rankInfoList_ = new List<RobWorldRankData>();

	public static WorldRankListController Create(GameObject preRankListContainer, GameObject parent, RankType type)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(preRankListContainer) as GameObject;
		NGUIUtility.SetParent(gameObject, parent);
		gameObject.transform.localPosition = NGUIUtility.GetRefineVec(gameObject.transform.localPosition, Vector3Flag.z, -1f);
		WorldRankListController component = gameObject.GetComponent<WorldRankListController>();
		component.Init(type, preRankListContainer);
		return component;
	}

	public void Init(RankType type, GameObject parent)
	{
		type_ = type;
		robIntroController_.Init();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_rank_text"), rankTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_player_name_title"), nameTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_level_title"), levelTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rank_reputation_title"), reputationTitle);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("world_rank_server_name"), setverTitle);
		rewardLabel.text = LanguageManager.GetInstance().GetText("rank_reward_info_title");
		// podiumRankListItems must hold at least three entries.
		for (int i = 0; i < 3; i++)
		{
			podiumRankListItems[i].gameObject.SetActive(false);
		}
	}

	public void InitIntro(JsonValue json)
	{
		robIntroController_.RefreshRankWorldValue(json);
	}

	public void FetchRanks(JsonValue ranksJson)
	{
		// The list is cleared first, so a repeated fetch replaces the old rows rather than adding
		// to them.
		rankInfoList_.Clear();
		for (int i = 0; i < 3; i++)
		{
			// With fewer than three entries the loop stops early, and the missing podium rows keep
			// their current state.
			if (ranksJson.GetLength() <= i)
			{
				break;
			}
			JsonValue json = ranksJson.Get(i);
			podiumRankListItems[i].gameObject.SetActive(true);
			RobWorldRankData robWorldRankData = new RobWorldRankData();
			robWorldRankData.Init(json);
			podiumRankListItems[i].InitWorld(robWorldRankData, type_, i);
		}
		for (int j = 3; j < ranksJson.GetLength(); j++)
		{
			if (ranksJson.GetLength() <= j)
			{
				break;
			}
			JsonValue json2 = ranksJson.Get(j);
			RobWorldRankData robWorldRankData2 = new RobWorldRankData();
			robWorldRankData2.Init(json2);
			rankInfoList_.Add(robWorldRankData2);
		}
		// The no-data panel depends only on entries past the podium, so a result of exactly three
		// entries fills the podium and still shows it.
		if (rankInfoList_ == null || rankInfoList_.Count == 0)
		{
			noDataPanel.SetActive(true);
		}
		else
		{
			noDataPanel.SetActive(false);
		}
		// The endless list is told how many rows exist and asks for each one by its index in
		// rankInfoList_.
		scroller_.Init(OnInitGiftItem, rankInfoList_.Count);
	}

	private void OnInitGiftItem(GameObject go, int realIndex)
	{
		WorldRankItemController component = go.GetComponent<WorldRankItemController>();
		if (component != null)
		{
			// Adding 3 maps the list index back to the full ranking: realIndex 0 becomes index 3,
			// which the row shows as rank 4.
			component.InitWorld(rankInfoList_[realIndex], type_, realIndex + 3);
		}
	}

	public RankType GetRankType()
	{
		return type_;
	}

	public GameObject GetContainerObj()
	{
		return container_.gameObject;
	}

	public override void ActiveTab()
	{
		gameObject.SetActive(true);
		// The podium rows stay hidden after activation until the next FetchRanks fills them.
		for (int i = 0; i < 3; i++)
		{
			podiumRankListItems[i].gameObject.SetActive(false);
		}
		base.ActiveTab();
	}

	public override void InActiveTab()
	{
		base.InActiveTab();
		gameObject.SetActive(false);
		DestroySailorItem();
	}

	private void DestroySailorItem()
	{
		// DestroyImmediate removes the child at once, so childCount drops on each pass. Destroy is
		// deferred to the end of the frame, so with it this loop would never end.
		while (container_.transform.childCount > 0)
		{
			UnityEngine.Object.DestroyImmediate(container_.transform.GetChild(0).gameObject);
		}
	}
}
