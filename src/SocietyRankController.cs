/*
 * Shows the society ranking through an infinite scroller, or a no-data panel when the list is
 * empty. It refreshes on Start and again each time the society manager raises the open-rank event.
 * The listener is keyed by the instance id, so OnDestroy removes exactly this one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietyRankController : MonoBehaviour
{
    private List<SocietyRankInfo> societyRanks;
    private UIScrollView draggablePanel;
    public UIInfiniteScroller scroller;
    private NoDataController noDataController_;

    public void Awake()
    {
        SocietyManager.GetInstance().AddEventListener(SocietyEvent.SOCIETY_OPEN_RANK_INFO_EVENT, () =>
       {
           UpdateSocietyRankPage();
       }, GetInstanceID().ToString());

        draggablePanel = GetComponentInChildren<UIScrollView>();
    }

    public void Start()
    {
        UpdateSocietyRankPage();
    }

    public void OnDisable()
    {

    }
    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener(SocietyEvent.SOCIETY_OPEN_RANK_INFO_EVENT, GetInstanceID().ToString());
    }

    private void UpdateSocietyRankPage()
    {
        societyRanks = SocietyManager.GetInstance().GetSocietyRankInfo();
        int count = societyRanks.Count;

        if (count == 0)
        {
            AddNoDataPanel();
            return;
        }

        RemoveNoDataPanel();

        scroller.total = count;
        scroller.gameObject.SetActive(true);
        // Rows are filled on demand by index. Indexes past the count taken at this refresh are
        // skipped, so a row is only filled from the list the scroller was sized for.
        scroller.onAddItemEventHandler = (go, index) =>
        {
            if (index >= count)
            {
                return;
            }
            go.GetComponent<SocietyRankItem>().UpdateItem(societyRanks[index]);
        };
        scroller.Reposition();

    }

    private void AddNoDataPanel()
    {
        // At most one no-data panel exists. RemoveNoDataPanel ends it and clears the field, so a
        // later empty list creates a fresh one.
        if (noDataController_ != null)
        {
            return;
        }
        noDataController_ = NoDataController.Create(gameObject);
    }

    private void RemoveNoDataPanel()
    {
        if (noDataController_ != null)
        {
            noDataController_.End();
        }
        noDataController_ = null;
    }
}
