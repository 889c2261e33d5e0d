/*
 * Window with two tabs, the store and a knapsack info panel; it keeps one tab visible and
 * highlights its title. Init builds both tabs, parents them here and deactivates them, and
 * NextFrame then activates the store tab. Passing a friend id opens that friend's store, and null
 * opens the player's own.
 */
using UnityEngine;

public class StoreTabController : UIRootComponent {
    const string GUI_PATH = "GUI/Store/StoreTabPanel";

    public LanguageTitlesTextPair storeTitleLabel;
    public LanguageTitlesTextPair knapsackInfoLabel;
    public LanguageBasicTextPair closeBtnLabel;
    public GameObject preKnapsackInfoObj;
    public Transform storeTabTitleBg;
    public Transform knapsackTabTitleBg;

    StoreController storeController_;
    TabItemController knapsackInfoController_;
    TabItemController activeTab_;

    public static StoreTabController Create(string friendId)
    {
        GameObject obj = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        StoreTabController controller = obj.GetComponent<StoreTabController>();
        controller.Init(friendId);
        return controller;
    }

    public static StoreTabController Create()
    {
        return Create(null);
    }

    public void Init(string friendId)
    {
        storeTitleLabel.Refresh();
        knapsackInfoLabel.Refresh();
        closeBtnLabel.Refresh();

        storeController_ = StoreController.Create(friendId);
        AddTab(storeController_);

        knapsackInfoController_ = TabItemController.Create(preKnapsackInfoObj,this.gameObject);
        AddTab(knapsackInfoController_);
    }

    /// <summary>
    /// activeTab_ is set only here, so the tab handlers and OnClose expect NextFrame to have run
    /// first.
    /// </summary>
    public override void NextFrame()
    {
        base.NextFrame();

        activeTab_ = storeController_;
        storeController_.ActiveTab();
        AssignTabs();
    }

    /// <summary>
    /// The old tab is deactivated before the store is shown; the early return skips toggling a tab
    /// that is already active.
    /// </summary>
    public void OnTabStore()
    {
        if (activeTab_ == storeController_) return;
        activeTab_.InActiveTab();
        activeTab_.gameObject.SetActive(false);
        activeTab_ = storeController_;
        activeTab_.gameObject.SetActive(true);
        activeTab_.ActiveTab();
        AssignTabs();
    }

    public void OnTabKnapsack()
    {
        if (activeTab_ == knapsackInfoController_) return;
        activeTab_.InActiveTab();
       activeTab_.gameObject.SetActive(false);
        activeTab_ = knapsackInfoController_;
        activeTab_.gameObject.SetActive(true);
        activeTab_.ActiveTab();
        AssignTabs();
    }

    public void OnClose()
    {
        activeTab_.InActiveTab();
        End();
    }

    /// <summary>
    /// Every tab starts inactive, so the only one shown is the one chosen later.
    /// </summary>
    void AddTab(TabItemController tabItem)
    {
        NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1.0f);
        tabItem.InActiveTab();
    }

    /// <summary>
    /// Both title backgrounds are set every time, so only the active tab shows the selected sprite.
    /// </summary>
    void AssignTabs()
    {
        NGUIUtility.SetSprite((activeTab_ == storeController_) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, storeTabTitleBg);
        NGUIUtility.SetSprite((activeTab_ == knapsackInfoController_) ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, knapsackTabTitleBg);
    }
}
