/*
 * Drives a single society logo tile in a grid. Create clones the tile prefab under a parent, sets
 * the local z to 0 and shows the badge for the given id. The other methods switch the selection
 * and lock overlays on or off and return the stored id.
 */
using UnityEngine;

public class SocietyLogoContent : MonoBehaviour
{
	public GameObject selectObj;
    public UITexture logoTex;
    public UISprite logoLock;

    int id_ = 0;

    #region static method
    public static SocietyLogoContent Create(GameObject preLogoItem, GameObject parent, int id)
    {
        GameObject item = (GameObject)GameObject.Instantiate(preLogoItem);
        // The clone's local z is reset after parenting, so the tile sits on the parent's plane
        // whatever z the prefab had.
        NGUIUtility.SetParent(item, parent);
        Vector3 localPos = item.transform.localPosition;
        localPos.z = 0;
        item.transform.localPosition = localPos;

        SocietyLogoContent content = item.GetComponent<SocietyLogoContent>();
        content.SetLogo(id);

        return content;
    }
    #endregion

    #region public method
    /// <summary>
    /// Looks up the badge part for the id and loads its texture from Resources by the part's
    /// texture path.
    /// </summary>
    public void SetLogo(int id)
    {
        id_ = id;
        SailPartType part = SailFactory.GetInstance().GetBadgePart(id_);
        logoTex.mainTexture = (Texture)Resources.Load(part.texturePath_);
    }

    public void SelectItem(bool isSelect)
    {
        if (isSelect)
        {
            selectObj.SetActive(true);
        }
        else
        {
            selectObj.SetActive(false);
        }
    }

    /// <summary>
    /// Despite the parameter name, true shows the lock sprite and false hides it.
    /// </summary>
    public void SetItemLock(bool isSelect)
    {
        if (isSelect)
        {
            logoLock.gameObject.SetActive(true);
        }
        else
        {
            logoLock.gameObject.SetActive(false); 
        }
    }

    public int GetId()
    {
        return id_;
    }

    #endregion

}
