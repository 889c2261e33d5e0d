/*
 * A tab container built from a prefab. Awake creates one TabItemController per UITabItem, starts
 * each one hidden and wires its collider clicks to OnTab. NextFrame then selects the default tab.
 * SelectTab deactivates the previous controller, activates the new one and swaps the title sprites
 * and labels. The static index_ carries the tab requested through Create into Awake and is reset
 * to -1 on close.
 */
using System;
using UnityEngine;

[Serializable]
public class UITabItem
{
    public LanguageTitlesTextPair title;
    public LanguageTitlesTextPair selectTitle;
    public Transform titleBg;
    public GameObject collider;
    public GameObject preTabItemObj;
    public TabItemController controller;
}

public class UITabsComponent : UIRootComponent
{
    /// <summary>
    /// Static, so every instance shares it. Create sets it before instantiating, which lets Awake
    /// read it.
    /// </summary>
    public static int index_ = -1;
    public Transform titleTrans;
    public GameObject closeObj;
    public UITabItem[] tabs;

    protected UITabItem selectTab_;

    private SystemDelegate.VoidDelegate closeCallback_;

    public static UITabsComponent Create(string path)
    {
        index_ = -1;
        // A new instance is made from the resource on each call, and the caller gets its
        // UITabsComponent.
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        UITabsComponent tabsComp = go.GetComponent<UITabsComponent>();
        return tabsComp;
    }

    public static UITabsComponent Create(string path, int index)
    {
        index_ = index;
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        UITabsComponent tabsComp = go.GetComponent<UITabsComponent>();
        return tabsComp;
    }

    public override void Awake()
    {
        SetTitleLabel();
        for (int i = 0; i < tabs.Length; ++i)
        {
            UITabItem tabItem = tabs[i];
            tabItem.title.Refresh();
            if (tabItem.selectTitle.label != null)
            {
                tabItem.selectTitle.Refresh();
            }
            tabItem.controller = BuildTabController(tabItem);
            tabItem.controller.AssignGameObject();
            // Both listeners use this component's instance ID as their key. They show or hide the
            // GameObject that the event passes as the tab goes active or inactive.
            tabItem.controller.AddEventListener("ActiveTab",
                                                delegate(GameObject go) { go.SetActive(true); },
                                                GetInstanceID().ToString());
            tabItem.controller.AddEventListener("InActiveTab",
                                                delegate(GameObject go) { go.SetActive(false); },
                                                GetInstanceID().ToString());
            // Each tab starts faded out and hidden, so only the tab chosen later appears.
            tabItem.controller.InActiveTab();
            tabItem.controller.SetComponent(this);
            UIEventListener.Get(tabItem.collider).onClick = OnTab;
        }
        if (closeObj != null)
        {
            UIEventListener.Get(closeObj).onClick = OnClose;
        }
        // Runs after every controller exists, because it writes to each of them.
        InitCurDefaultSelect();
        base.Awake();
    }

    private void InitCurDefaultSelect()
    {
        // With no requested index, each controller keeps its default of true, so NextFrame picks
        // the first tab.
        if (index_ < 0)
        {
            return;
        }
        for (int i = 0; i < tabs.Length; ++i)
        {
            UITabItem tabItem = tabs[i];
            // Example: index_ 2 with four tabs marks only the third as default. An index past the
            // end marks none, and NextFrame falls back to tabs[0].
            if (i == index_)
            {
                tabItem.controller.SetDefaultSelect(true);
            }
            else
            {
                tabItem.controller.SetDefaultSelect(false);
            }
        }
    }

    public override void NextFrame()
    {
        base.NextFrame();
        for (int i = 0; i < tabs.Length; ++i)
        {
            UITabItem tabItem = tabs[i];
            if (tabItem.controller.IsDefaultSelect())
            {
                SelectTab(tabItem);
                break;
            }
        }
        // The fallback to the first tab covers the case where no controller is marked as default.
        if (selectTab_ == null)
        {
            SelectTab(tabs[0]);
        }
    }

    protected virtual string GetNormalBtnName()
    {
        return NGUIUtility.NORMAL_SPRITE_NAME;
    }

    protected virtual string GetPressedBtnName()
    {
        return NGUIUtility.SELECT_SPRITE_NAME;
    }

    /// <summary>
    /// Hook for subclasses to veto a switch before the current tab is asked. The base class allows
    /// every switch.
    /// </summary>
    protected virtual bool OnSwitchTab(UITabItem nextTab)
    {
        return true;
    }

    public void SetCloseCallback(SystemDelegate.VoidDelegate closeCallback)
    {
        closeCallback_ = closeCallback;
    }

    protected virtual void OnClose(GameObject go)
    {
        if (selectTab_ == null || selectTab_.controller == null)
        {
            return;
        }
        if (closeCallback_ != null)
        {
            closeCallback_();
        }
        // Reset before closing, so a later Create with no index does not reuse this selection.
        index_ = -1;
        // The controller's OnClose checks its close function and then ends component_, which Awake
        // set to this component.
        selectTab_.controller.OnClose();
    }

    protected virtual void OnTab(GameObject go)
    {
        UITabItem tabItem = FindTab(go);
        if (tabItem == null)
        {
            return;
        }
        if (!OnSwitchTab(tabItem))
        {
            return;
        }
        // The first selection skips the current tab's permission check, since no tab is selected
        // yet.
        if (selectTab_ == null)
        {
            SelectTab(tabItem);
            return;
        }
        // IsPermiteSwitch fires preChangeTab on the current tab, whose listeners may refuse.
        // Clicking the tab that is already selected still asks, and SelectTab then returns early.
        if (selectTab_.controller.IsPermiteSwitch())
        {
            SelectTab(tabItem);
        }
    }

    private UITabItem FindTab(GameObject go)
    {
        for (int i = 0; i < tabs.Length; ++i)
        {
            if (go == tabs[i].collider)
            {
                return tabs[i];
            }
        }
        return null;
    }

    protected virtual TabItemController BuildTabController(UITabItem tabItem)
    {
        TabItemController tabController = TabItemController.Create(tabItem.preTabItemObj, gameObject);
        return tabController;
    }

    public virtual void SelectTab(UITabItem tab)
    {
        // Reselecting the current tab does nothing, so its controller is not activated twice.
        if (selectTab_ == tab)
        {
            return;
        }
        if (selectTab_ != null)
        {
            selectTab_.controller.InActiveTab();
            NGUIUtility.SetSprite(GetNormalBtnName(),
                                  selectTab_.titleBg);
            // Labels are swapped only when the tab has a separate selected-title label. Otherwise
            // the single title stays shown.
            if (selectTab_.selectTitle.label != null)
            {
                selectTab_.title.label.gameObject.SetActive(true);
                selectTab_.selectTitle.label.gameObject.SetActive(false);
            }
        }
        selectTab_ = tab;
        selectTab_.controller.ActiveTab();
        NGUIUtility.SetSprite(GetPressedBtnName(),
                              selectTab_.titleBg);
        if (selectTab_.selectTitle.label != null)
        {
            selectTab_.title.label.gameObject.SetActive(false);
            selectTab_.selectTitle.label.gameObject.SetActive(true);
        }
    }

    public virtual void SelectTabByIndex(int tabIndex)
    {
        // tabIndex counts UITabItem entries in the order of the tabs array.
        SelectTab(tabs[tabIndex]);
    }

    public void OnBarTabBuyFirst()
    {
        // Needs a selected tab. The message goes to the selected controller's GameObject.
        selectTab_.controller.SendMessage("OnSecondBuyButton");
    }

    private const string WAR_SHIP_LEFT_PANEL_PATH = "GUI/WarShip/WarShipLeftPanel";

    public void OnWarShip()
    {
        EndWithMask();
        // The static Create also resets index_ to -1, so the new panel opens on its default tab.
        Create(WAR_SHIP_LEFT_PANEL_PATH);
    }

    private const string SHIP_ATLAS_TAB_PANEL_PATH = "GUI/Suit/ShipAtlasTabPanel";

    public void OnShipAtlas()
    {
        EndWithMask();
        Create(SHIP_ATLAS_TAB_PANEL_PATH);
    }

    public bool IsInheritance()
    {
        // Any ship above level 1, or at level 1 with a step of 0 or more, counts. Example: level 1
        // with step -1 does not count, but step 0 does. An empty list gives false.
        System.Collections.Generic.List<WarShipInfo> infos = WarShipManager.GetInstance().GetWarShipInfo();
        foreach (WarShipInfo info in infos)
        {
            if (info.GetLevel() > 1)
            {
                return true;
            }
            if (info.GetLevel() == 1 && info.GetStep() >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public virtual void SetTitleLabel()
    {
        
    }

    #region
    /// <summary>
    /// Same steps as OnClose, for callers that have no clicked GameObject to pass.
    /// </summary>
    public void Close()
    {
        if (selectTab_ == null || selectTab_.controller == null)
        {
            return;
        }
        if (closeCallback_ != null)
        {
            closeCallback_();
        }
        index_ = -1;
        selectTab_.controller.OnClose();
    }

    #endregion
}
