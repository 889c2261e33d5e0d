/*
 * Runs the society edit window with two tabs, audit and description. Init creates both tab
 * controllers, adds each as a hidden child and then shows the audit tab. ShowIab is the only way
 * to switch tabs: it hides the current tab, shows the new one and updates the tab button sprites
 * to match. OnClose ends the window.
 */
using UnityEngine;

public class SocietyEditController : UIRootComponent
{
    private static string GUI_PATH = "Society/SocietyEditPanel";

    private TabItemController curTab_;

    public LanguageTitlesTextPair lbTitleAudit;
    public LanguageTitlesTextPair lbTitleDesc;

    public UISprite sptBGAudit;
    public UISprite sptBGDesc;

    private TabItemController auditPanel_;
    private TabItemController descPanel_;

    public GameObject preLogoPanelObj;

    public static SocietyEditController Create()
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        SocietyEditController sc = go.GetComponent<SocietyEditController>();
        sc.Init();
        return sc;
    }

    private void Init()
    {
        auditPanel_ = SocietyAuditController.Create();
        descPanel_ = SocietyDescribeController.Create();

        AddTab(auditPanel_);
        AddTab(descPanel_);
        // curTab_ must already hold a tab before the first ShowIab, because ShowIab starts by
        // deactivating curTab_.
        curTab_ = auditPanel_;        
        ShowIab(auditPanel_);

        ReGUI();
    }

    public void ReGUI()
    {
        lbTitleAudit.Refresh();
        lbTitleDesc.Refresh();
    }

    public void OnAudit()
    {
        ShowIab(auditPanel_);
    }

    public void OnSocietyDesc()
    {
        ShowIab(descPanel_);
    }

    /// <summary>
    /// Switching to the tab that is already current still deactivates it and then activates it
    /// again.
    /// </summary>
    public void ShowIab(TabItemController tab)
    {
        curTab_.InActiveTab();
        curTab_.gameObject.SetActive(false);

        curTab_ = tab;

        tab.gameObject.SetActive(true);
        tab.ActiveTab();
        ChgIabBtn();
    }

    public void ChgIabBtn()
    {
        // Only the background of the current tab gets the selected sprite; the other gets the
        // normal one.
        NGUIUtility.SetSprite(curTab_ == auditPanel_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, sptBGAudit.transform);
        NGUIUtility.SetSprite(curTab_ == descPanel_ ? NGUIUtility.SELECT_SPRITE_NAME : NGUIUtility.NORMAL_SPRITE_NAME, sptBGDesc.transform);
    }

    private void AddTab(TabItemController tabItem)
    {
        NGUIUtility.SetParent(tabItem.gameObject, this.gameObject);
        Vector3 pos = tabItem.transform.localPosition;
        // A z of -1 places the tab slightly in front of the window's own contents.
        pos.z = -1f;
        tabItem.transform.localPosition = pos;

        tabItem.InActiveTab();
        tabItem.gameObject.SetActive(false);
    }

    public void OnClose()
    {
        EndWithMask();
    }
}
