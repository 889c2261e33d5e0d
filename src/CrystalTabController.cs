/*
 * Hosts the crystal screen's two tabs, inlay and merge, using the tab button objects as keys of a
 * dictionary of tab controllers. With a cabin, the main prefab is loaded and both tabs are added.
 * With a null cabin, the ONLY_GUI_PATH prefab is loaded and only the merge tab is added. Tabs are
 * added in frame callbacks: the inlay tab in NextFrame and the merge tab in LoadStep, while
 * NextSecFrame activates the preselected tab or the first. Switching and closing are allowed only
 * while the current tab permits them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 水晶界面的Tab
 */
public class CrystalTabController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Crystal/CrystalTabPanel";
    private const string ONLY_GUI_PATH = "GUI/Crystal/CrystalOnlyTabPanel";
    //UI
    public GameObject firstObj;
    public GameObject secObj;
    /// <summary>
    /// The tab to open; when it is null, NextSecFrame opens firstObj.
    /// </summary>
    public GameObject selectedObj;

    /// <summary>
    /// Set by ActiveTab through TryGetValue, so an unregistered button leaves it null.
    /// </summary>
    private TabItemController currentTab_;

    private CabinInfo cabin_;
    //数据
    private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();

    //---------------------------------------------------
    public static CrystalTabController Create(CabinInfo cabin)
    {
        GameObject obj = null;
        // 如果CabinInfo为空，则是指挥舱
        if (cabin == null)
        {
            obj = (GameObject)Instantiate((GameObject)Resources.Load(ONLY_GUI_PATH));
        }
        else
        {
            obj = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        }

        CrystalTabController tabController = obj.GetComponent<CrystalTabController>();
        tabController.Init(cabin);

        return tabController;
    }

    public void Init(CabinInfo cabin)
    {
        cabin_ = cabin;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_inlay_title"), firstObj.transform.FindChild("Label"));
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_title"), secObj.transform.FindChild("Label"));
    }

    public override void NextFrame()
    {
        if (cabin_ != null)
        {
            // Without a cabin there is no inlay tab, so ActiveTab(firstObj) then finds nothing.
            AddTab(firstObj, CrystalInlayController.Create(cabin_));
        }
        // The merge tab is created a few frames later, inside LoadStep, which opens it when it was
        // preselected.
        StartCoroutine(LoadStep());

    }

    public IEnumerator LoadStep()
    {
        // Unity treats any yielded int as a one-frame wait, so the merge tab is added on the next
        // frame.
        yield return 5;

        AddTab(secObj, CrystalSyntheticController.Create());
        // Activation before AddTab finds no entry, so a preselected merge tab is opened here.
        if (selectedObj == secObj)
        {
            ActiveTab(secObj);
        }
    }

    public override void NextSecFrame()
    {
        if (selectedObj == null)
        {
            ActiveTab(firstObj);
        }
        else
        {
            ActiveTab(selectedObj);
        }
    }

    public void OnInlay()
    {
        OnTab(firstObj);
        // selectedObj is updated even when OnTab refused the switch.
        selectedObj = firstObj;
    }

    public void OnSparComp()
    {
        OnTab(secObj);
        selectedObj = secObj;
    }

    public void OnTab(GameObject target)
    {
        // A tab that forbids switching blocks the change; only the cabin-less panel shows a tip
        // explaining why.
        if (currentTab_ == null || currentTab_.IsPermiteSwitch())
        {
            ActiveTab(target);
        }
        else
        {
            // 如果cabin_==null，那么是处于指挥舱的面板
            if (cabin_ == null)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_button_shouldnot_switch"));
            }
        }
    }

    public void OnClose(GameObject target)
    {
        // Close is ignored while the current tab blocks switching.
        if (currentTab_ == null || currentTab_.IsPermiteSwitch())
        {
            End();
        }
    }

    /// <summary>
    /// Builds a list for the knapsack view from copies of the stored crystals, then adds one for
    /// each crystal inlaid in each cabin of the current ship, merging by item type. For example, 2
    /// stored crystals of a type plus one inlaid crystal of that type give 3.
    /// </summary>
    public void OnKnapsack()
    {
        List<KnapsackItem> knapsackItems = new List<KnapsackItem>();
        List<KnapsackItem> crystals = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
        foreach (KnapsackItem item in crystals)
        {
            knapsackItems.Add(item.Copy());
        }

        try
        {
            //所有仓室
            List<CabinInfo> cabins = PlayerInfo.GetInstance().GetCurShip().GetCabins();

            foreach (var cabinInfo in cabins)
            {
                CrystalItem crystalItem;
                foreach (CrystalItem crystal in cabinInfo.GetCrystals().Values)
                {
                    crystalItem = crystal;
                    // Null slots in a cabin's crystal map are skipped.
                    if (crystalItem != null)
                    {
                        // 水晶相同，仓库水晶数量自动增加一个
                        KnapsackItem knapsackItem = knapsackItems.Find(it => (it.GetItemType() == crystalItem.GetItem().GetItemType()));
                        if (knapsackItem != null)
                        {
                            knapsackItem.AddNum(1);
                        }
                        else
                        {
                            KnapsackItem addItem = crystalItem.GetItem().Copy();
                            addItem.SetNum(1);
                            knapsackItems.Add(addItem);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception while walking the cabins is only logged, and the view still opens with
            // whatever was gathered.
            BJDebug.Log("[CrystalTabController] Error:" + e.ToString());
        }

        KnapsackDetailController.Create(knapsackItems);
    }

    public override void End()
    {
        // Every tab is deactivated before the panel ends.
        foreach (var tabItem in tabs_.Values)
        {
            tabItem.Unactive();
        }

        base.End();
    }

    public override void OnResume()
    {
        base.OnResume();
        if (currentTab_ != null)
        {
            currentTab_.OnResume();
        }
    }

    public override void OnPrePage()
    {
        if (currentTab_ != null)
        {
            currentTab_.OnPrePage();
        }
    }

    public override void OnNextPage()
    {
        if (currentTab_ != null)
        {
            currentTab_.OnNextPage();
        }
    }

    private void ActiveTab(GameObject tabObj)
    {
        // Only a registered button changes anything: the other tabs are deactivated and
        // unselected, then the target is activated.
        if (tabs_.TryGetValue(tabObj, out currentTab_))
        {
            foreach (KeyValuePair<GameObject, TabItemController> item in tabs_)
            {
                if (item.Key != tabObj)
                {
                    item.Value.InActiveTab();
                    SelectTab(item.Key, false);
                }
            }

            currentTab_.ActiveTab();
            SelectTab(tabObj, true);
        }
    }

    private void AddTab(GameObject tabObj, TabItemController tabItem)
    {
        // Dictionary.Add throws if the same button is added twice.
        tabs_.Add(tabObj, tabItem);
        NGUIUtility.SetParent(tabItem.gameObject, gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1.0f);
        // New tabs start hidden until ActiveTab picks one.
        tabItem.InActiveTab();
    }

    private void SelectTab(GameObject tabObj,bool isSelect)
    {
        // Uses the first UISprite under the button; a button without one is left unchanged.
        UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = isSelect ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME;

        }

    }

}
