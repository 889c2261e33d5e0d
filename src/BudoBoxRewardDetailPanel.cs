/*
 * Loads the panel prefab from Resources, clones one list entry per reward item from an in-panel
 * template, then hides the template and lets the table lay out the clones. The received label
 * always gets its text but is shown only when the caller passes isRecieve; OnClose tears the panel
 * down through End.
 */
using UnityEngine;

public class BudoBoxRewardDetailPanel : UIComponent 
{

	private static string GUI_PATH = "Budo/BudoBoxRewardDetailPanel";
	
	public UILabel lbTitle;
	public UILabel lbRecieve;
	public UITable uiTable;
	public GameObject preObj ;
	public static BudoBoxRewardDetailPanel Create(string title, bool isRecieve, RewardInfo rewardInfo)
    {
        GameObject gameObject = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        BudoBoxRewardDetailPanel panel = gameObject.GetComponent<BudoBoxRewardDetailPanel>();
        panel.Init(title, isRecieve, rewardInfo);
       
        return panel;
    }
	
	public void Init(string title, bool isRecieve, RewardInfo rewardInfo)
	{
		lbTitle.text =title;
		lbRecieve.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_box_reward_recieved.ToString());
		lbRecieve.gameObject.SetActive(isRecieve);
		foreach( KnapsackItem item in rewardInfo.GetItems())
		{
			KnapsackListItemController.CreateWithPrefab(item, preObj, uiTable.gameObject);	
		}
		preObj.SetActive(false);
		

		uiTable.Reposition();
	}
	
	public void OnClose()
	{
		End();
	}
}
