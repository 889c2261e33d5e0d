/*
 * Displays one sailor in the maze panel's grid and reports clicks through the static
 * OnSelectedEvent, which the panel handles to move the highlight and record the chosen sailor.
 */
using UnityEngine;

public class UIMazePlayerIcon : MonoBehaviour
{

    private const string LV_FORMAT = "{0}{1}";

    //binding prefab
    public UISprite sprSelected;
    public UISprite sprIcon;
    public UILabel labLv;
    public UILabel labName;

    /// <summary>
    /// Shared by every icon: the sender of the last click; a further click from that same sender is
    /// ignored.
    /// </summary>
    public static GameObject lastIcon;

    private string iconPath = string.Empty;

    public delegate void OnSelectedHandler(UIMazePlayerIcon sender);
    public static OnSelectedHandler OnSelectedEvent = null;

    public SailorInfo SailorData { get; set; }

    void Awake()
    {
        if (null != sprSelected)
            sprSelected.gameObject.SetActive(false);

        UIEventListener.Get(gameObject).onClick += OnClickEventHandler;
    }

    public void SetContent(SailorInfo data)
    {
        SailorData = data;
        // Icon and name come from SailorTokenManager's record, while level and star quality come
        // from the passed data.
        SailorInfo realInfo = SailorTokenManager.GetInstance().GetSailorByID(SailorData.GetID());
        NGUIUtility.SetPlayerIcon(sprIcon.transform, realInfo.GetIcon(), false);
        labLv.text = string.Format(LV_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_level"), SailorData.GetLevel().ToString());
        labName.text = realInfo.GetLocalName();
        //品质改色
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[SailorData.GetStar()], this.labName.gameObject.transform);
    }

    public void OnClickEventHandler(GameObject sender)
    {
        if ((null != lastIcon) && (lastIcon == sender)) return;

        if (null != sprSelected)
            sprSelected.gameObject.SetActive(true);

        if (OnSelectedEvent != null)
            OnSelectedEvent(this);

        lastIcon = sender;

    }

}
