/*
 * Drives the pet management panel. It lists the player's pets as a scrolling grid of item prefabs,
 * shows a model and star badge for the selected pet, and switches among the Info, StarUp and Train
 * sub-pages. Create instantiates the prefab and calls Init, which loads pets from PetManager,
 * builds sorted items padded with empty slots, selects the current pet, spawns its model, scrolls
 * to it and shows the tab. Selection lives in curInfo_ and curItem_, and every sub-page is
 * refreshed from curInfo_. Sub-pages report back through CallBack and RefreshPetActive, and a
 * background-quit event updates the items in place.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
public class PetOptionController : MonoBehaviour {
    private const string GUI_PATH = "GUI/Pet/PetOptionPanel";
	 
	 public TabButtonController[] tabButtons;
    public UIGrid uiGrid;
    public UIScrollView scrollView;
	 public UILabel title;
	 
	 public GameObject petNode;
	 public GameObject starNode;
	 
	 public UILabel petInfoLabel;
	 public UILabel petStarUpLabel;
	 public UILabel petTrainLabel;
	 public UILabel petName;
	 public UILabel petIllustratedLabel;
	 public UILabel hadPetLabel;
	 public UILabel hadPetImpl;
	 
	 public PetBasicPage[] petPages_;
	 
	 public GameObject preEmptyItem;
	 
	 /// <summary>
	 /// Tab currently shown. RefreshTab sets it, and ReInit and Refresh reuse it.
	 /// </summary>
	 private PetOptionPage curPage_;
	 /// <summary>
	 /// Pets keyed by the same string id that itemDic_ uses; replaced wholesale on each reload.
	 /// </summary>
	 protected Dictionary<string, MyPetInfo> myPets_ = new Dictionary<string, MyPetInfo> ();
	 
	 /// <summary>
	 /// Grid items keyed by pet id. Its count decides how many empty slots pad the grid.
	 /// </summary>
	 protected Dictionary<string, PetOptionItemController> itemDic_ = new Dictionary<string, PetOptionItemController>();
	 protected List<GameObject>emptyItemList_ = new List<GameObject>();
    protected MyPetInfo curInfo_;
    protected PetOptionItemController curItem_;
    protected PetBasicPage curOptionPage_;
    
    public void Awake() {
        // Registered here and removed in OnDestroy; the event reloads pets and updates existing
        // items in place.
        EventNotificationCenter.GetInstance().AddListener("PET_PAGE_QUIT_BACKGROUND", RefreshItems);
    }
    
    public void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener("PET_PAGE_QUIT_BACKGROUND", RefreshItems);
    }
    
    public void Start(){
        RefreshLocalText();
        RefreshDepth();
        // Every sub-page gets the same two callbacks, so each one reports pet changes through
        // CallBack and toggles the model through RefreshPetActive.
        foreach (PetBasicPage page in petPages_) {
            page.SetParentCall(CallBack);
            page.SetActiveCall(RefreshPetActive);
        }
    }
    
    public void RefreshLocalText() {
        NGUIUtility.SafeSetLabelText(petInfoLabel, LanguageManager.GetInstance().GetText("dialog_info"));
        NGUIUtility.SafeSetLabelText(petStarUpLabel, LanguageManager.GetInstance().GetText("dialog_train_add_star"));
        NGUIUtility.SafeSetLabelText(petTrainLabel, LanguageManager.GetInstance().GetText("dialog_training"));
        NGUIUtility.SafeSetLabelText(petIllustratedLabel, LanguageManager.GetInstance().GetText("dialog_pet_illurated_name"));
        
        NGUIUtility.SafeSetLabelText(hadPetLabel, LanguageManager.GetInstance().GetText("had_pet_desc"));
        // Shows the owned count against the cap, e.g. 7 pets with a limit of 50 reads "7/50".
        NGUIUtility.SafeSetLabelText(hadPetImpl, PetManager.GetInstance().GetPetCount().ToString() + "/" + GlobalConfigManager.MaxPetNumLimit.ToString());
    }
    
    /// <summary>
    /// Sets every nested UIPanel, inactive ones included, to one depth above this panel's own, so
    /// all child panels draw over it at the same level.
    /// </summary>
    public void RefreshDepth() {
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
        foreach (UIPanel childPanel in panels) {
            if (childPanel == panel) {
                continue;
            }
            childPanel.depth = panel.depth + 1;
        }
    }

    public static PetOptionController Create(GameObject parent, PetOptionPage page = PetOptionPage.Info){
        GameObject gameNode = NGUITools.AddChild(parent, (GameObject)Resources.Load(GUI_PATH));
		  PetOptionController script = gameNode.GetComponent<PetOptionController>();
		  script.Init(page);
		  return script;
	 }
	
	public void ReInit(){
	    Init(curPage_);
	}
	
	/// <summary>
	/// Order matters here. Items must exist before GetCurPet can fall back to the first item, and
	/// the selection must be set before RefreshModel and RefreshTab read curInfo_.
	/// </summary>
	public void Init(PetOptionPage page){
	    curPage_ = page;
	    LoadData();
		  CreateItems();
		  SelectOne(GetCurPet());
		  RefreshModel();
		  StartCoroutine(FixPosition());
		  RefreshTab(curPage_);
	}
	
	public void LoadData(){
	    myPets_ = PetManager.GetInstance().GetPets();
	}
	
	/// <summary>
	/// Returns null when there are no pets. Otherwise it returns PetManager's current pet, or the
	/// first value in itemDic_ when the manager has none; that fallback throws if CreateItems has
	/// not filled itemDic_.
	/// </summary>
	public MyPetInfo GetCurPet() {
	    if (myPets_.Count <= 0) {
	        return null;
	    }
	    MyPetInfo curInfo = PetManager.GetInstance().GetCurrentPet();
	    return curInfo == null ? itemDic_.Values.First().GetMyPetInfo() : curInfo;
	}
	public void CreateItems(){
	    // With no pets it returns at once, leaving existing items and empty slots as they are.
	    if (myPets_.Count <= 0) {
	        return;
	    }
	    Clear();
	    List<MyPetInfo>pets = myPets_.Values.ToList();
	    // Orders by star descending, then pet id descending. Stars 5 and 3 put the 5 first; two
	    // 4-star pets with ids 102 and 101 put 102 first.
	    pets.Sort(delegate(MyPetInfo info1, MyPetInfo info2){
	        if (info1.GetStar() > info2.GetStar()) {
	            return -1;
	        }
	        else if (info1.GetStar() < info2.GetStar()) {
	            return 1;
	        }
	        else{
	            if (info1.GetPetID() > info2.GetPetID()){
	                return -1;
	            }
	            else if (info1.GetPetID() < info2.GetPetID()) {
	                return 1;
	            }
	        }
	        return 0;
	    });        
	    int index = 0;
		foreach (MyPetInfo myPetInfo in pets){
		    // The index is the position after sorting. FixPosition and MoveToTarget multiply it by
		    // the cell width to scroll to the item.
		    PetOptionItemController script = PetOptionItemController.Create(uiGrid.gameObject, myPetInfo, index++);
		    script.SetCallBack(OnSelectItem);
		    // Dictionary.Add throws if two pets share an id.
		    itemDic_.Add(myPetInfo.GetID(), script);
		}
		
	    CreateEmptyItems();
	}
	
	/// <summary>
	/// Replaces the previous filler cells so the grid holds at least 12 cells after each call. For
	/// example, 5 pets give 7 empties and 15 pets give none.
	/// </summary>
	protected void CreateEmptyItems() {
		for (int i = 0; i < emptyItemList_.Count; ++i) {
			DestroyImmediate(emptyItemList_[i]);
		}
		emptyItemList_.Clear();
	    int emptyItemCnt = Mathf.Max(12 - itemDic_.Count, 0);
	    for (int i = 0; i < emptyItemCnt; ++i) {
	        GameObject emptyItem = NGUITools.AddChild(uiGrid.gameObject, preEmptyItem);
	        NGUITools.SetActive(emptyItem, true);
	        emptyItemList_.Add(emptyItem);
	    }
	}
	
	protected void Clear(){
	    foreach (KeyValuePair<string, PetOptionItemController> pair in itemDic_) {
	        DestroyImmediate(pair.Value.gameObject);
	    }
	    itemDic_.Clear();
	}
	
	/// <summary>
	/// A null info deselects every item and leaves curItem_ unchanged.
	/// </summary>
	protected void SelectOne(MyPetInfo info){
	    curInfo_ = info;
	    foreach (KeyValuePair<string, PetOptionItemController> pair in itemDic_) {
	        if (info != null && pair.Key == info.GetID()) {
	            curItem_ = pair.Value;
	            pair.Value.Select(true);
	        }
	        else{
	            pair.Value.Select(false);
	        }
	    }
	}
	
	public void OnInfo(){
	    if (curPage_ == PetOptionPage.Info) {
	        return;
	    }
	    RefreshTab(PetOptionPage.Info);
	}
	
	public void OnTrain(){
	    if (curPage_ == PetOptionPage.Train){
	        return;
	    }
	    RefreshTab(PetOptionPage.Train);
	}
	
	public void OnStarUp(){
	    if (curPage_ == PetOptionPage.StarUp) {
	        return;
	    }
	    RefreshTab(PetOptionPage.StarUp);
	}
	
	/// <summary>
	/// Reached through the SendMessage in PetPanel.OnResume. It reloads pets and redraws the tab
	/// but leaves the item grid as it is.
	/// </summary>
	public void Refresh() {
	    myPets_ = PetManager.GetInstance().GetPets();
	    RefreshTab(curPage_);
	}
	
	/// <summary>
	/// Waits half a second and one more frame so the grid has laid out, then scrolls left by
	/// cellWidth times the selected item's index. With cellWidth 150 and index 4 it moves 600
	/// units; index 0 or no current pet leaves the view just reset.
	/// </summary>
	public IEnumerator FixPosition(){
	    yield return new WaitForSeconds(0.5f);
	    Reposition();
	    yield return new WaitForEndOfFrame();
	    if (curItem_ == null || PetManager.GetInstance().GetCurrentPet() == null) {
	        yield break;
	    }
	    float width = uiGrid.cellWidth;
        float tweenPosX = width * curItem_.GetIndex();
        if (tweenPosX <= 0) {
            yield break;
        }
		 scrollView.transform.localPosition = new Vector3(scrollView.transform.localPosition.x - tweenPosX, 0, 0);
	}
	
	public void Reposition() {
	    uiGrid.Reposition();
		 scrollView.ResetPosition();
	}
	
	public void OnSelectItem(MyPetInfo info){
	    // Clicking the pet that is already selected does nothing.
	    if (curInfo_ != null && curInfo_.GetID() == info.GetID()) {
	        return;
	    }
	    if (curItem_ != null) {
	        curItem_.Select(false);
	    }
	    curInfo_ = info;
	    if (itemDic_.ContainsKey(curInfo_.GetID())) {
	        curItem_ = itemDic_[curInfo_.GetID()];
	        curItem_.Select(true);
	    }
	    RefreshModel();
	    RefreshTab(curPage_);
	}
	
	public void RefreshTab(PetOptionPage page){
		 // Enum values are used directly as indexes into tabButtons and petPages_, so each value
		 // must be a valid index into both arrays in matching order.
		 int[] list = System.Enum.GetValues(typeof(PetOptionPage)) as int[];
	    foreach(int typeValue in list){
	        bool value =page == (PetOptionPage)typeValue;
	        tabButtons[typeValue].IsSelect = value;
	        if (value){
	            curPage_ = (PetOptionPage)typeValue;
					curOptionPage_ = petPages_[typeValue];
	        }
	        else{
	            // Only the other pages are hidden here. The chosen page is refreshed, and only
	            // when a pet is selected.
	            NGUITools.SetActive(petPages_[typeValue].gameObject, false);
	        }
	    }
	    if (curInfo_ != null) {
	    	curOptionPage_.Refresh(curInfo_);
	    }
	    NGUIUtility.SafeSetLabelText(title, GetTitleStr(page));
	}
    
    /// <summary>
    /// Clears both anchor nodes before spawning, so switching pets does not stack models. With no
    /// selection the nodes are left empty.
    /// </summary>
    public void RefreshModel(){
	    CleanChildren(petNode);
	    CleanChildren(starNode);
	    if (curInfo_ == null) {
	        return;
	    }
	    Debug.Log(curInfo_.GetPetID());
	    GameObject petModel = NGUITools.AddChild(petNode, PetFactoryImpl.GetPrefab(PetEffect.Normal, curInfo_.GetPetID()));
	    HTUtility.ChangeLayer(petModel, "gui", true);
	    NGUIUtility.SetPetName(petName.transform, curInfo_.GetPetID(), curInfo_.GetStar());
	    GameObject starPrefab = Resources.Load(GlobalConfig.GetPetIllPrefab(curInfo_.GetStar())) as GameObject;
        NGUITools.AddChild(this.starNode, starPrefab);
	}
	    
    	
    /// <summary>
    /// Destroys the descendants of node but not node itself. By default, inactive children are not
    /// collected and so survive.
    /// </summary>
    public static void CleanChildren(GameObject node, bool isInCludeInActive = false) {
        Transform[] childList = node.GetComponentsInChildren<Transform>(isInCludeInActive);
        foreach (Transform child in childList) {
            // Destroying a parent also destroys its children at once, so later entries in the list
            // may already compare equal to null.
            if (child == null || child.gameObject == node) {
                continue;
            }
            UnityEngine.Object.DestroyImmediate(child.gameObject);
        }
    }
    	
	 public void OnPetLibrary(){
	     // Hides the pet model, then opens the pet illustration view.
	     NGUITools.SetActive(petNode, false);
	     PetIllustratedController.Create();
	 }
	
	protected string GetTitleStr(PetOptionPage page) {
	    string dialogStr = string.Empty;
	    switch (page) {
	        case PetOptionPage.Info:
	        dialogStr = LanguagePetKey.pet_title_info.ToString();
	        break;
	        case PetOptionPage.StarUp:
	        dialogStr = LanguagePetKey.pet_title_star_up.ToString();
	        break;
	        case PetOptionPage.Train:
	        dialogStr = LanguagePetKey.pet_title_train.ToString();
	        break;
	    }
	    return LanguageManager.GetInstance().GetText(dialogStr);
	}
	
	/// <summary>
	/// Handles a change reported by a sub-page according to the visible tab. Info only updates
	/// items; StarUp also redraws the tab and model and scrolls to the pet; Train switches the
	/// selection and redraws the tab.
	/// </summary>
	protected void CallBack(MyPetInfo info) {
	    switch (curPage_) {
	        case PetOptionPage.Info:
	        RefreshItems();
	        break;
	        case PetOptionPage.StarUp:
	        RefreshItems();
	        RefreshTab(curPage_);
	        RefreshModel();
	        MoveToTarget(info);
	        break;
	        case PetOptionPage.Train:
	        curInfo_ = info;
	        RefreshTab(curPage_);
	        break;
	    }
	}
	
	/// <summary>
	/// Lets a sub-page show or hide the model, and refreshes the PetController under petNode when
	/// one is found.
	/// </summary>
	protected void RefreshPetActive(bool val) {
	    NGUITools.SetActive(petNode, val);
	    PetController script = petNode.GetComponentInChildren<PetController>();
	    if (null != script) {
	        script.Refresh();
	    }
	}
	
	/// <summary>
	/// Updates items in place instead of rebuilding them. Kept pets get fresh data and new indexes
	/// in itemDic_ enumeration order, and pets no longer owned are destroyed. Pets not already in
	/// itemDic_ are not added.
	/// </summary>
	protected void RefreshItems() {
	    LoadData();
	    List<PetOptionItemController> removeList = new List<PetOptionItemController>();
	    int index = 0;
	    foreach (KeyValuePair<string, PetOptionItemController> pair in itemDic_) {
	        if (myPets_.ContainsKey(pair.Key)) {
	            pair.Value.SetMyPetInfo(myPets_[pair.Key]);
	            pair.Value.SetIndex(index++);
	            pair.Value.Refresh();
	        }
	        else{
	            removeList.Add(pair.Value);
	        }
	    }
	    // Removal happens after the loop because a Dictionary cannot be changed while it is being
	    // enumerated.
	    for (int i = 0; i < removeList.Count; ++i) {
	        PetOptionItemController item = removeList[i];
	        itemDic_.Remove(item.GetID());
	        UnityEngine.Object.DestroyImmediate(item.gameObject);
	    }
	    CreateEmptyItems();
	    uiGrid.Reposition();
	    NGUIUtility.SafeSetLabelText(hadPetImpl, PetManager.GetInstance().GetPetCount().ToString() + "/" + GlobalConfigManager.MaxPetNumLimit.ToString());
	}
	
	/// <summary>
	/// Unlike FixPosition, this scrolls at once. The indexer throws if the pet has no item.
	/// </summary>
	public void MoveToTarget(MyPetInfo info) {
	    curInfo_ = info;
	    if (curItem_ != null) {
	        curItem_.Select(false);
	    }
	    curItem_ = itemDic_[info.GetID()];
	    curItem_.Select(true);
	    float cellWidth = uiGrid.cellWidth;
	    float tweenX = cellWidth * curItem_.GetIndex();
	    scrollView.ResetPosition();
	    scrollView.transform.localPosition = new Vector3(scrollView.transform.localPosition.x - tweenX, 0, 0);
	}
	
}
