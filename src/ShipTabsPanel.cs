/*
 * Controls the warship cabin's tab panel: the shared ship list, dark masks over widgets that
 * cannot take clicks, and a dotted indicator of which ship is current. OnBuild and OnInheritance
 * check preconditions, showing a weak tip and stopping on failure, then close this panel and open
 * the warship tab panel on tab 0 or tab 1. Selecting the second tab refreshes its atlas
 * controller.
 */
using UnityEngine;
/// <summary>
/// 战船界面操作tab控制。
/// </summary>
public class ShipTabsPanel : WarShipTabController
{
    /// <summary>
    /// NGUI colour markup around one dot; {0} receives the encoded colour.
    /// </summary>
    private const string POINT_SELECT_FORMAT = "[{0}].[-]";

    private const string WAR_SHIP_PANEL_PATH = "GUI/WarShip/WarShipTabPanel";

    /// <summary>
    /// 建造和继承共享的战船选择列表。
    /// </summary>
    public UIShipArea shipArea;

    /// <summary>
    /// 不能处理点击的界面元素显示（黑色遮罩）。
    /// </summary>
    public UIWidget[] maskWidgets;

    /// <summary>
    /// 当前列表项目选择框的颜色。
    /// </summary>
    public Color curShipSelectColor;

    /// <summary>
    /// 当前选择战船的标识点显示。
    /// </summary>
    public UILabel curShipPointLabel;

    /// <summary>
    /// Public index of the logo tab.
    /// </summary>
    public int logoTabIndex;

    /// <summary>
    /// Shows the masks with true and hides them with false.
    /// </summary>
    public void ActiveMasks(bool isEnable)
    {
        foreach (UIWidget tmp in maskWidgets)
        {
            tmp.gameObject.SetActive(isEnable);
        }
    }

    public override void Start()
    {
        base.Start();

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("cabin_Tailor_name"), titleTrans);
    }
    #region 公开接口
    /// <summary>
    /// 设置当前处理的战船在总战船中的索引。
    /// </summary>
    /// <param name="curIndex"></param>
    /// <param name="total"></param>
    public void SetCurShipPoint(int curIndex, int total)
    {
        string val = string.Empty;      
        for (int i = 0; i < total; ++i)
        {
            if (curIndex == i)
            {
                val += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curShipSelectColor));
            }
            else
            {
                val += ".";
            }
        }

        curShipPointLabel.text = val;
    }
    #endregion

    #region 重写
    /// <summary>
    /// Every tab switch is allowed.
    /// </summary>
    protected override bool OnSwitchTab(UITabItem nextTab)
    {
        return true;
    }
    #endregion

    #region 界面事件
    public void OnBuild()
    {
        // With no warships, the tip is shown and the panel stays open.
        if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
            return;
        }

        EndWithMask();
        // Tab index 0 opens the build view; OnInheritance opens index 1.
        WarShipTabController.Create(WAR_SHIP_PANEL_PATH, 0);
    }

    public void OnInheritance()
    {
        // The inheritance check runs before the empty-list check, so its tip takes precedence.
        if (!IsInheritance())   //不能继承
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_undecomposition.ToString()));
            return;
        }

        if (WarShipManager.GetInstance().GetWarShipInfo().Count == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_warship"));
            return;
        }

        EndWithMask();
        WarShipTabController.Create(WAR_SHIP_PANEL_PATH, 1);
    }
    #endregion

    /// <summary>
    /// After the base selection, tabs[1]'s controller must carry a WarShipAtlasController, whose
    /// Refresh is called each time that tab is chosen.
    /// </summary>
    public override void SelectTab(UITabItem tab)
    {
        base.SelectTab(tab);
        if (selectTab_ == tabs[1])
        {
            selectTab_.controller.gameObject.GetComponent<WarShipAtlasController>().Refresh();
        }
    }

    protected override string GetNormalBtnName()
    {
        return NGUIUtility.NORMAL_SPRITE_NAME;
    }

    protected override string GetPressedBtnName()
    {
        return NGUIUtility.SELECT_SPRITE_NAME;
    }
}
