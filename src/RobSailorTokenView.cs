/*
 * Draws one sailor token: its icon sprite, the view object renamed to the icon value, and a star
 * prefab chosen by star count. Each RefreshToken destroys the previous star object before
 * instantiating the new one under starPointObj, so repeated refreshes keep a single star child.
 */
using UnityEngine;

public class RobSailorTokenView : MonoBehaviour
{
    public Transform iconTrans;

    public GameObject starPointObj;
    public GameObject sailorTokenView;

    private SailorTokenInfo tokenInfo_;
    /// <summary>
    /// 星星Obj
    /// </summary>
    private GameObject starObject_;

    public void RefreshToken(SailorTokenInfo tokenInfo)
    {
        this.tokenInfo_ = tokenInfo;
        NGUIUtility.SetSprite(tokenInfo_.GetIcon(), iconTrans);
        this.sailorTokenView.name = tokenInfo_.GetIcon().ToString();

        if (this.starObject_ != null)
        {
            Destroy(this.starObject_);
        }

        this.starObject_ = (GameObject)Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(tokenInfo_.GetStar())));
        NGUIUtility.SetParent(this.starObject_, this.starPointObj);
    }

    public void SetActive(bool isActive){
        sailorTokenView.SetActive(isActive);
    }
}
