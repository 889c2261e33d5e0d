/*
 * Top-level pet window with two tabs, Hatch and Pet. Each switch destroys the current page object
 * and creates the chosen one, PetHatchController or PetOptionController, placed under pageOffset.
 * A global event can lock both tab switching and closing through clickEnabled_.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class PetPanel : UIComponent {
    public const string PET_PANEL_PATH = "GUI/Pet/PetPanel";
    public const string PET_SWITCH_TAB_ENABLED_EVENT = "PET_SWITCH_TAB_ENABLED_EVENT";
    
    public TabButtonController tabHatchButton;
    public TabButtonController tabPetButton;
    public UILabel titleLabel;
    public UILabel petLabel;
    public UILabel hatchLabel;
    
    public Transform pageOffset;
    public GameObject petOptionPanel;
    public GameObject petHatchPanel;
    
    private GameObject curPageObj_;
    private PetPage curPage_;
    
    /// <summary>
    /// Cleared by PET_SWITCH_TAB_ENABLED_EVENT. While it is false, tab clicks, both OnTab overloads
    /// and End are ignored.
    /// </summary>
    private bool clickEnabled_ = true;
    
    public static PetPanel Create(int index = 1) {
        GameObject prefab = Resources.Load(PET_PANEL_PATH) as GameObject;
        GameObject gameNode = UnityEngine.Object.Instantiate(prefab) as GameObject;
        PetPanel script = gameNode.GetComponent<PetPanel>();
        script.OnTab(index);
        return script;
    }
    
    public override void Awake() {
        EventNotificationCenter.GetInstance().AddListener<bool>(PET_SWITCH_TAB_ENABLED_EVENT, SetSwichTabEnabled);
        base.Awake();
    }
    
    public void OnDestroy() {
        EventNotificationCenter.GetInstance().RemoveListener<bool>(PET_SWITCH_TAB_ENABLED_EVENT, SetSwichTabEnabled);
    }
    
    protected void SetSwichTabEnabled(bool val) {
        clickEnabled_ = val;
    }
    public override void Start() {
        base.Start();
        RefreshText();
    }
    
    public void OnHatch(GameObject go) {
        if (!clickEnabled_) {
            return;
        }
        OnTab(PetPage.Hatch);
    }
    
    public void OnPet(GameObject go) {
        if (!clickEnabled_) {
            return;
        }
        // Without pets the Pet tab cannot open. On first show it falls back to Hatch; otherwise a
        // tip is shown and the current page stays.
        if (!PetManager.GetInstance().IsHavePet()) {
            if (curPageObj_ == null) {
                OnHatch(gameObject);
                return;
            }
            WeakTipController.Create(LanguageManager.GetInstance().GetText("no_have_pet_desc"));
            return;
        }
        OnTab(PetPage.Pet);
    }
       
    public void OnTab(int index) {
        if (!clickEnabled_) {
            return;
        }
        // Maps the index into the range 1 to the number of PetPage members. With two members,
        // index 1 gives 2, and index 0 or 2 gives 1.
        curPage_ = (PetPage)(index % System.Enum.GetValues(typeof(PetPage)).Length + 1);
        RefreshTab();
    }
    
    public void OnTab(PetPage page) {
        if (!clickEnabled_) {
            return;
        }
        curPage_ = page;
        RefreshTab();
    }
    
    public void RefreshText() {
        string title = LanguageManager.GetInstance().GetText("pet_title");
        NGUIUtility.SafeSetLabelText(titleLabel, title);
        string pet = LanguageManager.GetInstance().GetText("pet_tab_pet_name");
        NGUIUtility.SafeSetLabelText(petLabel, pet);
        string hatch = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_hatch.ToString());
        NGUIUtility.SafeSetLabelText(hatchLabel, hatch);
    }
    
    private void RefreshTab() {
        bool isInHatch = curPage_ == PetPage.Hatch;
        GameObject targetObj = isInHatch ? petHatchPanel : petOptionPanel;
        // Clicking the tab already shown does nothing, because the panel fields below are
        // overwritten with the live page object.
        if (curPageObj_ != null && targetObj == curPageObj_) {
            return;
        }
        if (null != curPageObj_) {
            DestroyImmediate(curPageObj_);
            curPageObj_ = null;
        }
        
        if (isInHatch) {
            // Created under this panel's parent, then moved beneath pageOffset at the end.
            curPageObj_ = PetHatchController.Create(transform.parent.gameObject).gameObject;
            petHatchPanel = curPageObj_;
        }
        else{
            curPageObj_ = PetOptionController.Create(transform.parent.gameObject).gameObject;
            petOptionPanel = curPageObj_;
        }
        UIPanel parenPanel = gameObject.GetComponent<UIPanel>();
        UIPanel childPanel = curPageObj_.GetComponent<UIPanel>();
        // Draws the page one depth above this panel.
        childPanel.depth = parenPanel.depth + 1;
        tabPetButton.IsSelect = !isInHatch;
        tabHatchButton.IsSelect = isInHatch;
        NGUIUtility.SetParent(curPageObj_, pageOffset.gameObject);
    }
    
    public override void End() {
        // Closing is blocked as well while tab switching is disabled.
        if (!clickEnabled_) {
            return;
        }
        base.End();
    }

    public override void OnResume() {
        base.OnResume();
        if(curPageObj_ == null){
            return ;
        }
        // Lets the live page reload on resume. PetOptionController answers through its Refresh
        // method, and a page without one is ignored.
        curPageObj_.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
    }
}
