/*
 * Fills a read-only panel describing another society, taken from
 * SocietyManager.GetOtherSocietyInfo when the component wakes. Awake localizes the tag labels and
 * appends a colon to three of them. InitUI then writes the fame, rank, name, owner, member count,
 * logo, description and territory labels, and builds one row per user. Rows are cloned from the
 * memberItem template under its parent grid, in the order owner, vice owners, members. Closing
 * ends the panel through its UIRootComponent with a mask.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocietyInfoViewer : MonoBehaviour
{
	public UILabel societyName;
	public UILabel societyOwnerName;
	public UILabel societyCounter;

	public UILabel labFame;
	public UILabel labRank;
	public UILabel labTerriory;
	public UILabel labDesc;

	public LanguageSocietyTextPair tagSocietyInfo;
	public LanguageSocietyTextPair tagSocietyView;
	public LanguageSocietyTextPair tagSocietyOwner;
	public LanguageSocietyTextPair tagSocietyCounter;
	public LanguageSocietyTextPair tagSocietyTerriory;

	public UITexture societyLogo;
	public GameObject kingView;

	public GameObject btnClose;

	public SocietyInfoViewerItem memberItem;

	private SocietyManager societyManager;
	private SocietyInfo societyInfo;

	public UITable leaderTable;
	public UITable countTable;
	public UITable territoryTable;

	public static SocietyInfoViewer Create()
	{
		GameObject prefab = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Society/UISocietyInfoPanel"));
		SocietyInfoViewer controller = prefab.GetComponent<SocietyInfoViewer>();
		
		return controller;
	}

	public void Awake()
	{
		societyManager = SocietyManager.GetInstance();
		// Every label setter in InitUI reads from this stored reference.
		societyInfo = societyManager.GetOtherSocietyInfo();

		UIEventListener.Get(btnClose).onClick = OnCloseEventHandler;

		tagSocietyInfo.Refresh();
		tagSocietyView.Refresh();
		tagSocietyOwner.Refresh();
		tagSocietyCounter.Refresh();
		tagSocietyTerriory.Refresh();

		tagSocietyOwner.label.text = tagSocietyOwner.label.text + ":";
		tagSocietyCounter.label.text = tagSocietyCounter.label.text + ":";
		tagSocietyTerriory.label.text = tagSocietyTerriory.label.text + ":";

		InitUI();
	}

	void OnCloseEventHandler(GameObject go)
	{
		GetComponent<UIRootComponent>().EndWithMask();
	}

	public void InitUI()
	{
		SetFameLabel();
		SetRankLabel();
		SetSocietyName();
		SetScoietyOwnerName();
		SetSocietyCounter();
		SetSocietyLogo();
		SetSocietyDesc();
		SetTerritoryCount();


		UpdateMemberPage();
	}

	private void SetFameLabel()
	{
		int fame = societyInfo.GetSocietyFame();
		labFame.text = fame.ToString();
	}

	private void SetRankLabel()
	{
		int rank = societyInfo.GetSocietyRank();
		// Negative ranks display as 0: -1 becomes "0".
		rank = rank < 0 ? 0 : rank;
		labRank.text = rank.ToString();
	}

	private void SetSocietyName()
	{
		string name = societyInfo.GetSocietyName();
		societyName.text = name;
	}

	private void SetScoietyOwnerName()
	{
		// The label is cleared first, so a society without an owner shows an empty name.
		societyOwnerName.text = string.Empty;
		if (societyInfo.GetSocietyOwner() != null) {
			string ownerName = societyInfo.GetSocietyOwner ().GetSocietyUserName();
			societyOwnerName.text = ownerName;
		}
	}

	private void SetSocietyCounter()
	{
		// Uses the stored count and limit, for example "12/30", not the sizes of the parsed lists.
		string memberCountInfo = societyInfo.GetSocietyMemberCount() + "/" + societyInfo.GetSocietyMemberLimit();
		societyCounter.text = memberCountInfo;
    }
	

	private void SetSocietyDesc()
	{
		string desc = societyInfo.GetSocietyDesc();
		labDesc.text = desc;
	}
	
	private void SetTerritoryCount()
	{
		string terriory = societyInfo.GetTerrioryNum().ToString();
		labTerriory.text = terriory;
	}

	private void SetSocietyLogo()
	{
		int logoId = societyInfo.GetSocietyLogoID();
		int logoColorId = societyInfo.GetSocietyLogoColorID();

		SailPartType badge = SailFactory.GetInstance().GetBadgePart(logoId);
		// The logo and the king marker change only when the factory returns a badge for the ID.
		if (badge != null)
		{
			societyLogo.mainTexture = Resources.Load(badge.texturePath_) as Texture2D;

			if (societyInfo.IsKing()) {
				kingView.SetActive(true);
			}else {
				kingView.SetActive(false);
			}
		}
    }

	void UpdateMemberPage()
	{
		int memberCount = societyInfo.GetSocietyMemberCount();

		GameObject memberPrefabObj = memberItem.gameObject;

		Transform memberRoot = memberPrefabObj.transform.parent;
		UIGrid grid =  memberRoot.gameObject.GetComponent<UIGrid>();
		GameObject memberItemObj = null;

		SocietyUserInfo owner  = societyInfo.GetSocietyOwner();
		List<SocietyUserInfo> viceOwns = societyInfo.GetSocietyViceOwners();
		List<SocietyUserInfo> members = societyInfo.GetSocietyMembers();

		List<SocietyUserInfo> allMembers = new List<SocietyUserInfo>();
		// The owner may be null; such entries are skipped in the loop below.
		allMembers.Add(owner);
		allMembers.AddRange(viceOwns);
		allMembers.AddRange(members);

		SocietyUserInfo cur;
		for (int i = 0; i < allMembers.Count; ++i)
		{
			cur = allMembers[i];
			if (cur == null)
			{
				continue;
			}

			memberItemObj = NGUITools.AddChild(grid.gameObject, memberPrefabObj);
			memberItemObj.SetActive(true);
			memberItemObj.GetComponent<SocietyInfoViewerItem>().UpdateItem(cur);
			// Rows are named by their index in the combined list, so a null owner makes the names
			// start at 1.
			memberItemObj.name = i.ToString();
		}

		// Tells the grid to lay out the newly added children.
		grid.repositionNow = true;

	}
}
