/*
 * Shows the candidate companions of an EliteStoryController in an endless list and lets the player
 * toggle them into that controller's three fleet slots. Init takes the controller's member list,
 * and the endless list calls OnInitItem for each row, which marks rows already selected. OnCheck
 * removes a selected member or fills a free slot, showing a tip when none is left, and the title
 * shows how many of the two companion places are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class EliteStoryMemberController : UIRootComponent
{
	
	#region const
	private const string ELITE_STORY_MEMBER_PATH = "GUI/Transcript/EliteMemberPanel";
	#endregion
	
	#region static
	public static EliteStoryMemberController Create(EliteStoryController eliteStoryController)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(ELITE_STORY_MEMBER_PATH));
		EliteStoryMemberController controller = go.GetComponent<EliteStoryMemberController>();
		controller.Init(eliteStoryController);
		
		return controller;
	}
	#endregion

	#region member 
	public GameObject preMemberItemObj;
	public UILabel titleLabel_;
	
	public UIEndlessList endlessList;
	
	public UIGrid uiGrid_;

	private EliteStoryController eliteStoryController_;
	private List<PlayerAbilityInfo> abilityInfos_;

	private List<EliteStoryMemberItem> memberList_ = new List<EliteStoryMemberItem>();
	#endregion

	#region method
    public void Init(EliteStoryController eliteStoryController)
    {
        eliteStoryController_ = eliteStoryController;
        // The list is the controller's own, so the row count and OnInitItem's index lookups refer
        // to the same data.
        abilityInfos_ = eliteStoryController_.GetMemberInfos();
		
		endlessList.Init(OnInitItem, abilityInfos_.Count);
		
        RefreshTitleLabel();
    }
	
	public void OnInitItem(GameObject go, int realIndex)
	{
		// Called by the endless list with the data index of a row; the checked state is set from
		// the controller's selection before Init fills the row.
		EliteStoryMemberItem memberItem = go.GetComponent<EliteStoryMemberItem>();
		PlayerAbilityInfo info = eliteStoryController_.GetMemberInfosByIndex(realIndex);
		
		if(info != null)
		{
			memberItem.SetCallback(OnCheck);
			memberList_.Add(memberItem);
			if(eliteStoryController_.Exist(info))
            {
                memberItem.Checked();
            }
            else
            {
                memberItem.Unchecked();
            }
			
			memberItem.Init(info);
		}
	}

    public void OnClose()
    {
        EndWithMask();
    }

    public void OnCheck(ListItemController itemController)
    {
        EliteStoryMemberItem item = (EliteStoryMemberItem)itemController;
        PlayerAbilityInfo info = item.GetAbilityInfo();
        bool isExist = eliteStoryController_.Exist(info);
        if (isExist)
        {
            eliteStoryController_.UncheckMember(info);
            item.Unchecked();
        }
        else if (eliteStoryController_.AssignNullPlace(info))
        {
            item.Checked();
        }
        else
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("elite_story_members_full"));
        }
        RefreshTitleLabel();
    }
	
	private void RefreshTitleLabel()
	{
		string titleTxt = LanguageManager.GetInstance().GetText("elite_story_select_member_numbers");
		
		// Subtracts 1 for the player's own slot, so two chosen companions show 2 of 2.
		titleTxt = string.Format(titleTxt, (eliteStoryController_.GetSelectMembersLength() - 1).ToString(), 
			2.ToString());
		
		titleLabel_.text = titleTxt;
	}
	#endregion
}
