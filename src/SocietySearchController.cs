/*
 * Runs the society search tab. The search button sends the typed name to the society manager, and
 * when the manager raises the search event the results are rebuilt as rows cloned from a template
 * under its grid. Each rebuild first destroys the previous rows and scrolls back to the top.
 * Disabling the tab clears the input and the rows. The event listener is keyed by instance id and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietySearchController : MonoBehaviour
{
    public SocietyRankItem searchItemPrefab;
    /// <summary>
    /// Rows made by the last search; only these are destroyed on purge, never the template.
    /// </summary>
    List<GameObject> itemArray = new List<GameObject>();
    public bool societyRankDirty = true;
    public GameObject btnSocietySearch;
    public UIInput labInput;

    public LanguageSocietyTextPair tagSocietyName;
    public LanguageSocietyTextPair tagSocietySearch;
    public LanguageSocietyTextPair tagSocietySearchTip;
    
    public void Awake()
    {
        UIEventListener.Get(btnSocietySearch).onClick = OnSocietySearchEventHandler;

        SocietyManager.GetInstance().AddEventListener(SocietyEvent.SOCIETY_OPEN_SEARCH_INFO_EVENT, () =>
        {
            UpdateSocietySearchPage();
        }, GetInstanceID().ToString());

        tagSocietyName.Refresh();
        tagSocietySearch.Refresh();
        tagSocietySearchTip.Refresh();
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener(SocietyEvent.SOCIETY_OPEN_SEARCH_INFO_EVENT, GetInstanceID().ToString());
    }

    public void OnDisable()
    {
        labInput.text = string.Empty;
        PurgeChildren();
    }

    private void OnSocietySearchEventHandler(GameObject go)
    {
        // An empty input shows a tip and sends no request.
        if (string.IsNullOrEmpty(labInput.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_search_name_empty_tip"));
            return;
        }
        SocietyManager.GetInstance().PullSocietySearchInfo(labInput.text);
    }

    private void UpdateSocietySearchPage()
    {
        PurgeChildren();
        var dragPanel = GetComponentInChildren<UIScrollView>();
        dragPanel.SetDragAmount(0, 0, false);

        var societyRanks = SocietyManager.GetInstance().GetSocietySearchInfo();
        int count = societyRanks.Count;
        // With no results the previous rows have already been purged, so the list stays empty
        // beside the tip.
        if (count == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_dont_search_target_tip"));
            return;
        }

        GameObject item = searchItemPrefab.gameObject;
        // The grid is the template's parent, so the clones become siblings of the template under
        // the same grid.
        UIGrid grid = item.transform.parent.gameObject.GetComponent<UIGrid>();
        GameObject tmp = null;

        for (int i = 0; i < count; i++)
        {
            tmp = NGUITools.AddChild(grid.gameObject, item);
            itemArray.Add(tmp);
            tmp.GetComponent<SocietyRankItem>().UpdateItem(societyRanks[i]);
            tmp.SetActive(true);
        }
        grid.repositionNow = true;
        societyRankDirty = false;
    }

    private void PurgeChildren()
    {
        if (itemArray.Count > 0)
        {
            foreach (var item in itemArray)
            {
                Destroy(item);
            }
            itemArray.Clear();
        }
    }
}
