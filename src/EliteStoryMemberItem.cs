/*
 * Renders one candidate's ability view, arena and rob ranks and skills in the member picker, and
 * shows whether it is checked. Init clears the skill containers before adding one skill prefab per
 * container, and shows a separate checkbox for the player's own entry. Checked and Unchecked only
 * toggle the check mark, while the selection itself is held by EliteStoryController.
 */
using UnityEngine;

public class EliteStoryMemberItem : ListItemController
{

	#region const
	protected const string LABEL_FORMAT = "{0}: ";
	#endregion

	#region static
	/// <summary>
	/// Clones the item template, parents it, sets its local z using -1, and initialises it.
	/// </summary>
	public static EliteStoryMemberItem Create(GameObject preItemObj, PlayerAbilityInfo abilityInfo, GameObject parent)
	{
		GameObject go = (GameObject)Object.Instantiate(preItemObj);
        NGUIUtility.SetParent(go, parent);
		
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		
        EliteStoryMemberItem controller = go.GetComponent<EliteStoryMemberItem>();
        controller.Init(abilityInfo);
		
		return controller;
	}
	#endregion

	#region member variable
	public AbilityView abilityView;
	
	public UILabel arenaRankLabel;
	public UILabel arenaRankTxt;
	
	public UILabel robRankLabel;
	public UILabel robRankTxt;

	public GameObject preSkillItem ;
	public GameObject[] skillsContainer;
	
	public GameObject checkedObject;
	
	public GameObject checkBoxObj;		//for all
	public GameObject selfCheckBoxObj;	//only for myself
	
    private PlayerAbilityInfo abilityInfo_;
	#endregion
	
	#region public method
    public  void Init (PlayerAbilityInfo abilityInfo)
    {
        abilityInfo_ = abilityInfo;
        abilityView.RefreshContent(abilityInfo);
		
		arenaRankLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("arena_rank_name"));
		robRankLabel.text = string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_rank_name"));
		
		arenaRankTxt.text = abilityInfo.GetArenaRankStr();
		robRankTxt.text = abilityInfo.GetRobRankStr();

		// Existing skill icons are removed first so an item initialised again does not keep
		// earlier skills.
		ResetSkill();
        SkillPair[] skillPairs = abilityInfo_.GetSkills();
        if(skillPairs != null)
        {
            
            for (int i = 0; i < skillPairs.Length; i++)
            {
                // Skills beyond the number of containers are logged and not shown.
                if(skillsContainer.Length <= i)
                {
                    BJDebug.Log("skill is over 6");
                    continue;
                }

                GameObject go = HTUtility.BuildPrefab(preSkillItem, skillsContainer[i].transform);
                SkillItemController smallSkillItem = go.GetComponent<SkillItemController>();
    
                smallSkillItem.Refresh(skillPairs[i]);

            }
        }
		
		//查看当前人员是否是用户本身
		if(abilityInfo_.GetUserId() == PlayerInfo.GetInstance().GetUserId())
		{
			selfCheckBoxObj.SetActive(true);
			checkBoxObj.SetActive(false);
		}
		else{
			selfCheckBoxObj.SetActive(false);
			checkBoxObj.SetActive(true);	
		}
    }
	
	/// <summary>
	/// DestroyImmediate lowers childCount at once; Object.Destroy is deferred to the end of the
	/// frame, so this loop would not end with it.
	/// </summary>
	public void ResetSkill()
	{
		for(int i = 0; i < skillsContainer.Length; i++)
		{
			while(skillsContainer[i].transform.childCount > 0)
            {
                Object.DestroyImmediate(skillsContainer[i].transform.GetChild(0).gameObject);
            }
		}
	}
	
	public void Checked()
	{
		checkedObject.SetActive(true);
	}
	
	public void Unchecked()
	{
		checkedObject.SetActive(false);
	}
	
	public PlayerAbilityInfo GetAbilityInfo()
	{
    	return abilityInfo_;
	}
	#endregion 
}
