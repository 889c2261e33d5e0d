/*
 * Base list entry: refreshes an optional ImageWordsShift on Start, passes button presses to the
 * callback set by its owner, and on End detaches from its parent and destroys its object.
 */
using UnityEngine;

public class ListItemController : MonoBehaviour
{
    public delegate void ListDelegate(ListItemController list);

    public ImageWordsShift wordsShift;

    protected ListDelegate callback_;

    public virtual void Start()
    {
        if(wordsShift != null)
        {
            wordsShift.Refresh();
        }
    }

    public void SetCallback(ListDelegate callback)
    {
        callback_ = callback;
    }

    public virtual void OnButtonDown(GameObject sender)
    {
        if (callback_ == null)
        {
            return;
        }

        callback_(this);
    }

    public virtual void End()
    {
        // Unparenting first removes it from the parent's children at once, since Destroy completes
        // only after the current Update loop.
        this.transform.parent = null;
        GameObject.Destroy(this.gameObject);
    }
}
