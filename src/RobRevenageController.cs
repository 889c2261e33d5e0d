/*
 * Shows a revenge dialog for one enemy built from a JSON reply. Create loads the panel prefab from
 * Resources, instantiates it and runs Init, which parses the "player" object into a RobEnemyInfo.
 * It then fills the shared RobLogView plus the coin, button and title labels. Pressing revenge
 * runs the caller's callback and then closes the panel, while Close only closes it.
 */
using UnityEngine;
using MiniJson;

/// <summary>
/// 报复的界面
/// </summary>
public class RobRevenageController : UIRootComponent
{
	public RobLogView robLogView;
	private RobEnemyInfo enemyRobPlayerInfo_;

    public Transform enemyNameTrans;
    public Transform enemyLevelTrans;
    public Transform enemyFameTitleTrans;
    public Transform enemyFameTrans;
    public Transform iconTrans;

    public UILabel canRobLable;
    public Transform canRobCoinTrans;
    public WidgetsSequence canRobSequence;


    public Transform revenageTrans;

    public UILabel titleLabel;

    

    private RobLogInfo robLogInfo_;
    private SystemDelegate.VoidDelegate callBack_;

    

    /// <summary>
    /// Resources path of the panel prefab; if nothing loads here the cast yields null and
    /// Instantiate throws.
    /// </summary>
    private static string GUI_PATH = "GUI/Warfare/Pirate/RobRevenagePanel";
    public static RobRevenageController Create(JsonValue json, SystemDelegate.VoidDelegate callBack)
    {
        
        GameObject prefabObj = Resources.Load(GUI_PATH) as GameObject;
        GameObject newControllerObj = (GameObject)GameObject.Instantiate(prefabObj);
        RobRevenageController newController = newControllerObj.GetComponent<RobRevenageController>();
        newController.Init(json,callBack);
        return newController;
    }

    private void Init(JsonValue jsonData, SystemDelegate.VoidDelegate callBack)
    {
        // Stored before InitUI so OnRevenage can run it later; a null callback is allowed and
        // simply skipped.
        this.callBack_ = callBack;

        enemyRobPlayerInfo_ = new RobEnemyInfo();
        enemyRobPlayerInfo_.InitEnemy(jsonData.Get("player"));

        BJDebug.Log("js data enemy is --------------------------------------------------");
        BJDebug.Log(MiniJson.JsonUtility.ToString(jsonData.Get("player")));

        InitUI();
    }

    private void InitUI()
    {
		// The rob flag is cleared before the refresh, so the view skips its rob-only name redraw
		// branches.
		robLogView.SetIsRob(false);
		robLogView.RefreshContent(enemyRobPlayerInfo_);

        // Sets the coin count, then its caption, then refreshes the sequence so the pair is laid
        // out with the new text.
        NGUIUtility.SetLabelText(enemyRobPlayerInfo_.GetOwnCoin().ToString() , this.canRobCoinTrans);
        this.canRobLable.text = LanguageManager.GetInstance().GetText("rob_own_coin_name");
        this.canRobSequence.Refresh();
       
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_info_revenage_btn_name"), revenageTrans);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("revenage_title") , this.titleLabel.gameObject.transform);
    }

    public void OnRevenage()
    {
        // The callback runs before EndWithMask, so it executes while this panel is still open.
        if (callBack_ != null)
        {
            callBack_();
        }
        EndWithMask();
    }

    private string GetDropName(int dropRate)
    {
        string dropRateText = string.Empty;
        switch (dropRate)
        {
            case 10:
                dropRateText = LanguageManager.GetInstance().GetText("rob_small_probability");
                break;
            case 30:
                dropRateText = LanguageManager.GetInstance().GetText("rob_middle_probability");
                break;
            case 60:
                dropRateText = LanguageManager.GetInstance().GetText("rob_big_probability");
                break;
        }
        return dropRateText;
    }

    public void Close(){
        EndWithMask();
    }
}
