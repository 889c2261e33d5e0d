/*
 * Shows one star-chest row. Init stores the chest with its claimed and claimable flags, draws the
 * title and button through RefreshUI, and adds one reward tile per item to the row's grid.
 * Pressing the button sends a claim request for the chest's chapter and rank. On success, the
 * returned claimed ranks are stored in TranscriptManager, the flags are recomputed, and RefreshUI
 * redraws the row.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class StoryTreasureRewardItem : MonoBehaviour
{
    private const string GUI_PATH = "GUI/Transcript/StoryTreasureRewardItem";
    private const string TITLE_FORMAT = "{0}:   ({1})";

    private StoryTreasure treasure_;
    private bool isReceived_ = true;
    private bool isCanReceive_ = true;

    public Color[] titleColor;
    public UIGrid uiGrid;
    public Transform lbTitle;
    public Transform lbGetBtn;
    public GameObject getRewardBtn;

    public static StoryTreasureRewardItem Create (StoryTreasure treasure, bool isReceived, bool isCanReceive)
    {
        GameObject obj = UnityEngine.Object.Instantiate (UnityEngine.Resources.Load (GUI_PATH) as GameObject) as GameObject;
        StoryTreasureRewardItem component = obj.GetComponent< StoryTreasureRewardItem > ();
        component.Init (treasure, isReceived, isCanReceive);
        return component;
    }

    public void Init (StoryTreasure treasure, bool isReceived, bool isCanReceive)
    {
        treasure_ = treasure;
        isReceived_ = isReceived;
        isCanReceive_ = isCanReceive;

        RefreshUI ();

        NGUIUtility.SetLabelText (LanguageManager.GetInstance ().GetText ("arena_reward_btn"), lbGetBtn);
        if (treasure_.GetReward ().HasExtraItems ()) {
            foreach (KnapsackItem item in treasure_.GetReward().GetItems()) {
                StoryRewardController controller = StoryRewardController.Create (item, this.uiGrid.gameObject);
            }
        }
        uiGrid.repositionNow = true;
    }

    /// <summary>
    /// The title always starts with the localized star requirement; the status text in parentheses
    /// is added only when the chest cannot be claimed, as in "&lt;stars&gt;:   (&lt;status&gt;)".
    /// The claim button is hidden once the chest is claimed, and otherwise shown only when it is
    /// claimable. titleColor is indexed by rank minus one, so ranks must run from 1 to its length.
    /// </summary>
    private void RefreshUI ()
    {
        string totalStar_ = string.Format (LanguageManager.GetInstance ().GetText ("dialog_story_treasure_reward"), treasure_.GetStar ());
        string desc = null;
        if (isReceived_) {
            desc = LanguageManager.GetInstance ().GetText ("dialog_label_got_reward");
            getRewardBtn.SetActive (false);
        } else {
            desc = LanguageManager.GetInstance ().GetText ("dialog_not_enough_star");
            getRewardBtn.SetActive (isCanReceive_);
        }
        if (!isCanReceive_) {
            NGUIUtility.SetLabelText (string.Format (TITLE_FORMAT, totalStar_, desc), lbTitle);
        } else {
            NGUIUtility.SetLabelText (totalStar_, lbTitle);
        }
        NGUIUtility.SetWidgetColor (titleColor [ treasure_.GetRank () - 1 ], lbTitle);
    }

    /// <summary>
    /// button event
    /// </summary>
    /// <param name="go">button</param>
    public void OnReward (GameObject go)
    {
        // Both callbacks are bound to this row; the request names the player, the chapter and the
        // rank.
        SocketNetCommand com = new SocketNetCommand (this,
                NetProtocol.STORY_TREASURE_REWARD_INFO,
                new SystemDelegate.NetDelegate (LoadRewardSuccess),
                new SystemDelegate.NetDelegate (LoadRewardFail));
        com.AddField ("gpId", PlayerInfo.GetInstance ().GetUserId ());
        com.AddField ("chapterId", treasure_.GetChapterId ());
        com.AddField ("rank", treasure_.GetRank ());
        SocketManager.GetInstance ().Send (com);
    }
    
    public void LoadRewardSuccess (JsonValue jsonData)
    {
        NetUtility.ProcessCurrency (jsonData, true);
        // The returned ranks are copied into a fresh list and stored for the chapter; isReceived_
        // is then read back from that stored state.
        List< int > receiveTarget = new List< int > ();
        JsonUtility.CopyJsonToIntList (jsonData.Get ("receiveTarget"), receiveTarget);
        
        TranscriptManager.GetInstance ().SetReceiveCount (treasure_.GetChapterId (), receiveTarget);
        
        this.isReceived_ = TranscriptManager.GetInstance ().IsReveive (treasure_.GetChapterId (), treasure_.GetRank (), treasure_.GetStar ());
        // Cleared so that RefreshUI hides the button and appends the claimed status to the title
        // in parentheses.
        this.isCanReceive_ = false;
        RefreshUI ();
    }
    
    public void LoadRewardFail (JsonValue jsonData)
    {
    }
}
