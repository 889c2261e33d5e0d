/*
 * Hosts the rob screen as two tabs, rob and pirate exchange, with one highlighted title bar.
 * Create loads and instantiates the prefab and sets the button texts. NextFrame builds both tabs,
 * parks them inactive and activates the rob tab, so activeTab_ is only set after that callback.
 * Resume and close are forwarded to the active tab, and RefreshRobInfoBar fills a row of
 * placeholder objects with log entries that are not attacks.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJson;
/// <summary>
/// 抢劫页面控制。
/// </summary>
public class RobTabController : UIRootComponent
{
    public UILabel robLabel;
    public UILabel fameLabel;
    public UILabel closeLabel_;

    public Transform robTitleBg;
    public Transform fameTitleBg;


    public GameObject preRobInfoSimpleItem;
    public GameObject preRobInfoItem;
    public GameObject preRankList;

    private TabItemController robTabController_;
    private TabItemController pirateExchangeTabController_;
    private TabItemController activeTab_;

    private List<RobInfoSimpleItemController> infoBarItemControllers_ = new List<RobInfoSimpleItemController>();

    private static string GUI_PATH = "GUI/Warfare/Pirate/RobTabPanel";
    public static RobTabController Create()
    {

        GameObject prefabObj = Resources.Load(GUI_PATH) as GameObject;
        GameObject newControllerObj = (GameObject)GameObject.Instantiate(prefabObj);
        RobTabController newController = newControllerObj.GetComponent<RobTabController>();
        newController.Init();
        return newController;
    }

    private void Init()
    {
        robLabel.text = LanguageManager.GetInstance().GetText("dialog_rob_title");
        fameLabel.text = LanguageManager.GetInstance().GetText("dialog_rob_fame_shop_title");
        closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
    }

    public override void NextFrame()
    {
        robTabController_ = RobController.Create(this);
        AddTab(robTabController_);
        pirateExchangeTabController_ = PirateExchangeController.Create(this);
        AddTab(pirateExchangeTabController_);
        robTabController_.ActiveTab();
        activeTab_ = robTabController_;
        AssignTabs();
    }

    /// <summary>
    /// Clicking the rob tab while it is already active does nothing.
    /// </summary>
    public void OnTabRob()
    {
        if (activeTab_ == robTabController_)
        {
            return;
        }
        activeTab_.InActiveTab();
        activeTab_ = robTabController_;
        activeTab_.ActiveTab();
        AssignTabs();
    }

    public void OnTabFame()
    {

        if (activeTab_ == pirateExchangeTabController_)
        {
            return;
        }
        activeTab_.InActiveTab();
        activeTab_ = pirateExchangeTabController_;
        activeTab_.ActiveTab();
        AssignTabs();
    }

    /// <summary>
    /// 在抢劫页面刷新log信息。
    /// </summary>
    public void RefreshRobInfoBar(RobLogInfo[] robInfos, GameObject[] robInfoSimpleObjects)
    {
        // Previously created bar items are destroyed at once and the placeholder labels cleared,
        // so a second call replaces entries instead of stacking them.
        foreach (RobInfoSimpleItemController controller in infoBarItemControllers_)
        {
            GameObject.DestroyImmediate(controller.gameObject);
        }
        for (int j = 0; j < robInfoSimpleObjects.Length; j++)
        {
            NGUIUtility.SetLabelText(string.Empty, robInfoSimpleObjects[j].transform);
        }
        infoBarItemControllers_.Clear();
        int i = 0;
        // Walks robInfos from the end, placing entries whose IsAttack is false until every
        // placeholder is used; e.g. with 3 placeholders and logs [A,B,C,D,E] where D is an attack,
        // it places E, C, B.
        for (int j = robInfos.Length - 1; j >= 0; j--)
        {
            if (i >= robInfoSimpleObjects.Length)
            {
                break;
            }

            RobLogInfo robLogInfo = robInfos[j];

			if( !robLogInfo.IsAttack() ){
	            // Each item is parented to the placeholder's parent, copies its local position and
	            // has its scale reset to 1.
	            RobInfoSimpleItemController controller = RobInfoSimpleItemController.Create(preRobInfoSimpleItem, robLogInfo, robInfoSimpleObjects[i].transform.parent.gameObject);
	            controller.transform.localPosition = robInfoSimpleObjects[i].transform.localPosition;
	            controller.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	            infoBarItemControllers_.Add(controller);
	            // i only advances on placed items, so skipped attack entries leave no gaps in the
	            // row.
	            i++;
			}
        }
    }

    private void AssignTabs()
    {
        NGUIUtility.SetSprite(activeTab_ == robTabController_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, robTitleBg);
        NGUIUtility.SetSprite(activeTab_ == pirateExchangeTabController_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, fameTitleBg);
    }

    private void AddTab(TabItemController tabItem)
    {
        NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
        tabItem.InActiveTab();
    }

    /// <summary>
    /// Forwards the resume to the active tab, which is only set once NextFrame has run.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        activeTab_.OnResume();
    }

    public void OnClose()
    {
        // Closing is ignored while ExecutionManager reports a task; otherwise the active tab ends
        // first, then this panel.
        if (ExecutionManager.GetInstance().HasTask()) return;
        activeTab_.End();
        End();
    }

}
