/*
 * Runs a two-tab window for visiting a friend, with a social tab and the friend's store tab
 * switched by OnTabTribute and OnTabStore. Start records the panel depth and sets the labels.
 * NextFrame builds both tabs at that depth, parents them here and starts on the social tab.
 * activeTab_ tracks the shown tab and AssignTabs highlights its header. The store tab opens only
 * when the friend's current ship has the Cheese cabin open.
 */
using UnityEngine;

public class FriendSocialTabsComponent : UIRootComponent {
	
	public GameObject CloseObj;
	
	public UILabel friendSocialLabel;
	public UILabel storeLabel;
	
	public Transform socialTitleBgTrans;
	public Transform storeTitleBgTrans;
	
	public GameObject preSocialItem;
	public GameObject preStoreItem;
	
	private TabItemController friendSocialTabController_;
	private TabItemController storeTabController_;
	private TabItemController activeTab_;
	private int curDepth_;
	
	private FriendPlayerInfo friendPlayerInfo_;
   
	public static FriendSocialTabsComponent Create(string path)
	{
		var go = (GameObject)Instantiate(Resources.Load(path)) ;
		FriendSocialTabsComponent component = go.GetComponent<FriendSocialTabsComponent>();
		
		return component;
	}
	
	/// <summary>
	/// Static, so the value set by the two-argument Create stays until the next such call.
	/// </summary>
	public static int index_ = -1;
	public static FriendSocialTabsComponent Create(string path, int index)
	{
		index_ = index;
		var go = (GameObject)Instantiate(Resources.Load(path)) ;
		FriendSocialTabsComponent component = go.GetComponent<FriendSocialTabsComponent>();
		
		return component;
	}
	
	public override void Start()
	{
		// Read in Start so NextFrame can build the tabs at this panel's depth.
		curDepth_ = gameObject.GetComponent<UIPanel>().depth;
		
		friendSocialLabel.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.friend_social_drift_title.ToString());
		storeLabel.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_store_title.ToString());
		
		base.Start();
	}
	
	public override void NextFrame()
	{
		friendSocialTabController_ = TabItemController.CreateWithDepth(preSocialItem, this.gameObject, curDepth_) as TabItemController;
		AddTab(friendSocialTabController_);
		
		friendPlayerInfo_ = FriendManager.GetInstance().GetFriendPlayerInfo();
		
		storeTabController_ = StoreController.CreateWithPrefab(friendPlayerInfo_.GetUserId() ,preStoreItem, curDepth_) as TabItemController;
		AddTab(storeTabController_);
		
		// AddTab leaves both tabs inactive; only the social tab is activated here.
		friendSocialTabController_.ActiveTab();
		activeTab_ = friendSocialTabController_;
		
		AssignTabs();
	}
	
	public void OnTabTribute()
	{
		if(activeTab_ == friendSocialTabController_)
		{
			return;
		}
		
		// The social tab's object is switched back on because OnTabStore disables it when leaving.
		activeTab_.InActiveTab();
		activeTab_ = friendSocialTabController_;
		activeTab_.gameObject.SetActive(true);
		activeTab_.ActiveTab();
		
		AssignTabs();
	}
	
	public void OnTabStore()
	{
		if(activeTab_ == storeTabController_)
		{
			return;
		}
		
		// Looks up the cabin id by name and checks it on the friend's ship, not the player's.
		int storeId = CabinFactory.GetInstance().GetCabinId("Cheese");
		if(!IsOpenCabin(storeId))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_friend_not_build_store.ToString()));
			return ;
		}
		
		activeTab_.InActiveTab();
		// Only the social tab's object is disabled on leaving; leaving the store tab calls
		// InActiveTab alone.
		activeTab_.gameObject.SetActive(false);
		activeTab_ = storeTabController_;
		activeTab_.ActiveTab();
		
		AssignTabs();
	}
	
	void AssignTabs()
	{
		NGUIUtility.SetSprite(activeTab_ == friendSocialTabController_ ? NGUIUtility.SELECT_SPRITE_NAME: NGUIUtility.NORMAL_SPRITE_NAME ,
			socialTitleBgTrans);
		NGUIUtility.SetSprite(activeTab_ == storeTabController_ ? NGUIUtility.SELECT_SPRITE_NAME: NGUIUtility.NORMAL_SPRITE_NAME ,
			storeTitleBgTrans);
	}
	
	private void AddTab(TabItemController tabItem)
	{
		NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
		tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z , -1);
		tabItem.InActiveTab();
	}
	
	public override void OnResume ()
	{
		base.OnResume ();
		
		activeTab_.OnResume();
	}
	
	/// <summary>
	/// Scans every cabin of the friend's current ship; if several share the id, the last one
	/// decides. Returns false when none matches.
	/// </summary>
	bool IsOpenCabin(int cabinId)
	{
		CabinInfo info = null;
		ShipInfo shipManager = friendPlayerInfo_.GetCurShip();
		foreach(CabinInfo cabin in shipManager.GetCabins())
		{
			if(cabin.GetCabinNameId() != cabinId) continue;
			info = cabin;
		}
		return info != null && info.IsOpen();
	}
	
	public void OnClose()
	{
		// Closing is refused while ExecutionManager reports a task.
		if(ExecutionManager.GetInstance().HasTask())
		{
			return ;
		}
		
		// Only the active tab is ended explicitly before the window itself.
		activeTab_.End();
		
		End();
	}
}
