/*
 * Ship atlas tab that sets its title in Awake and, after EndWithMask, opens NEW_SUIT_PANEL_PATH
 * through WarShipTabController.Create with argument 0 for cloth or 1 for logos.
 */
using UnityEngine;

public class ShipAtlasPanel : WarShipTabController {

    private const string NEW_SUIT_PANEL_PATH = "GUI/Suit/NewSuitPanel";

    #region field
    public Transform shipAtlasTrans;
    #endregion
    #region function
    public void Awake()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageTitlesKey.ship_atlas_title.ToString()), shipAtlasTrans);
    }

    public void OnShipCloth()
    {
        BJDebug.Log("OnShipCloth");

        EndWithMask();
        WarShipTabController.Create(NEW_SUIT_PANEL_PATH, 0);
    }

    public void OnShipLogo()
    {
        BJDebug.Log("OnShipLogo");

        // Players in a society only get a tip and stay on this panel; the logo panel opens only
        // when they are not in one.
        if (SocietyManager.GetInstance().IsJoinSociety())
        {
            /// 不能进入该页面
            WeakTipController.Create(LanguageManager.GetInstance().GetText("suit_have_society_no_enter"));
        }
        else
        {
            EndWithMask();
            WarShipTabController.Create(NEW_SUIT_PANEL_PATH, 1);
        }
    }
    #endregion
}
