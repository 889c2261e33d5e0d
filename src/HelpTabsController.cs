/*
 * Tab container for the help screens. On Start it registers itself with RedTipManager as the
 * current panel and refreshes the log red tip before base start; on destroy it clears that
 * registration and refreshes again.
 */
using UnityEngine;

public class HelpTabsController : UITabsComponent {
    public GameObject hasAchievementObj;
    VarDetect achievementDetect_;

    public override void Start() {
        RedTipManager.GetInstance().SetCurPanelObj(gameObject);
        RedTipManager.GetInstance().UpdateLogRed(null);

        base.Start();
    }
    void DoShowAchievement(bool newState) {
        NGUITools.SetActive(hasAchievementObj.gameObject, newState);
    }
    void HasAchievement(bool state) {
        DoShowAchievement(state);
    }
    void OnDestroy() {
        if (RedTipManager.GetInstance().GetCurPanelObj() != null) {
            RedTipManager.GetInstance().SetCurPanelObj(null);
            RedTipManager.GetInstance().UpdateLogRed(null);
        }
    }
}
