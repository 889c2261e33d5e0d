/*
 * Builds and runs the sailor screen. It shows a scrollable grid of the current ship's sailors, and
 * four child tab panels (list, upgrade, train, work) that display whichever sailor is selected.
 * Create loads the prefab and sets the static labels. NextFrame then creates the child tabs, opens
 * the list tab and calls RefreshUI, which fills the grid and selects the first sailor.
 * OnSelectItem sets currentItem_ and playerSailor_; the child callbacks later re-read that sailor
 * by ID from the ship and redraw it. currentTab_ decides which child RefreshData forwards to, and
 * the tab handlers swap it with InActiveTab and ActiveTab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SailorTabController : UIRootComponent
{
	public delegate void StateChgDelegate ();
	private const string GUI_PATH = "GUI/Sailor/Illustrated/SailorTabPanel";
	private const string PASS_NUMBER_COLOR_FORMAT = "{0}[d73313]{1}[-]/{2}";
	/// <summary>
	/// Text for the owned/total count label, filled in RefreshUI, for example 5/40.
	/// </summary>
	private const string SAILOR_HAD_FORMAT = "{0}/{1}";
	private const string SELECT_TAB_BG = "qiehuananniu02";
	private const string UNSELECT_TAB_BG = "qiehuananniu01";
	/// <summary>
	/// Minimum number of grid cells; RefreshUI pads the grid with empty placeholders up to this
	/// count.
	/// </summary>
	private const int MIN_SOILORICON = 12;
	private const string UI_BAR_TAB_PATH = "GUI/Sailor/BarTabPanel";

	//tabItems
	private Dictionary<GameObject, TabItemController> tabs_ = new Dictionary<GameObject, TabItemController>();

	[SerializeField]
	public Transform btnInfo;
	[SerializeField]
	public Transform btnUpgrade;
	[SerializeField]
	public Transform btnTrain;
	[SerializeField]
	public Transform btnWork;
	[SerializeField]
	public Transform titileNameTrans;
	[SerializeField]
	public LanguageSailorKeyTextPair sailorHadTxt;
	[SerializeField]
	public UIScrollView uiPanel;
	[SerializeField]
	public UIGrid uiGrid;
	[SerializeField]
	public GameObject listObj;
	[SerializeField]
	public GameObject trainObj;
	[SerializeField]
	public GameObject upgradeObj;
	[SerializeField]
	public GameObject workObj;
	[SerializeField]
	public GameObject sailorStarPoint;
	[SerializeField]
	public GameObject nameObj;
	[SerializeField]
	public Transform sailorLevelTrans;
	[SerializeField]
	public Transform sailorNameTrans;
	[SerializeField]
	public Transform sailorHadTrans;
	[SerializeField]
	public GameObject emptySailorObj;
	[SerializeField]
	public GameObject selectedObj;
	[SerializeField]
	public GameObject sailorContainer_;

	public UILabel titleLabel;

	public StateChgDelegate stateChgDelegate;

	public GameObject trainRedTipObj;

	public GameObject levelUpEffect;

	//current click sailor Item
	private MySailorItemController currentItem_;
	private SailorRotate sailorRotate_;
	private SailorTrainInfo trainInfo_;
	//All children controllers
	private SailorListController sailorListController_;
	private SailorUpgradeController sailorUpgradeController_;
	private SailorTrainController sailorTrainController_;
	private SailorWorkResetController sailorWorkController_;

	private List<SailorInfo> sailorList_ = null;
	private List<MySailorItemController> sailorItemList_ = new List<MySailorItemController>();

	private TabItemController currentTab_ = null;
	/// <summary>
	/// Delay in seconds before DelayReset resets the scroll view; OnBarClose raises it to 0.2
	/// before rebuilding the grid.
	/// </summary>
	private float refreshTime_ = 0.04f;
	/// <summary>
	/// Sailor shown in the detail area, taken from the current ship rather than the token manager,
	/// so it carries the ship's level and star values.
	/// </summary>
	private SailorInfo playerSailor_ = null;

	/// <summary>
	/// Instantiates the panel prefab from Resources and runs Init; the child tabs are built later,
	/// in NextFrame.
	/// </summary>
	public static SailorTabController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SailorTabController strComp = go.GetComponent<SailorTabController>();
		strComp.Init();

		return strComp;
	}

	private void Init()
	{
		// The model container stays hidden until RefreshSailorModel fills it for a selected
		// sailor.
		sailorContainer_.SetActive(false);
		// Captions are in the same order as the four buttons set below.
		string[] textSrt =
		{
			LanguageManager.GetInstance().GetText("basic_info"),
			LanguageManager.GetInstance().GetText("dialog_sailor_upgrade_title"),
			LanguageManager.GetInstance().GetText("dialog_sailor_train_title"),
			LanguageManager.GetInstance().GetText("dialog_sailor_work_title")
		};

		NGUIUtility.SetLabelText (textSrt[0],btnInfo);
		NGUIUtility.SetLabelText (textSrt[1],btnUpgrade);
		NGUIUtility.SetLabelText (textSrt[2],btnTrain);
		NGUIUtility.SetLabelText (textSrt[3],btnWork);
		NGUIUtility.SetLabelText (LanguageManager.GetInstance().GetText(LanguageSailorKey.sailor_title_name.ToString()),titileNameTrans);
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_info_title");
		sailorHadTxt.Refresh();
	}

	/// <summary>
	/// Each child receives a callback that re-reads the edited sailor. AddTab parents each child
	/// under this panel and deactivates it, so after this method only the list tab is active and
	/// the tab sprites match it.
	/// </summary>
	public override void NextFrame ()
	{
		//register events
		sailorListController_ = SailorListController.Create(OnBtnCallBack);
		sailorUpgradeController_ = SailorUpgradeController.Create(OnUpgradeCallBack);
		sailorTrainController_ = SailorTrainController.Create(OnTrainCallBack);

		sailorWorkController_ = SailorWorkResetController.Create(OnBtnCallBack);

		AddTab(sailorListController_);
		AddTab(sailorUpgradeController_);
		AddTab(sailorTrainController_);
		AddTab(sailorWorkController_);
		currentTab_ = sailorListController_;
		SelectTab();
		//active current
		sailorListController_.ActiveTab();
		// Must run after currentTab_ is set, because its final selection calls RefreshData, which
		// routes by currentTab_.
		RefreshUI();
	}

	public override void OnResume ()
	{
		base.OnResume ();
	}

	/// <summary>
	/// Rebuilds the grid from the current ship. It sorts the list, creates one item per sailor,
	/// pads with placeholders and updates the count label. It then selects the first sorted sailor;
	/// with no sailors, it refreshes the open tab with playerSailor_ and hides the name area.
	/// </summary>
	private void RefreshUI()
	{
		if (sailorList_ != null)
		{
			sailorList_.Clear();
		}
		if (sailorItemList_ != null) 
		{
		}
		MySailorItemController sItem = null;
		//uses for selecting the first;
		sailorList_ = PlayerInfo.GetInstance().GetCurShip().GetSailorList();

		// Sorting first makes the first created item the top of the order, and that item becomes
		// sItem.
		ReSortSailorList();

		// Turns the train red tip on at most once. Trainable sailors sort first, so the first
		// sailor, which is selected below, is trainable whenever any sailor is, and
		// RefreshSailorInfo then agrees with this flag.
		bool isSetActive = false;

		foreach (var sailor in sailorList_) 
		{
			if(!isSetActive && sailor.GetIsCanTrain())
			{
				NGUITools.SetActive(trainRedTipObj, true);
				isSetActive = true;
			}
			MySailorItemController itemCrl =
				MySailorItemController.Create(sailor, OnSelectItem, uiGrid.gameObject);
			sailorItemList_.Add(itemCrl);
			if(sItem == null)
			{
				sItem = itemCrl;
			}
		}

		//setting
		if (sailorList_.Count < MIN_SOILORICON)
		{
			// With 5 sailors, 7 copies are added. The template is switched on only while it is
			// cloned, so the copies start active and the template stays hidden.
			for (int i = 0; i < MIN_SOILORICON - sailorList_.Count; i++)
			{
				emptySailorObj.SetActive(true);
				var obj = GameObject.Instantiate(emptySailorObj) as GameObject;
				emptySailorObj.SetActive(false);
				NGUIUtility.SetParent(obj, uiGrid.gameObject);
			}
		}

		// Reposition lays out the new children now; the scroll reset waits refreshTime_ so it runs
		// after the layout.
		uiGrid.Reposition();
		StartCoroutine(DelayReset());

		int passedSailors = sailorList_.Count;
		int allSailors = SailorTokenManager.GetInstance().GetSailorCount();
		NGUIUtility.SetLabelText(string.Format(SAILOR_HAD_FORMAT, passedSailors, allSailors), sailorHadTrans);

		// Passing false skips the drag sound. OnSelectItem ignores the call if an item with the
		// same ID is already current.
		if (sItem != null)
		{
			OnSelectItem(sItem,false);
		}
		else
		{
			RefreshData(playerSailor_);
			NGUITools.SetActive(nameObj, false);
		}
	}

	/// <summary>
	/// List.Sort treats a negative result as a before b, so SMALL_TO_BIG puts the stronger sailor
	/// first.
	/// </summary>
	private const int BIG_TO_SMALL = 1;
	private const int SMALL_TO_BIG = -1;
	private const int THE_SAME = 0;
	/// <summary>
	/// Sailors that can train come first, then higher star, then higher level. A trainable 2-star
	/// sorts before a non-trainable 5-star, and two 3-star sailors at levels 10 and 8 come out 10
	/// first.
	/// </summary>
	private void ReSortSailorList()
	{
		sailorList_.Sort
			(
				(SailorInfo a, SailorInfo b)=>
				{
					if (a.GetIsCanTrain() && !b.GetIsCanTrain())
					{
						return SMALL_TO_BIG;
					}
					
					if (!a.GetIsCanTrain() && b.GetIsCanTrain())
					{
						return BIG_TO_SMALL;
					}

					if (a.GetIsCanTrain() && b.GetIsCanTrain())
					{
						if (a.GetStar() > b.GetStar())
						{
							return SMALL_TO_BIG;
						}
						else if (a.GetStar() < b.GetStar())
						{
							return BIG_TO_SMALL;
						}
						else
						{
							//star equals,compare level
							if (a.GetLevel() > b.GetLevel()) 
							{
								return SMALL_TO_BIG;
							}
							else if (a.GetLevel() < b.GetLevel()) 
							{
								return BIG_TO_SMALL;
							}
							else
							{
								return THE_SAME;
							}
						}
					}

					if (a.GetStar() > b.GetStar()) 
					{
						return SMALL_TO_BIG;
					}
					else if (a.GetStar() < b.GetStar()) 
					{
						return BIG_TO_SMALL;
					}
					else
					{
						//star equals,compare level
						if (a.GetLevel() > b.GetLevel()) 
						{
							return SMALL_TO_BIG;
						}
						else if (a.GetLevel() < b.GetLevel()) 
						{
							return BIG_TO_SMALL;
						}
						else
						{
							return THE_SAME;
						}
					}
				}
			);
	}

	private IEnumerator DelayReset ()
	{
		yield return new WaitForSeconds (refreshTime_);
		uiPanel.ResetPosition ();
	}

	/// <summary>
	/// Used by the list and work tabs. It replaces playerSailor_ with the ship's current copy by
	/// ID, then redraws the header and the selected grid item, so a sailor must already be
	/// selected.
	/// </summary>
	public void OnBtnCallBack()
	{
		playerSailor_ = PlayerInfo.GetInstance().GetCurShip().GetSailor(playerSailor_.GetID());
		RefreshSailorInfo();
		currentItem_.RefrushUI(playerSailor_);
	}

	/// <summary>
	/// On a level up, the effect object is switched off and then on, so it is re-enabled even when
	/// it is already active.
	/// </summary>
	public void OnUpgradeCallBack(bool isLevelUp)
	{
		playerSailor_ = PlayerInfo.GetInstance().GetCurShip().GetSailor(playerSailor_.GetID());
		RefreshSailorInfo();
		currentItem_.RefrushUI(playerSailor_);
		if (isLevelUp) {
			NGUITools.SetActive(levelUpEffect.gameObject, false);
			NGUITools.SetActive(levelUpEffect.gameObject, true);
		}
	}

	/// <summary>
	/// On a star gain, it also opens the star-up popup for the refreshed sailor.
	/// </summary>
	public void OnTrainCallBack(bool isStarUp)
	{
		playerSailor_ = PlayerInfo.GetInstance().GetCurShip().GetSailor(playerSailor_.GetID());
		RefreshSailorInfo();
		currentItem_.RefrushUI(playerSailor_);
		if (isStarUp) {
			SailorStarUpController.Create(playerSailor_);
		}
	}

	/// <summary>
	/// A repeat click on the same ID returns early, so the model is not rebuilt. The ship's copy
	/// drives the level, star colour and tab data, while the token manager's entry supplies the
	/// localized name and the model.
	/// </summary>
	public void OnSelectItem(MySailorItemController item, bool isButtonDown)
	{
		//Same button
		if (currentItem_ != null &&
		    currentItem_.GetData().GetID() == item.GetData().GetID()) {
			return;
		}

		if (currentItem_ != null)
		{
			currentItem_.SetSelect(false);
		}
		currentItem_ = item;
		currentItem_.SetSelect(true);
		//for model
		sailorContainer_.SetActive(false);

		SailorInfo sailorInfo = item.GetData();
		playerSailor_ = PlayerInfo.GetInstance().GetCurShip().GetSailor(sailorInfo.GetID());

		SailorInfo tmpInfo = SailorTokenManager.GetInstance()
			.GetSailorByID(sailorInfo.GetID());

		NGUIUtility.SetLabelText(tmpInfo.GetLocalName(), sailorNameTrans);

		RefreshSailorInfo();
		RefreshData(playerSailor_);
		RefreshSailorModel(tmpInfo);

		// The sound plays only when the caller passes true; RefreshUI passes false.
		if (isButtonDown)
		{
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Drag);
		}
	}

	/// <summary>
	/// Clears the container, builds the model from the icon id, loops its stand animation, moves it
	/// to the gui layer and hands the container to the SailorRotate component.
	/// </summary>
	public void RefreshSailorModel(SailorInfo sailorInfo)
	{
		HTUtility.ClearChildren (sailorContainer_);
		sailorContainer_.SetActive(true);
		GameObject go = SailorModelFactory.GetInstance().GetSailorModel(sailorInfo.GetIcon());
		go = HTUtility.BuildPrefab(go, sailorContainer_.transform);
		go.animation["stand"].wrapMode = UnityEngine.WrapMode.Loop;
		go.animation.Play("stand", PlayMode.StopAll);
		HTUtility.ChangeLayer(go, "gui", true);
		
		sailorRotate_ = sailorContainer_.GetComponent<SailorRotate>();
		sailorRotate_.SelectNewSailor(sailorContainer_.gameObject);
		sailorRotate_.SetSailorInfo(sailorInfo);
	}

	public void RefreshSailorInfo()
	{
		// The star value indexes the quality colour table and picks the star prefab in AddStar.
		// The level and train lines below read playerSailor_ directly, so callers set it first.
		int star = 0;
		if (playerSailor_ != null) 
		{
			star = playerSailor_.GetStar();
		}

		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[star],
		                          sailorNameTrans);
		
		NGUIUtility.SetLabelText(playerSailor_.GetLevel().ToString(), sailorLevelTrans);

		AddStar(star);

		// Unlike RefreshUI, this sets the tip both on and off, from the selected sailor alone.
		if (playerSailor_.GetIsCanTrain()) {
			NGUITools.SetActive(trainRedTipObj, true);
		} else {
			NGUITools.SetActive(trainRedTipObj, false);
		}
	}

	/// <summary>
	/// Forwards the sailor only to the open tab. Each tab handler calls this after switching, so a
	/// newly opened tab gets the current sailor.
	/// </summary>
	public void RefreshData(SailorInfo sailor)
	{
		if (currentTab_ == sailorListController_) {
			sailorListController_.RefreshUI(sailor);
		}
		if (currentTab_ == sailorUpgradeController_) {
			sailorUpgradeController_.RefreshUI(sailor);
		}
		if (currentTab_ == sailorTrainController_) {
			sailorTrainController_.RefreshUI(sailor);
		}
		if (currentTab_ == sailorWorkController_) {
			sailorWorkController_.RefreshUI(sailor);
		}
	}

	public override void NextSecFrame ()
	{
	
	}

	/// <summary>
	/// The four tab handlers work the same way. Each ignores a click on the open tab, deactivates
	/// the old child, activates the new one, updates the sprites and title, pushes playerSailor_,
	/// and stores its button as selectedObj.
	/// </summary>
	public void OnSailorTab()
	{
		if (currentTab_ == sailorListController_)
		{
			return;
		}
		currentTab_.InActiveTab();
		currentTab_ = sailorListController_;
		currentTab_.ActiveTab();
		SelectTab();
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_info_title");
		RefreshData(playerSailor_);
		selectedObj = listObj;
	}
	public void OnUpgradeTab()
	{
		if (currentTab_ == sailorUpgradeController_)
		{
			return;
		}
		currentTab_.InActiveTab();
		currentTab_ = sailorUpgradeController_;
		currentTab_.ActiveTab();
		SelectTab();
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_upgrade_title");
		RefreshData(playerSailor_);
		selectedObj = upgradeObj;
	}
	public void OnWorkTab()
	{
		if (currentTab_ == sailorWorkController_)
		{
			return;
		}
		currentTab_.InActiveTab();
		currentTab_ = sailorWorkController_;
		currentTab_.ActiveTab();
		SelectTab();
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_work_title");
		RefreshData(playerSailor_);
		selectedObj = workObj;
	}
	public void OnTrainTab()
	{
		if (currentTab_ == sailorTrainController_)
		{
			return;
		}
		currentTab_.InActiveTab();
		currentTab_ = sailorTrainController_;
		currentTab_.ActiveTab();
		SelectTab();
		titleLabel.text = LanguageManager.GetInstance().GetText("sailor_train_title");
		RefreshData(playerSailor_);
		selectedObj = trainObj;
	}

	/// <summary>
	/// These forward button clicks to the child controllers through Unity SendMessage, which calls
	/// the named method on components of the child's GameObject.
	/// </summary>
	public void OnUpgradeTabSelectFirst()
	{
		sailorUpgradeController_.SendMessage("OnSelectFirst");
	}
	
	public void OnUpgradeTabUpgradeA()
	{
		sailorUpgradeController_.SendMessage("OnUpgradeA");
	}
	public void OnUpgradeTabUpgradeB()
	{
		sailorUpgradeController_.SendMessage("OnUpgradeB");
	}

	public void OnUpgradeTabUpgradeC()
	{
		sailorUpgradeController_.SendMessage("OnUpgradeC");
	}

	public void OnTrainTabTrainSailor()
	{
		sailorTrainController_.SendMessage("OnTrain");
	}

	public void OnClose(GameObject target)
	{
		End();
	}

	public void OnKnapsack()
	{
		KnapsackDetailController.Create(KnapsackGroupType.Card);
	}

	/// <summary>
	/// Opens the bar tab panel only when the ship has a cabin with name id 1001; otherwise it shows
	/// the sailor_add_from_bar tip.
	/// </summary>
	public void OnAddSailor()
	{
		bool hasBar = false;
		foreach (var cabin in PlayerInfo.GetInstance().GetCurShip().GetCabins())
		{
			if (cabin.GetCabinNameId() == 1001)
			{
				hasBar = true;
			}
		}
		if (!hasBar)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSailorKey.sailor_add_from_bar.ToString()));
			return;
		}
		UITabsComponent uiTab = UITabsComponent.Create(UI_BAR_TAB_PATH);

		// While the bar panel is open, the model container is moved to z 200 and hidden;
		// OnBarClose puts it back at z -200.
		var pos = sailorContainer_.transform.localPosition;
		pos.z = 200f;
		sailorContainer_.transform.localPosition = pos;

		uiTab.SetCloseCallback
		(
			()=>
			{
				OnBarClose();
			}
		);

		sailorContainer_.SetActive(false);
	}

	/// <summary>
	/// Destroys every grid child, placeholders included, and rebuilds the grid with RefreshUI,
	/// using a longer 0.2 s scroll-reset delay.
	/// </summary>
	private void OnBarClose()
	{
		var pos = sailorContainer_.transform.localPosition;
		pos.z = -200f;
		sailorContainer_.transform.localPosition = pos;
		DestroySailorItem();
		sailorContainer_.SetActive(true);
		refreshTime_ = 0.2f;
		RefreshUI();
	}

	/// <summary>
	/// Looks the tab up by its GameObject. If it is found and differs from the old tab, every other
	/// tab is deactivated and it is activated. If it is not found, TryGetValue leaves currentTab_
	/// null.
	/// </summary>
	private void ActiveTab(GameObject tabObj)
	{
		var old = currentTab_;
		if(tabs_.TryGetValue(tabObj, out currentTab_))
		{
			if(currentTab_==old)
			{
				return;
			}
			foreach(var iter in tabs_)
			{
				if(iter.Key != tabObj)
				{
					iter.Value.InActiveTab();
				}
			}
			//active current
			currentTab_.ActiveTab();
		}
	}

        //Add controllerS
    private void AddTab(TabItemController tabItem)
    {
        // Parents the child under this panel, adjusts its local z with GetRefineVec and starts it
        // inactive; NextFrame activates one tab afterwards.
        NGUIUtility.SetParent(tabItem.gameObject, gameObject);
        tabItem.transform.localPosition = NGUIUtility.GetRefineVec(tabItem.transform.localPosition, Vector3Flag.z, -1f);
        tabItem.InActiveTab();
    }

    private void SelectTab()
    {
        // Gives the open tab's button the selected sprite and the other three the unselected one.
        NGUIUtility.SetSprite(currentTab_ == sailorListController_ ? SELECT_TAB_BG : UNSELECT_TAB_BG, listObj.transform);
        NGUIUtility.SetSprite(currentTab_ == sailorUpgradeController_ ? SELECT_TAB_BG : UNSELECT_TAB_BG, upgradeObj.transform);
        NGUIUtility.SetSprite(currentTab_ == sailorTrainController_ ? SELECT_TAB_BG : UNSELECT_TAB_BG, trainObj.transform);
        NGUIUtility.SetSprite(currentTab_ == sailorWorkController_ ? SELECT_TAB_BG : UNSELECT_TAB_BG, workObj.transform);
    }
	private GameObject startObj = null;
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the old stars are detached first to
	/// leave sailorStarPoint at once. The prefab for this star count is then loaded and parented
	/// there.
	/// </summary>
	private void AddStar(int star)
	{
		if (startObj != null)
		{
			startObj.transform.parent = null;
         	Destroy (startObj);
         	startObj = null;
         }

         startObj = (GameObject)GameObject.Instantiate (Resources.Load (GlobalConfig.GetIllSailorStarPrefab(star)));
		NGUIUtility.SetParent (startObj, sailorStarPoint);
	}

	private void DestroySailorItem()
	{
		// DestroyImmediate is required here: plain Destroy is deferred, so childCount would not
		// drop and the loop would not end.
		while (uiGrid.transform.childCount > 0)
		{
			DestroyImmediate(uiGrid.transform.GetChild(0).gameObject);
		}
	}
}
