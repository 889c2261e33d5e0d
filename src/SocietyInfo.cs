/*
 * Holds one society's data parsed from JSON and keeps its leadership lists in step with role
 * changes. Init reads the scalar fields, then sorts the "members" array by type into the owner,
 * the vice-owner list and the member list. It also records the entry whose ID matches the current
 * player. UpgradeDuty, DemotionDuty, TransferDuty and TickMember move or remove users between
 * these collections and re-sort what they touch by rank. The list getters return the fields
 * themselves, so callers see later changes.
 */
using System.Collections.Generic;

public class SocietyInfo
{
	public const int MAX_VICE_COUNT = 3;

	private string societyID_;
	private string name_;
	private int logo_;
	private int logoColorID_;
	private string desc_;
	private int userCount_;
	private int userMaxCount_;
	private int rank_;
	private int fame_;
	private int duty_;
	private int myfame_;
	private int terrioryNum_;
	private SocietyUserInfo owner_;
	private int lordChapter_;
	private long occupyOpenTime_;
	/// <summary>
	/// Set only in Init, to the parsed entry whose user ID equals the current player's ID.
	/// </summary>
	private SocietyUserInfo myInfo_;
	private bool isKing_;

	private List<SocietyUserInfo> viceOwner_ = new List<SocietyUserInfo>();
	private List<SocietyUserInfo> members_ = new List<SocietyUserInfo>();

	public void Init(MiniJson.JsonValue jsonData)
	{
		societyID_ = jsonData.Get("id").GetString();
		name_ = jsonData.Get("name").GetString();
		logo_ = jsonData.Get("logo").GetInt();
		logoColorID_ = jsonData.Get("logoColor").GetInt();
		desc_ = jsonData.Get("des").GetString();
		userCount_ = jsonData.Get("count").GetInt();
		userMaxCount_ = jsonData.Get("maxCount").GetInt();
		rank_ = jsonData.Get("rank").GetInt();
		fame_ = jsonData.Get("fame").GetInt();
		duty_ = jsonData.Get("societyDuty").GetInt();
		myfame_ = jsonData.Get("societyFame").GetInt();
		terrioryNum_ = jsonData.Get("chapterCount").GetInt();
		lordChapter_ = jsonData.Get("lordChapter").GetInt();
		occupyOpenTime_ = jsonData.Get("occupyOpenTime").GetInt();
		isKing_ = jsonData.Get("isKing").GetBoolean();

		MiniJson.JsonValue memberList = jsonData.Get("members");
		int memberCount = memberList.GetLength();
		// The lists are cleared so that a repeated Init replaces members rather than appending to
		// them.
		viceOwner_.Clear();
		members_.Clear();
		for (int i = 0; i < memberCount; i++)
		{
			MiniJson.JsonValue memberData = memberList.Get(i);
			int type = memberData.Get("type").GetInt();
			SocietyUserInfo user = new SocietyUserInfo();
			user.Init(memberData);

			// Type 0 is the owner, 1 a vice owner and 2 an ordinary member. Any other type is
			// skipped and is never matched against the player.
			if (type == 0)
			{
				owner_ = user;
			}
			else if (type == 1)
			{
				viceOwner_.Add(user);
			}
			else if (type == 2)
			{
				members_.Add(user);
			}
			else
			{
				continue;
			}

			if (PlayerInfo.GetInstance().GetUserId() == user.GetSocietyUserID())
			{
				myInfo_ = user;
			}
		}

		// Sorts in ascending rank order: ranks 3, 1, 2 end up as 1, 2, 3.
		viceOwner_.Sort(CompareByRank);
		members_.Sort(CompareByRank);
	}

	private static int CompareByRank(SocietyUserInfo info1, SocietyUserInfo info2)
	{
		if (info1.GetSocietyUserRank() > info2.GetSocietyUserRank())
		{
			return 1;
		}
		if (info1.GetSocietyUserRank() < info2.GetSocietyUserRank())
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Builds a new SocietyUserInfo with the source's fields but the given nobility, so the user's
	/// entry in the destination list is a fresh object.
	/// </summary>
	private static SocietyUserInfo CopyWithNobility(SocietyUserInfo source, int nobility)
	{
		SocietyUserInfo copy = new SocietyUserInfo();
		copy.SetSocietyUserID(source.GetSocietyUserID());
		copy.SetSocietyUserRank(source.GetSocietyUserRank());
		copy.SetSocietyUserLevel(source.GetSocietyUserLevel());
		copy.SetSocietyUserName(source.GetSocietyUserName());
		copy.SetSocietyUserIconID(source.GetSocietyUserIconID());
		copy.SetSocietyUserNobility(nobility);
		copy.SetSocietyUserNobilityColor(source.GetSocietyUserNobilityColor());
		copy.SetSocietyUserFame(source.GetSocietyUserFame());
		copy.SetSocietyUserLastTime(source.GetSocietyUserLastTime());
		copy.SetSocietyUserDonateCount(source.GetSocietyUserDonateCount());
		return copy;
	}

	private static SocietyUserInfo FindUser(List<SocietyUserInfo> users, string gpId)
	{
		foreach (SocietyUserInfo user in users)
		{
			if (user.GetSocietyUserID() == gpId)
			{
				return user;
			}
		}
		return null;
	}

	public SocietyUserInfo GetMyInfo()
	{
		return myInfo_;
	}

	public string GetSocietyName()
	{
		return name_;
	}

	public void SetSocietyName(string name)
	{
		name_ = name;
	}

	public string GetSocietyID()
	{
		return societyID_;
	}

	public int GetSocietyDuty()
	{
		return duty_;
	}

	public void SetSocietyMyFame(int myfame)
	{
		myfame_ = myfame;
	}

	public int GetSocietyMyFame()
	{
		return myfame_;
	}

	public int GetSocietyLogoID()
	{
		return logo_;
	}

	public void SetSocietyLogoID(int logoId)
	{
		logo_ = logoId;
	}

	public int GetSocietyLogoColorID()
	{
		return logoColorID_;
	}

	public bool IsKing()
	{
		return isKing_;
	}

	public string GetSocietyDesc()
	{
		return desc_;
	}

	public int GetSocietyMemberCount()
	{
		return userCount_;
	}

	public void SetSocietyMemberCount(int count)
	{
		userCount_ = count;
	}

	public int GetSocietyMemberLimit()
	{
		return userMaxCount_;
	}

	public int GetSocietyRank()
	{
		return rank_;
	}

	public int GetSocietyFame()
	{
		return fame_;
	}

	public void SetSocietyFame(int fame)
	{
		fame_ = fame;
	}

	public SocietyUserInfo GetSocietyOwner()
	{
		return owner_;
	}

	public int GetTerrioryNum()
	{
		return terrioryNum_;
	}

	public List<SocietyUserInfo> GetSocietyViceOwners()
	{
		return viceOwner_;
	}

	public List<SocietyUserInfo> GetSocietyMembers()
	{
		return members_;
	}

	public void TickMember(string gpId)
	{
		// Vice owners are searched first; a match is removed and the method returns without
		// touching the members list.
		SocietyUserInfo vice = FindUser(viceOwner_, gpId);
		if (vice != null)
		{
			viceOwner_.Remove(vice);
			viceOwner_.Sort(CompareByRank);
			return;
		}

		SocietyUserInfo member = FindUser(members_, gpId);
		if (member != null)
		{
			members_.Remove(member);
		}
		members_.Sort(CompareByRank);
	}

	public int GetLordChapter()
	{
		return lordChapter_;
	}

	public void SetLordChapter(int lordChapter)
	{
		lordChapter_ = lordChapter;
	}

	public void SetOccupyOpenTime(long occupyOpenTime)
	{
		occupyOpenTime_ = occupyOpenTime;
	}

	public long GetOccupyOpenTime()
	{
		return occupyOpenTime_;
	}

	public bool IsEqual(SocietyInfo info)
	{
		// IDs are compared with string Equals, so the argument must not be null.
		return info.GetSocietyID().Equals(GetSocietyID());
	}

	public void SetLogo(int logo, int color)
	{
		logoColorID_ = color;
		logo_ = logo;
	}

	public void SetDesc(string desc)
	{
		desc_ = desc;
	}

	public void UpgradeDuty(string gpId)
	{
		SocietyUserInfo found = FindUser(members_, gpId);
		// On promotion the member is removed and a copy with nobility 1 joins the vice owners,
		// then both lists are re-sorted.
		if (found != null)
		{
			members_.Remove(found);
			viceOwner_.Add(CopyWithNobility(found, 1));
			viceOwner_.Sort(CompareByRank);
			members_.Sort(CompareByRank);
		}
	}

	public void TransferDuty(string gpId)
	{
		// The current owner joins the vice owners with nobility 1, and duty_ becomes 1, before the
		// new owner is looked up, so the search also covers the old owner. For example, with owner
		// O and vices A and B, TransferDuty(B's ID) leaves B as owner with nobility 0 and the
		// vices as A and O, sorted by rank.
		viceOwner_.Add(owner_);
		owner_.SetSocietyUserNobility(1);
		duty_ = 1;

		SocietyUserInfo newOwner = FindUser(viceOwner_, gpId);
		if (newOwner != null)
		{
			newOwner.SetSocietyUserNobility(0);
			owner_ = newOwner;
			viceOwner_.Remove(newOwner);
		}

		viceOwner_.Sort(CompareByRank);
	}

	public void DemotionDuty(string gpId)
	{
		SocietyUserInfo found = FindUser(viceOwner_, gpId);
		// Demotion mirrors UpgradeDuty: the vice owner is removed and a copy with nobility 2 joins
		// the members list.
		if (found != null)
		{
			viceOwner_.Remove(found);
			members_.Add(CopyWithNobility(found, 2));
			viceOwner_.Sort(CompareByRank);
			members_.Sort(CompareByRank);
		}
	}
}
