/*
 * One row of a world ranking, filled from a RobWorldRankData. Create clones a prefab under a
 * parent and adjusts the z of its position, then InitWorld stores the type and the data and writes
 * the labels. OnPeep, when no guide is running, records a return page that matches the rank type.
 * It then warns if the row is the player's own, or loads the friend list if needed before fetching
 * that player's data.
 */
using System;
using UnityEngine;

public class WorldRankItemController : MonoBehaviour
{
	public LanguageFriendSocialTextPair peepLabel_;

	public UILabel rankText;

	public UILabel nameText;

	public UILabel levelText;

	public UILabel reputationText;

	public UILabel serverText;

	public UILabel moneyText;

	private RankType type_;

	private ArenaRankData rankData_;

	private RobWorldRankData worldRankData_;

	public static WorldRankItemController Create(GameObject preItem, RobWorldRankData rankData, GameObject parent, RankType type, int index)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(preItem) as GameObject;
		NGUIUtility.SetParent(gameObject, parent);
		gameObject.transform.localPosition = NGUIUtility.GetRefineVec(gameObject.transform.localPosition, Vector3Flag.z, -1f);
		WorldRankItemController component = gameObject.GetComponent<WorldRankItemController>();
		component.InitWorld(rankData, type, index);
		return component;
	}

	public void InitWorld(RobWorldRankData rankData, RankType type, int index)
	{
		type_ = type;
		worldRankData_ = rankData;
		RefreshInfo(index);
		peepLabel_.Refresh();
	}

	public void RefreshInfo(int index)
	{
		// nameText is always used, but every other label is optional and is skipped when it is not
		// assigned.
		new NameIconHelper().SetName(worldRankData_.name_, worldRankData_.nobility_, nameText.transform, false);
		if (rankText != null)
		{
			// The shown rank is one-based, so index 0 displays "1".
			rankText.text = (index + 1).ToString();
		}
		if (levelText != null)
		{
			levelText.text = worldRankData_.level_.ToString();
		}
		if (reputationText != null)
		{
			reputationText.text = worldRankData_.fame_.ToString();
		}
		if (serverText != null)
		{
			serverText.text = worldRankData_.areaName_;
		}
		if (moneyText != null)
		{
			moneyText.text = worldRankData_.moeny_.ToString();
		}
	}

	public void OnPeep()
	{
		if (!GuideManager.GetInstance().IsWorking())
		{
			// Each type is checked on its own, and since type_ holds one value, at most one page
			// gets set. Types not listed here set no page.
			if (type_ == RankType.arena)
			{
				SessionManager.GetInstance().SetStepsPage(new ArenaRankPage());
			}
			if (type_ == RankType.rob)
			{
				SessionManager.GetInstance().SetStepsPage(new RobRankPage());
			}
			if (type_ == RankType.sailor)
			{
				SessionManager.GetInstance().SetStepsPage(new SailorRankPage());
			}
			if (type_ == RankType.devote)
			{
				SessionManager.GetInstance().SetStepsPage(new DevoteRankPage());
			}
			if (type_ == RankType.rankArena)
			{
				SessionManager.GetInstance().SetStepsPage(new RanksTabStepsPage(RanksTabStepsPage.TabIndex.arenaTab));
			}
			if (type_ == RankType.rankPirate)
			{
				SessionManager.GetInstance().SetStepsPage(new RanksTabStepsPage(RanksTabStepsPage.TabIndex.pirateTab));
			}
			if (type_ == RankType.rankFame)
			{
				SessionManager.GetInstance().SetStepsPage(new RanksTabStepsPage(RanksTabStepsPage.TabIndex.fameTab));
			}
			if (type_ == RankType.rankGood)
			{
				SessionManager.GetInstance().SetStepsPage(new RanksTabStepsPage(RanksTabStepsPage.TabIndex.goodTab));
			}
			if (type_ == RankType.endSea)
			{
				SessionManager.GetInstance().SetStepsPage(new EndlessSeaPage());
			}
		}
		// The self-visit check runs whether or not a guide is working.
		if (worldRankData_.id_ == PlayerInfo.GetInstance().GetUserId())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendSocialKey.friend_social_self_visit_warning.ToString()));
		}
		else if (!FriendManager.GetInstance().IsLoadFriendData())
		{
			// Friend data has to be loaded first. LoadFriendsSuccess then makes the same fetch, so
			// both paths end in FetchFriendData.
			FriendFetchHelper.LoadFriends(this, LoadFriendsSuccess);
		}
		else
		{
			FriendManager.GetInstance().FetchFriendData(worldRankData_.id_);
		}
	}

	public void LoadFriendsSuccess()
	{
		FriendManager.GetInstance().FetchFriendData(worldRankData_.id_);
	}
}
