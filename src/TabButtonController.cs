/*
 * A tab button whose IsSelect property drives its look. Setting it swaps the sprite name and shows
 * or hides the linked page and the optional background. Selecting also runs the callback given
 * through SetCallBack.
 */
using UnityEngine;

public class TabButtonController : MonoBehaviour
{
    public UISprite buttonSprite;
    public UISprite buttonBackground;
    public GameObject page;
    public string normalSpriteName = "qiehuananniu02";
    public string selectSpriteName = "qiehuananniu01";
    private bool isSelect_;

    private SystemDelegate.VoidDelegate callback_;

    public void SetCallBack(SystemDelegate.VoidDelegate callback)
    {
        callback_ = callback;
    }

    public virtual bool IsSelect
    {
        get { return isSelect_; }
        // Each assignment of true runs the callback again, even when the tab was already selected.
        // Assigning false never runs it.
        set
        {
            isSelect_ = value;
            NGUIUtility.SafeSetSprite(buttonSprite,
                                      isSelect_ ? selectSpriteName : normalSpriteName);
            NGUITools.SetActive(page, isSelect_);
            // The background is optional. When it is unassigned, only the sprite and the page
            // change.
            if (buttonBackground)
            {
                NGUITools.SetActive(buttonBackground.gameObject,
                                    isSelect_);
            }
            if (isSelect_ && callback_ != null)
            {
                callback_();
            }
        }
    }
}
