/*
 * Shows one entry in the switch panel's grid: a token's icon, star row, coloured name with count
 * and an owned marker, and reports clicks to the callback it was created with. Create parents the
 * instance under the given object, and Init stores the token and draws it. Refresh can be called
 * again later to redraw the icon, name and count from the stored token.
 */
using UnityEngine;

public class SailorTokenSwitchListItemController : MonoBehaviour
{
    public Transform iconTrans;
    public GameObject starPointObj;
    public UILabel titleLab;
    public Transform backgroundTrans;

    public GameObject gotSailorObj;
    public UILabel gotSailorLabel;

    private SailorTokenInfo item_;
    private SailorTokenDelegate callback_;

    private const string GUI_PATH = "GUI/Sailor/SailorTokenSwitchListItem";

    private const string SELECT_BACKGROUND = "shuxingxinxi_bg01";
    private const string NOT_SELECT_BACKGROUND = "shuxingxinxi_bg02";

    private static string SWITCH_TOKEN_TITLE_FORMAT = " [8cc763]x{0}[-]";

    public delegate void SailorTokenDelegate(SailorTokenSwitchListItemController item);

    public static SailorTokenSwitchListItemController Create(SailorTokenInfo item,SailorTokenDelegate callback, GameObject parent)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);
        Vector3 v = obj.transform.localPosition;
        // Only z is changed, after parenting, so x and y stay where NGUIUtility.SetParent left
        // them.
        v.z = -1;
        obj.transform.localPosition=v;
        SailorTokenSwitchListItemController controller = obj.GetComponent<SailorTokenSwitchListItemController>();
        controller.Init(item, callback);
        return controller;
    }
    
    private void Init(SailorTokenInfo item, SailorTokenDelegate callback)
    {
        // SetSelect touches only the background sprite, so it can run before item_ is assigned.
        this.SetSelect(false);
        this.item_ = item;
        this.callback_ = callback;
        // The owned marker and its label are shown or hidden only here, from HasSailor; Refresh
        // only rewrites the label text.
        NGUITools.SetActive(this.gotSailorObj, item_.HasSailor());
        NGUITools.SetActive(this.gotSailorLabel.gameObject, item_.HasSailor());
        Refresh();
        // The star row is built once for each item, so Refresh does not rebuild it.
        GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(item_.GetStar())));
        NGUIUtility.SetParent(gameObj, starPointObj);
    }

    public void Refresh()
    {
        NGUIUtility.SetPlayerIcon(iconTrans, this.item_.GetIconId(), false);
        titleLab.text = item_.GetName();
        titleLab.color = ColorsFactory.GetInstance().sailorQualityColors[item_.GetStar()];
        // The count is appended to the name inside an NGUI colour tag; with 12 tokens the title
        // ends in " x12" in that colour.
        string numText=string.Format(SWITCH_TOKEN_TITLE_FORMAT,item_.GetNum());
        titleLab.text = titleLab.text + numText;
        gotSailorLabel.text = LanguageManager.GetInstance().GetText("dialog_sailor_had_get");
    }

    /// <summary>
    /// Passes this item to the callback, which in the switch panel is OnSelectItem.
    /// </summary>
    public void OnButtonDown(GameObject sender)
    {
        if (callback_ != null)
        {
            callback_(this);
        }
    }

    public void SetSelect(bool val)
    {        
        if(val)
        {
            NGUIUtility.SetSprite(SELECT_BACKGROUND, backgroundTrans);
        }
        else
        {
            NGUIUtility.SetSprite(NOT_SELECT_BACKGROUND, backgroundTrans);
        }
    }

    public SailorTokenInfo GetData()
    {
        return item_;
    }
}
