/*
 * Opens the chapter star-reward dialog. It sets the window title, then asks TranscriptManager for
 * the chapter's chests and whether each one is claimed or claimable. It adds one row to the grid
 * for each chest whose reward has extra items.
 */
using UnityEngine;
using MiniJson;

public class StoryTreasureReward : UIComponent
{
    private const string GUI_PATH = "GUI/Transcript/StoryTreasureReward";
    public UIGrid uiGrid;
    public Transform lbTitle;

    public static StoryTreasureReward Create (int chapterId)
    {
        GameObject obj = UnityEngine.Object.Instantiate (UnityEngine.Resources.Load (GUI_PATH) as GameObject) as GameObject;
        StoryTreasureReward component = obj.GetComponent< StoryTreasureReward > ();
        component.InitWithReward (chapterId);
        return component;
    }

    public void InitWithReward (int chapterId)
    {
        NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("dialog_star_reward"), lbTitle);

        foreach (var item in TranscriptManager.GetInstance().GetStoryTreasureData(chapterId)) {
            bool isReceived = TranscriptManager.GetInstance ().IsReveive (chapterId, item.GetRank (), item.GetStar ());
            bool isCanReceive = TranscriptManager.GetInstance ().IsCanReveive (chapterId, item.GetRank (), item.GetStar ());
            if (item.GetReward ().HasExtraItems ()) {
                StoryTreasureRewardItem controller = StoryTreasureRewardItem.Create (item, isReceived, isCanReceive);
                NGUIUtility.SetParent (controller.gameObject, uiGrid.gameObject);
            }
        }
        // Set once, after all rows are parented, so the grid lays them out together.
        uiGrid.repositionNow = true;
    }

    /// <summary>
    /// button event
    /// </summary>
    /// <param name="target">button</param>
    public void OnClose (GameObject target)
    {
        // Hands closing over to the inherited End.
        this.End ();
    }
}
