/*
 * Hosts a tab panel built from a prefab. NextFrame creates one TabItemController per UITabItem,
 * wires show and hide listeners and click handlers, and then selects a default tab. The static
 * index_ carries the chosen default from Create to the later NextFrame; if nothing is chosen, the
 * second tab is used. A switch goes through OnSwitchTab, which can refuse the second or third tab,
 * and then through the current tab's IsPermiteSwitch. Closing runs an optional callback and passes
 * the close on to the selected tab's controller.
 */
using UnityEngine;

public class WarShipTabController : UIRootComponent
{
	private const string WAR_SHIP_LEFT_PANEL_PATH = "GUI/WarShip/WarShipLeftPanel";
	private const string SHIP_ATLAS_TAB_PANEL_PATH = "GUI/Suit/ShipAtlasTabPanel";

	public Transform titleTrans;

	public LanguageBasicTextPair closeLabel;
	public GameObject closeObj;

	public UITabItem[] tabs;
	/// <summary>
	/// Static, so a value set by Create(path, index) reaches NextFrame of the new panel; Create(path)
	/// and OnClose reset it.
	/// </summary>
	public static int index_ = -1;
	
	protected UITabItem selectTab_;
	
	private SystemDelegate.VoidDelegate closeCallback_;

	public static WarShipTabController Create(string path)
	{
		// Resetting here means a plain Create ignores any index left by an earlier Create(path,
		// index).
		index_ = -1;
		GameObject formation = (GameObject)Instantiate(Resources.Load(path));
		WarShipTabController controller = formation.GetComponent<WarShipTabController>();
		return controller;
	}
	
	public static WarShipTabController Create(string path,int index)
	{
		index_ = index;
		GameObject formation = (GameObject)Instantiate(Resources.Load(path));
		WarShipTabController controller = formation.GetComponent<WarShipTabController>();
		return controller;
	}

	public override void Start()
	{
		if(closeLabel.label != null)
			closeLabel.Refresh();

		if(closeObj != null)
			UIEventListener.Get(closeObj).onClick = OnClose;

		if(titleTrans != null)
				NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("woodroom_title"),titleTrans);
		base.Start();
	}
	private void InitCurDefaultSelect(){
		// A negative index leaves each tab's own default flag as it was.
		if(index_ < 0){
			return;
		}
		
		for(int i = 0;i < tabs.Length;i++)
		{
			UITabItem tab = tabs[i];
			if(i == index_)
			{
				tab.controller.SetDefaultSelect(true);
			}
			else{
				tab.controller.SetDefaultSelect(false);

			}
		}
	}
	/// <summary>
	/// Tab controllers are built here, a frame after Start; InitCurDefaultSelect then sets their
	/// default flags from index_.
	/// </summary>
	public override void NextFrame()
	{
		for(int i = 0;i < tabs.Length;i++)
		{
			UITabItem tab = tabs[i];
			tab.title.Refresh();
			tab.controller = BuildTabController(tab);
			tab.controller.AssignGameObject();
			tab.controller.AddEventListener("ActiveTab", 
			                                (GameObject go) => { 
				// Listeners are registered under this component's instance id; the tab's object is
				// shown on activation and hidden on deactivation.
				go.SetActive(true);
			},GetInstanceID().ToString());

			tab.controller.AddEventListener("InActiveTab", 
			                                (GameObject go) => { 
				go.SetActive(false);
			},GetInstanceID().ToString());
			// Every tab starts inactive, so only the tab selected below is shown.
			tab.controller.InActiveTab();
			tab.controller.SetComponent(this);
			UIEventListener.Get(tab.collider).onClick = OnTab;
		}
		InitCurDefaultSelect();

		for(int i = 0;i < tabs.Length;i++)
		{			
			UITabItem tab = tabs[i];
			// The first tab flagged as default wins, and any later flags are ignored.
			if(tab.controller.IsDefaultSelect())
			{
				SelectTab(tab);
				break;
			}
		}
		if(selectTab_ == null)
		{
			// The fallback is the second tab, so tabs must hold at least two entries.
			SelectTab(tabs[1]);
		}

		base.NextFrame();
	}

	public override void End()
	{
		// With more than two UIs open the panel ends with a mask; otherwise the base End is used.
		if (UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			base.End();
		}
	}
	
	protected virtual string GetNormalBtnName()
	{
		return NGUIUtility.TAB_NORMAL_NAME;
	}
	
	protected virtual string GetPressedBtnName()
	{
		return NGUIUtility.TAB_SELECT_NAME;
	}

	protected virtual bool OnSwitchTab(UITabItem nextTab)
    {
        // Tabs are compared by reference. tabs[1] needs at least one ship, and tabs[2] needs an
        // inheritable ship and then at least one ship.
        if (nextTab == tabs[1])
        {
            return isHasWarShip();
        }

        if (nextTab == tabs[2])
        {
            if(!IsInheritance())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_undecomposition.ToString()));
                return false;
            }
            return isHasWarShip();
        }
        
        return true;
    }

	public void SetCloseCallback(SystemDelegate.VoidDelegate closeCallback)
	{
		closeCallback_ = closeCallback;
	}

	protected virtual void OnClose(GameObject go)
	{
		// A close arriving before the selected tab has a controller does nothing, and the callback
		// does not run.
		if(selectTab_.controller == null){return;}

		if(closeCallback_ != null){closeCallback_();}
        index_ = -1;
		selectTab_.controller.OnClose();
	}
	
	protected virtual void OnTab(GameObject go)
	{
		UITabItem t = FindTab(go);
		if(t == null){return;}
		
		if(false == OnSwitchTab(t)){return;}

		if(selectTab_ == null)
		{
			SelectTab(t);
			return;
		}
		
		// Once a tab is selected, the switch happens only if the current tab allows it.
		if(selectTab_.controller.IsPermiteSwitch())
		{
			SelectTab(t);
		}
	}
	
	private UITabItem FindTab(GameObject go)
	{
		for(int i = 0;i < tabs.Length;i++)
		{
			if(go == tabs[i].collider)
			{
				return tabs[i];
			}
		}
		
		return null;
	}
	
	protected virtual TabItemController BuildTabController(UITabItem tabItem)
	{
		TabItemController controller = TabItemController.Create(tabItem.preTabItemObj, gameObject);

		return controller;
	}
	
	public virtual void SelectTab(UITabItem tab)
	{
		// Selecting the current tab again returns early, so ActiveTab and NextFrame are not
		// repeated.
		if(selectTab_ == tab){return;}
		if(selectTab_ != null)
		{
			selectTab_.controller.InActiveTab();
			NGUIUtility.SetSprite(GetNormalBtnName(), selectTab_.titleBg);
		}
		
		selectTab_ = tab;
		selectTab_.controller.ActiveTab();
		selectTab_.controller.NextFrame();
		
		NGUIUtility.SetSprite(GetPressedBtnName(), selectTab_.titleBg); 
	}


	public virtual void SelectTabByIndex(int tabIndex) {
		SelectTab(tabs[tabIndex]);
	}

	public bool IsInheritance(){
		foreach(WarShipInfo info in WarShipManager.GetInstance().GetWarShipInfo()){
			// A ship qualifies at a level above 1, or at level 1 with a step of 0 or more; level 1
			// with step -1 does not qualify.
			if(info.GetLevel() > 1){
				return true;
			}
			else if(info.GetLevel() == 1 && info.GetStep() >= 0){
				return true;
			}
		}
		return false;
	}

	private bool isHasWarShip()
	{
		// An empty ship list shows the tip and blocks the switch.
		if(WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
			return false;
		}
		return true;
	}
 
}
