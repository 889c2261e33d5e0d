/*
 * Watches one scroller item's position relative to the panel two levels above it. When the item
 * leaves its [min, max] window along the scroller's axis, it destroys itself and reports its index
 * through the scroller's drag-delete handler. Items flagged on are kept even when outside.
 */
using UnityEngine;


public class UIInfiniteItem : MonoBehaviour
{
    public float min = -100;
    public float max =  500;
    Transform tr;
    
    public int index;
    [HideInInspector]
    public bool on;
    void Start()
    {
        // The hierarchy is fixed: the parent holds the UIInfiniteScroller and the grandparent is
        // the scrolled panel.
        tr = transform;
        panel = transform.parent.parent;  
        func_ = transform.parent.GetComponent<UIInfiniteScroller>().onDragDelItemEventHandler;
    }
    Transform panel;

    // Outside events for delete.
    [HideInInspector]
    public UIInfiniteScroller.Arrangement arrangement;

    private UIInfiniteScroller.OnItemHandler func_;

    void OnOutside()
    {
       // Destroy is deferred to the end of the frame, so the handler called next still gets a live
       // object.
       Destroy(this.gameObject);

        if (func_ != null) {
            // call outside event for deleting data
            func_(this.gameObject, index);
        }

    }

    void Update()
    {

     
       Vector3 positionRelativeToPanel = tr.localPosition + panel.localPosition;
        
        
        if (UIInfiniteScroller.Arrangement.Horizontal == arrangement)
        {
            if (positionRelativeToPanel.x  > max || positionRelativeToPanel.x < min)
            {
                if (!on)  OnOutside();
            }

        }
        else
        {
            // Flooring and ceiling y let it pass a bound by less than one unit before the item
            // counts as outside: with max 102, y 102.6 floors to 102 and stays.
            if (Mathf.Floor(positionRelativeToPanel.y) > max || Mathf.Ceil(positionRelativeToPanel.y) < min)
            {
                if (!on)  OnOutside();
            }


        }


    }


}
