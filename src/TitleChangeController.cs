/*
 * Refreshes the ship, build and inherit title text pairs once, when the component awakes.
 */
using UnityEngine;

public class TitleChangeController : MonoBehaviour{

    #region Members

    public LanguageTitlesTextPair shipTitleTrans;
    public LanguageTitlesTextPair buildTitleTrans;
    public LanguageTitlesTextPair inheritTitleTrans;

    #endregion

    #region Unity

    void Awake()
    {
        shipTitleTrans.Refresh();
        buildTitleTrans.Refresh();
        inheritTitleTrans.Refresh();
    }

    #endregion
}
