/*
 * Builds and runs the society window: Create loads the prefab, and Awake makes live copies of the
 * four page prefabs and subscribes to society events. The three tab buttons have no fixed job.
 * Their labels and click handlers are reassigned as a set, either for a member (my society, rank,
 * search) or for a non-member (rank, search, create). That happens at startup and again whenever a
 * society event arrives. Every tab click goes through OnSelectedEventHandler, which moves the
 * highlight, and then through ShowPage, which shows one page and hides the rest. Listeners are
 * keyed by this object's instance id so that OnDestroy can remove the same registrations.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System;

public class SocietyController : MonoBehaviour
{
    public GameObject btnSocietyCreate = null;
    public GameObject btnScoietyClose = null;
    public GameObject btnSocietyRank = null;
    public GameObject btnSocietySearch = null;
    public GameObject societyManagerPanel = null;
    public GameObject societyCreatePanel = null;
    public GameObject societyRankPanel = null;
    public GameObject societySearchPanel = null;
    public LanguageSocietyTextPair tagSociety = null;
    public LanguageSocietyTextPair tagSocietyRank = null;
    public LanguageSocietyTextPair tagSocietySearch = null;
    public LanguageBasicTextPair tagSocietyClose = null;
    public GameObject societyObj = null;
    /// <summary>
    /// Filled in Awake in the order create, manager, rank, search; ShowPage can only show pages
    /// that are in this list.
    /// </summary>
    public List<GameObject> panels = new List<GameObject>();

    /////////////////////////////////////////////////////
    private const string kCreateResourcePath = "Society/UISociety";
    /// <summary>
    /// The page ShowPage last made visible; it lets ShowPage skip a repeat request without hiding
    /// the page or replaying the fade.
    /// </summary>
    private GameObject curPanel = null;
    private bool hasSociety = false;
    private string messageName = string.Empty;
    /// <summary>
    /// The tab button that currently carries the highlight; the rank and search handlers compare
    /// against it to ignore repeat clicks.
    /// </summary>
    private GameObject lastSelectedBtn = null;
    /// <summary>
    /// Set by the quit-success event so that the next rank open gets past the repeat-click guard;
    /// OnOpenSocietyRankEventHandler clears it again.
    /// </summary>
    private bool isQuit = false;
    /// <summary>
    /// Instantiate already runs Awake, so the pages and listeners exist before init turns
    /// societyObj on.
    /// </summary>
    public static SocietyController Create()
    {
        GameObject go = Instantiate(Resources.Load(kCreateResourcePath)) as GameObject;
        SocietyController sc = go.GetComponent<SocietyController>();
        sc.init();
        return sc;
    }

    private void init()
    {
        societyObj.SetActive(true);
    }

    public void Awake()
    {
        // AddChild returns a new child copy of each prefab, and the field is overwritten with it,
        // so from here on these fields and panels refer to live copies.
        this.societyCreatePanel = NGUITools.AddChild(this.gameObject, this.societyCreatePanel);
        this.societyManagerPanel = NGUITools.AddChild(this.gameObject, this.societyManagerPanel);
        this.societyRankPanel = NGUITools.AddChild(this.gameObject, this.societyRankPanel);
        this.societySearchPanel = NGUITools.AddChild(this.gameObject, this.societySearchPanel);

        this.societyCreatePanel.active = false;
        this.societyManagerPanel.active = false;
        this.societyRankPanel.active = false;
        this.societySearchPanel.active = false;

        this.panels.Add(this.societyCreatePanel);
        this.panels.Add(this.societyManagerPanel);
        this.panels.Add(this.societyRankPanel);
        this.panels.Add(this.societySearchPanel);

        // Member layout: the first tab opens the manager page, the second the rank page and the
        // third the search page, and the manager page opens straight away.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_CREATE_SUCCESS_EVENT", () =>
            {
                this.tagSociety.Replace(LanguageSocietyKey.society_my_society.ToString());
                this.tagSocietyRank.Replace(LanguageSocietyKey.society_rank.ToString());
                this.tagSocietySearch.Replace(LanguageSocietyKey.society_search.ToString());

                UIEventListener.Get(this.btnSocietyCreate).onClick = this.OnOpenSocietyManagerEventHandler;
                UIEventListener.Get(this.btnSocietyRank).onClick = this.OnOpenSocietyRankEventHandler;
                UIEventListener.Get(this.btnSocietySearch).onClick = this.OnOpenSocietySearchEventHandler;

                this.OnOpenSocietyManagerEventHandler(this.btnSocietyCreate);
            }, base.GetInstanceID().ToString());

        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_OR_INFO_EVENT", () =>
            {
                this.tagSociety.Replace(LanguageSocietyKey.society_my_society.ToString());
                this.tagSocietyRank.Replace(LanguageSocietyKey.society_rank.ToString());
                this.tagSocietySearch.Replace(LanguageSocietyKey.society_search.ToString());

                // Only the first tab is rewired here; the rank and search buttons keep whatever
                // handlers they were given earlier, for example in the member branch below.
                UIEventListener.Get(this.btnSocietyCreate).onClick = this.OnOpenSocietyManagerEventHandler;

                this.OnOpenSocietyManagerEventHandler(this.btnSocietyCreate);
            }, base.GetInstanceID().ToString());

        SocietyManager.GetInstance().AddEventListener("SOCIETY_QUIT_SUCCESS_EVENT", () =>
            {
                // Must be set before SocietyQuitShow, because the first tab is usually still
                // highlighted from the manager page and the rank handler would otherwise ignore
                // the call.
                this.isQuit = true;
                this.SocietyQuitShow();
            }, base.GetInstanceID().ToString());

        SocietyManager.GetInstance().AddEventListener("SCOEITY_VIEW_INFO_EVENT", () =>
            {
                SocietyInfoViewer.Create();
            }, base.GetInstanceID().ToString());

        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_CREATE_PANEL_EVENT", () =>
            {
                // Same labels as the non-member layout in SocietyQuitShow, but only the first tab
                // is rewired (to the rank page) before that page opens.
                this.tagSociety.Replace(LanguageSocietyKey.society_rank.ToString());
                this.tagSocietyRank.Replace(LanguageSocietyKey.society_search.ToString());
                this.tagSocietySearch.Replace(LanguageSocietyKey.society_create.ToString());

                UIEventListener.Get(this.btnSocietyCreate).onClick = this.OnOpenSocietyRankEventHandler;
                this.OnOpenSocietyRankEventHandler(this.btnSocietyCreate);

            }, base.GetInstanceID().ToString());

        // A join request that fails with this event closes the whole window.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_REQUEST_FAIL_FOR_JIONED", () =>
            {
                this.OnCloseEventHandler(this.gameObject);
            }, base.GetInstanceID().ToString());

        // Non-members get the rank/search/create layout now. In the member branch the first tab
        // gets no handler here; it is only wired when one of the events above fires.
        if (!SocietyManager.GetInstance().IsJoinSociety())
        {
            SocietyQuitShow();
        }
        else
        {
            UIEventListener.Get(this.btnSocietyRank).onClick = this.OnOpenSocietyRankEventHandler;
            UIEventListener.Get(this.btnSocietySearch).onClick = this.OnOpenSocietySearchEventHandler;
        }

        UIEventListener.Get(this.btnScoietyClose).onClick = this.OnCloseEventHandler;
        // The request for this player's society info waits for the root component's "NextFrame"
        // event instead of being sent during Awake.
        this.GetComponent<UIRootComponent>().AddEventListener("NextFrame", (go) =>
        {
            SocietyManager.GetInstance().PullMySocietyInfo();
        }, base.GetInstanceID().ToString());

        this.tagSociety.Refresh();
        this.tagSocietyRank.Refresh();
        this.tagSocietySearch.Refresh();
        this.tagSocietyClose.Refresh();
    }

    public void Start()
    {

    }

    public void OnOpenEventHandler()
    {

    }

    public void OnDestroy()
    {
        // Each removal must use the same event name and instance-id key as the matching
        // AddEventListener in Awake.
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_CREATE_SUCCESS_EVENT", base.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_QUIT_SUCCESS_EVENT", base.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_OR_INFO_EVENT", base.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SCOEITY_VIEW_INFO_EVENT", base.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_CREATE_PANEL_EVENT", base.GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_REQUEST_FAIL_FOR_JIONED", base.GetInstanceID().ToString());
        this.GetComponent<UIRootComponent>().RemoveEventListener("NextFrame", base.GetInstanceID().ToString());
    }

    void OnCreateSocietyEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(this.societyCreatePanel);
    }

    void OnOpenSocietyManagerEventHandler(GameObject go)
    {
        this.OnSelectedEventHandler(go, true);
        this.ShowPage(this.societyManagerPanel);
    }

    void OnOpenSocietyRankEventHandler(GameObject go)
    {
		// A second click on the tab that is already selected does nothing. The exception is a call
		// that follows a quit, where the same button now stands for a different page.
		if (this.lastSelectedBtn == go && !this.isQuit)
		{
           return;
		}

        this.OnSelectedEventHandler(go, true);
        // Asks the manager for rank data with the argument 100 every time the rank page is opened.
        SocietyManager.GetInstance().PullSocietyRankInfo(100);
        this.ShowPage(this.societyRankPanel);

        this.isQuit = false;
    }

    void OnOpenSocietySearchEventHandler(GameObject go)
    {
		if (this.lastSelectedBtn == go)
		{
	       return;
		} 

        this.OnSelectedEventHandler(go, true);
        this.ShowPage(this.societySearchPanel);
    }

    void OnCloseEventHandler(GameObject go)
    {
        this.GetComponent<UIRootComponent>().End();
    }

    GameObject ShowPage(GameObject go)
    {
        // Repeat requests for the current page return at once and do not restart the fade.
        if (this.curPanel == go)
        {
            return go;
        }

        for (int i = 0; i < this.panels.Count; i++)
        {
            if (go == panels[i])
            {
                // The loop visits every entry, so exactly one page (the match) ends up active and
                // all the others are hidden. If go is not in panels, every page is hidden and
                // curPanel keeps its old value.
                go.SetActive(true);
                curPanel = go;

                var panel = go.GetComponent<UIPanel>();
                if (panel)
                {
                    // The page starts fully transparent and HOTween raises the UIPanel's alpha to
                    // 1 over 0.5 seconds.
                    panel.alpha = 0;
                    var tweener = HOTween.To(panel, 0.5f, new TweenParms().Prop("alpha", 1));
                    tweener.Play();
                }
            }
            else
            {
                panels[i].SetActive(false);
            }
        }

        return go;
    }

    private void OnSelectedEventHandler(GameObject go, bool selected)
    {
        UISprite sp = null;
        if (this.lastSelectedBtn)
        {
            // The previous tab's sprite goes back to "btn_title02" before the new tab is marked.
            sp = this.lastSelectedBtn.GetComponentInChildren<UISprite>();
            sp.spriteName = "btn_title02";
        }

        sp = go.GetComponentInChildren<UISprite>();
        if (sp != null)
        {
            sp.spriteName = selected ? "btn_title01" : "btn_title02";
            // lastSelectedBtn moves only when the new button has a UISprite in its children;
            // otherwise the old button stays recorded.
            this.lastSelectedBtn = go;
        }

    }

    // show for quit society 
    private void SocietyQuitShow()
    {
        Debug.Log("SocietyQuitShow");
        this.tagSociety.Replace(LanguageSocietyKey.society_rank.ToString());
        this.tagSocietyRank.Replace(LanguageSocietyKey.society_search.ToString());
        this.tagSocietySearch.Replace(LanguageSocietyKey.society_create.ToString());

        // Non-member layout: the first tab opens the rank page, the second the search page and the
        // third the create page.
        UIEventListener.Get(this.btnSocietySearch).onClick = this.OnCreateSocietyEventHandler;
        UIEventListener.Get(this.btnSocietyCreate).onClick = this.OnOpenSocietyRankEventHandler;
        UIEventListener.Get(this.btnSocietyRank).onClick = this.OnOpenSocietySearchEventHandler;

        // Example: a member on the manager page quits. The first tab is still lastSelectedBtn,
        // isQuit is true, so the guard is passed, the rank page opens and isQuit resets.
        this.OnOpenSocietyRankEventHandler(this.btnSocietyCreate);
    }
}
