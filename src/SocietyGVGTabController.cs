/*
 * Runs a tabbed panel in which each tab owns a TabItemController built from its prefab. Awake
 * builds each controller and wires its ActiveTab and InActiveTab events to show or hide the tab's
 * GameObject. It then hides every tab and hooks the click handlers. NextFrame picks the first tab
 * that reports itself as the default, or else the first tab. SelectTab keeps selectTab_ as the
 * single active tab and swaps the title sprites between normal and pressed.
 */
using UnityEngine;

public class SocietyGVGTabController : UIRootComponent 
{
	public GameObject closeObj;
	public UITabItem[] tabs;
	protected UITabItem selectTab_;
	
	public static SocietyGVGTabController Create(string path)
	{
		GameObject prefab = (GameObject)Object.Instantiate(Resources.Load(path));
		SocietyGVGTabController controller = prefab.GetComponent<SocietyGVGTabController>();
		return controller;
	}
	
	public override void Awake()
	{
		for (int i = 0; i < tabs.Length; i++) 
		{
			UITabItem tab = tabs[i];
			tab.title.Refresh();
			
			tab.controller = BuildTabController(tab);
			tab.controller.AssignGameObject();
			// Both listeners are keyed by this component's instance ID.
			tab.controller.AddEventListener("ActiveTab", delegate(GameObject go) { go.SetActive(true); }, GetInstanceID().ToString());
			tab.controller.AddEventListener("InActiveTab", delegate(GameObject go) { go.SetActive(false); }, GetInstanceID().ToString());
			// Every tab starts hidden, so only the one chosen in NextFrame becomes visible.
			tab.controller.InActiveTab();
			tab.controller.SetComponent(this);
			UIEventListener.Get(tab.collider).onClick = OnTab;
		}
		
		UIEventListener.Get(closeObj).onClick = OnClose;
		
		base.Awake();
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
		
		for (int i = 0; i < tabs.Length; i++) 
		{
			UITabItem tab = tabs[i];
			if (tab.controller.IsDefaultSelect())
			{
				SelectTab(tab);
				break;
			}
		}
		
		// Falls back to the first tab when no tab is the default, or when SelectTab refused the
		// default one.
		if (selectTab_ == null)
		{
			SelectTab(tabs[0]);
		}
		
	}
	
	public override void End()
	{
		base.End();
	}
	
	
	protected string GetNormalBtnName() 
	{
		return NGUIUtility.NORMAL_SPRITE_NAME;
	}
	
	protected string GetPressedBtnName() 
	{
		return NGUIUtility.SELECT_SPRITE_NAME;
	}
	
	protected bool OnSwitchTab(UITabItem nextTab)
	{
		return true;
	}
	
	protected void OnClose (GameObject go)
	{
		if (selectTab_.controller == null)
		{
			return;
		}
		
		selectTab_.controller.OnClose ();
	}
	
	protected void OnTab(GameObject go)
	{
		UITabItem tab = FindTab(go);
		if (tab == null)
		{
			return;
		}
		
		if (!OnSwitchTab(tab))
		{
			return;
		}
		
		if (selectTab_ == null) 
		{
			SelectTab(tab);
			return;
		}
		
		// The current tab's controller can veto leaving it; a refusal keeps the present selection.
		if (selectTab_.controller.IsPermiteSwitch())
		{
			SelectTab(tab);
		}
	}
	
	private UITabItem FindTab(GameObject go) 
	{
		for (int i = 0; i < tabs.Length; i++) 
		{
			if (go == tabs[i].collider) 
			{
				return tabs[i];
			}
		}
		return null;
	}
	
	protected TabItemController BuildTabController(UITabItem tabItem) 
	{
		TabItemController controller = TabItemController.Create(tabItem.preTabItemObj, gameObject);
		return controller;
	}
	
	public void SelectTab (UITabItem tab)
	{
		if (selectTab_ == tab)
		{
			return;
		}
		
		// The third tab opens only when the player has joined a society; otherwise a tip is shown
		// and the selection stays as it was.
		if (tab == tabs[2] && !SocietyManager.GetInstance().IsJoinSociety())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageGVGKey.must_add_society.ToString()));
			return;
		}
		
		// The old tab is hidden and its sprite reset before the new one is activated, so at most
		// one tab is shown at a time.
		if (selectTab_ != null)
		{
			selectTab_.controller.InActiveTab();
			NGUIUtility.SetSprite(GetNormalBtnName(), selectTab_.titleBg);
		}
		
		selectTab_ = tab;
		selectTab_.controller.ActiveTab();
		NGUIUtility.SetSprite(GetPressedBtnName(), selectTab_.titleBg);
	}
	
	public void SelectTabByIndex(int tabIndex) 
	{
		SelectTab(tabs[tabIndex]);
	}
}
