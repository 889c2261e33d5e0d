/*
 * Runs a two-tab metallurgy screen with an element tab and a metall tab. Awake instantiates both
 * tab prefabs hidden and replaces the prefab fields with those instances. On the root's
 * NextSecFrame event the element tab is shown, and the tab commands swap the active tab and update
 * both tab sprites.
 */
using UnityEngine;


[RequireComponent(typeof(UIRootComponent))]
public class MetallurgyTabPanel : MonoBehaviour {

    public LanguageMetallTextPair lbElement;
    public LanguageMetallTextPair lbMetall;
    public LanguageBasicTextPair lbCloseBtn;

    public UISprite sptElement;
    public UISprite sptMetall;


    public GameObject preElementObj;
    public GameObject preMetallObj;

    private UIRootComponent root_;
    private TabItemController curTab;

    void Awake() {
        RecipeTaskManager.GetInstance().OnRequest();
        root_ = this.gameObject.GetComponent<UIRootComponent>();
        root_.AddEventListener("NextSecFrame", NextSecFrame, GetInstanceID().ToString());

        // From here on the fields hold instances, which AssignTabs compares with curTab's object
        // to choose the selected sprite.
        preMetallObj = AddTab(preMetallObj);
        preElementObj = AddTab(preElementObj);
        InitGUI();
        RecipeTaskManager.GetInstance().OnRequest();
    }

    #region UI command
    void OnClose() {
        root_.End();
    }
    void OnTabElement() {
        // A missing prefab leaves the field null, so the tab command does nothing.
        if (preElementObj == null) return;

        // curTab is first set in NextSecFrame, so the tab commands rely on that event having
        // fired.
        curTab.InActiveTab();
        curTab.gameObject.SetActive(false);
        curTab = preElementObj.GetComponent<TabItemController>();
        curTab.gameObject.SetActive(true);
        curTab.ActiveTab();
        AssignTabs();
    }
    void OnTabMetall() {
        if (preMetallObj == null) return;

        curTab.InActiveTab();
        curTab.gameObject.SetActive(false);
        curTab = preMetallObj.GetComponent<TabItemController>();
        curTab.gameObject.SetActive(true);
        curTab.ActiveTab();
        AssignTabs();
    }
    #endregion
    void InitGUI() {
        lbElement.Refresh();
        lbMetall.Refresh();
    }
    void NextSecFrame(GameObject go) {
        curTab = preElementObj.GetComponent<TabItemController>();
        curTab.ActiveTab();
        curTab.gameObject.SetActive(true);
        AssignTabs();
    }

    GameObject AddTab(GameObject preObj) {
        if (preObj == null) {
            return null;
        }

        TabItemController c = TabItemController.Create(preObj, this.gameObject);
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    void AssignTabs() {
        NGUIUtility.SetSprite(curTab.gameObject == preElementObj ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, sptElement.transform);
        NGUIUtility.SetSprite(curTab.gameObject == preMetallObj ? NGUIUtility.SPRITE_TAB_SELECTED : NGUIUtility.SPRITE_TAB_NORMAL, sptMetall.transform);
    }
}
