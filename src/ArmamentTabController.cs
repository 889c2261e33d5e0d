/*
 * Hosts the armament level and step tabs, switches between them and keeps the step red tip in
 * sync. The level tab is added in NextFrame and the step tab by the LoadStep coroutine.
 * NextSecFrame then activates selectedObj, which OnStronger or OnUpgrade may have set, or else the
 * level tab. OnTab and OnClose go through only when currentTab_ allows switching, so a step-up in
 * progress blocks both. A VarDetect polled in Update passes ArmamentManager's has-step state to
 * DoShowStep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArmamentTabController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Armament/ArmamentTabPanel";

    public GameObject levelObj;
	public GameObject stepObj;
	public GameObject preKnapsackObj;
    public GameObject stepRedTipObj;
	private GameObject selectedObj;
	private TabItemController currentTab_;
	/// <summary>
	/// Maps each tab button object to its controller; ActiveTab ignores buttons that have not been
	/// added yet.
	/// </summary>
	private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();
	private List<VarDetect> varDetects_ = new List<VarDetect>();
	
    public static ArmamentTabController Create()
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        ArmamentTabController panel = obj.GetComponent<ArmamentTabController>();
        panel.Init();
        return panel;
    }

    public void Init()
    {
        VarDetect detector = new VarDetect(DetectStep, DoShowStep);
        varDetects_.Add(detector);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_level_title"), levelObj.transform.FindChild("Label"));
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_armament_step_title"), stepObj.transform.FindChild("Label"));
    }

    /// <summary>
    /// Registers this panel with RedTipManager before resetting the red tips; OnDestroy undoes the
    /// registration.
    /// </summary>
    public override void Start()
    {
        RedTipManager.GetInstance().SetCurPanelObj(gameObject);
        RedTipManager.GetInstance().ResetArmamentRed();
        base.Start();
    }
					   
	public override void NextFrame()
	{
		AddTab(levelObj, ArmamentLevelController.Create());
        // The step tab is created a few frames later; until AddTab runs, ActiveTab(stepObj) finds
        // no entry and does nothing, so a preselected step tab is opened once it is added.
        StartCoroutine(LoadStep());
    }

    public IEnumerator LoadStep()
    {
        yield return 5;
        AddTab(stepObj, ArmamentStepController.Create());
        if (selectedObj == stepObj)
        {
            ActiveTab(stepObj);
        }
    }

	/// <summary>
	/// A preset selectedObj wins over the default level tab. If it is the step tab and LoadStep has
	/// not run yet, nothing is activated until LoadStep runs.
	/// </summary>
	public override void NextSecFrame()
	{
        if (selectedObj != null)
        {
            ActiveTab(selectedObj);
            return;
        }
		ActiveTab(levelObj);
	}
	
	void Update()
	{
		foreach(VarDetect detector in varDetects_)
		{
			detector.Update();
		}
	}

	public void OnTab(GameObject target)
	{
        if (currentTab_.IsPermiteSwitch())
        {
            ActiveTab(target);
        }
	}

	public void OnClose(GameObject target)
	{
		if (currentTab_.IsPermiteSwitch())
		{
			End();
		}
	}
	
	/// <summary>
	/// Every tab gets Unactive before the panel itself ends.
	/// </summary>
	public override void End()
	{
		foreach (TabItemController item in tabs_.Values)
		{
			item.Unactive();
		}
		
		base.End();
	}

	public void OnKnapsack()
	{
		// A new list is built, so adding the step book group leaves the list the manager returned
		// untouched.
		List<KnapsackItem> knapsackItemList = new List<KnapsackItem>(KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Armament));
		
		knapsackItemList.AddRange(KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.ArmamentStepBook));
		
		KnapsackDetailController.Create(preKnapsackObj, knapsackItemList);
    }

    /// <summary>
    /// Resume and paging are forwarded to the active tab, which must already be set by then.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        currentTab_.OnResume();
    }

    public override void OnPrePage()
    {
        currentTab_.OnPrePage();
    }

    public override void OnNextPage()
    {
        currentTab_.OnNextPage();
    }

	public void OnSelectTab(GameObject tabObj)
	{
		ActiveTab(tabObj);
	}

    public void OnStronger()
    {
        selectedObj = levelObj;
    }

    public void OnUpgrade()
    {
        selectedObj = stepObj;
    }

	/// <summary>
	/// A tab object that is not added yet leaves the current tab as it is.
	/// </summary>
	private void ActiveTab(GameObject tabObj)
	{
		TabItemController tab;
		if (tabs_.TryGetValue(tabObj, out tab))
		{
			currentTab_ = tab;
			// Every other tab is hidden and its button set to the normal sprite before the chosen
			// tab is activated and highlighted.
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
		// Dictionary.Add throws if the same button is added twice. The tab is parented under this
		// panel, moved along z with GetRefineVec, and starts hidden.
		tabs_.Add(tabObj, tabItem);
        NGUIUtility.SetParent(tabItem.gameObject, gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1);
        tabItem.InActiveTab();
    }

    private void SelectTab(GameObject tabObj, bool isSelect)
    {
        // Only the first UISprite found under the button changes; a button without one is skipped.
        UISprite sprite = tabObj.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = isSelect ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME;
        }
    }

    public void OnSelect()
    {
        if (selectedObj != null)
        {
            ActiveTab(selectedObj);
        }
    }

    private bool DetectStep()
    {
        return ArmamentManager.GetInstance().GetIsHasStep();
    }

    private void DoShowStep(bool newState)
    {
        NGUITools.SetActive(stepRedTipObj.gameObject, newState);
    }

    void OnDestroy()
    {
        // Cleanup runs only while a panel is registered; it clears the registration and resets the
        // armament and navigation red tips.
        if (RedTipManager.GetInstance().GetCurPanelObj() != null)
        {
            RedTipManager.GetInstance().SetCurPanelObj(null);
            RedTipManager.GetInstance().ResetArmamentRed();
            RedTipManager.GetInstance().ResetNavigationRed();
        }
    }
}
