/*
 * Left-side panel of the suit screen that lists every ship combination and summarizes ownership
 * and bonuses. Refresh runs once in Start and destroys the grid's children, then adds one
 * CombinationShipItemController per entry in CombinationShipManager's table. It then fills the
 * owned-ship and activated-combination counts and three per-stat label rows. All three rows are
 * indexed by stat position, and the bonus list from GetSpecificPercentNum decides each label's
 * color.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战舰图册(suit界面左侧)
/// </summary>
[RequireComponent(typeof(TabItemController))]
public class WarShipAtlasController : MonoBehaviour {
    private static string GUI_PATH = "GUI/Suit/WarShipAtlasPanel";
    /// <summary>
    /// Formats owned/total counts, e.g. "3/20".
    /// </summary>
    private static string CUR_COUNT = "{0}/{1}";
    private static string PERCENT_NUM = "{0}%";
    /// <summary>
    /// Shows the absolute stat gain, e.g. "(+310)".
    /// </summary>
    private static string PERCENT_CHANGE_NUM = "(+{0})";
    #region field
    /// <summary>
    /// 船只搭配预制
    /// </summary>
    public GameObject shipCombinItem;
    /// <summary>
    /// grid容器
    /// </summary>
    public UIGrid grid;
    /// <summary>
    /// 属性列表
    /// </summary>
    public Transform atlasMessageTrans;
    /// <summary>
    /// 当前拥有船只
    /// </summary>
    public Transform shipCountTitelTrans;
    /// <summary>
    /// 已拥有船只数
    /// </summary>
    public Transform shipNumTrans;
    /// <summary>
    /// 当前拥有搭配
    /// </summary>
    public Transform shipCombinCountTitleTrans;
    /// <summary>
    /// 已拥有搭配数
    /// </summary>
    public Transform shipCombinNumTrans;
    /// <summary>
    /// 当前属性加成
    /// </summary>
    public Transform propertyTitelTrans;
    /// <summary>
    /// 属性数组(当前加成)
    /// </summary>
    public Transform[] propertyAddTitle;
    /// <summary>
    /// 属性数组(当前数值)
    /// </summary>
    public Transform[] propertyAddPercent;
    /// <summary>
    /// 增加数
    /// </summary>
    public Transform[] addNum;

    public Color notHaveColor;
    public Color haveColor;

    #endregion

    #region function
    /// <summary>
    /// It instantiates a new copy of the panel prefab and returns that copy's controller, not this
    /// one.
    /// </summary>
    public WarShipAtlasController Create()
    {
        GameObject go = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        WarShipAtlasController warAtlasController = go.GetComponent<WarShipAtlasController>();

        return warAtlasController;
    }

    private void Awake()
    {

    }
    private void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Old rows are removed before new ones are added so the grid does not hold two rows for one
    /// combination; InitData reads the manager directly.
    /// </summary>
    public void Refresh()
    {
        DestroyItem();
        InitItem();
        InitData();
    }

    private void InitItem()
    {
        Dictionary<int, CombinationShipInfo> shipCombinData = CombinationShipManager.GetInstance().GetShipCombinData();

        foreach (CombinationShipInfo shipInfo in shipCombinData.Values)
        {
            GameObject combinItem = NGUITools.AddChild(grid.gameObject, shipCombinItem);
            // Rows are named after the combination ID, e.g. "combin_12", so they can be found in
            // the hierarchy.
            combinItem.name = "combin_" + shipInfo.GetID();
            CombinationShipItemController combinController = combinItem.GetComponent<CombinationShipItemController>();
            combinController.Init(shipInfo);
        }

        // Reposition lays out the newly added children in the grid.
        grid.Reposition();
    }

    private void InitData()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("ship_atlas_message_title"), atlasMessageTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("ship_atlas_cur_has_ship"), shipCountTitelTrans);
        // Owned ships come from the manager's snapshot made during SetCombinIsActivated, while the
        // total comes from WarShipManager's full table.
        NGUIUtility.SetLabelText(string.Format(CUR_COUNT, CombinationShipManager.GetInstance().GetCurHasShipCount(), CombinationShipManager.GetInstance().GetTotalShipCount()), shipNumTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("ship_atlas_cur_combin_ship"), shipCombinCountTitleTrans);
        NGUIUtility.SetLabelText(string.Format(CUR_COUNT, CombinationShipManager.GetInstance().GetCurCombinShipCount(), CombinationShipManager.GetInstance().GetCombinShipTotalCount()), shipCombinNumTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("ship_atlas_combin_property_get"), propertyTitelTrans);

        List<int> list = CombinationShipManager.GetInstance().GetSpecificPercentNum();
        // list holds one bonus per stat in the order attack, armor, hp, motion, crit, tenacity,
        // dodge, hit, so each label array must have no more than eight entries.
        for (int i = 0; i < propertyAddTitle.Length; ++i)
        {
            // A zero bonus uses notHaveColor; a nonzero one uses haveColor with an outline.
            if (list[i] == 0)
            {
                NGUIUtility.SetLabelColor(notHaveColor, propertyAddTitle[i]);
            }
            else
            {
                NGUIUtility.SetLabelColor(haveColor, propertyAddTitle[i]);
                NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, propertyAddTitle[i]);
            }
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetPropertyAddtion(i)), propertyAddTitle[i]);
        }

        for (int i = 0; i < propertyAddPercent.Length; ++i)
        {
            if (list[i] == 0)
            {
                NGUIUtility.SetLabelColor(notHaveColor, propertyAddPercent[i]);
            }
            else
            {
                NGUIUtility.SetLabelColor(haveColor, propertyAddPercent[i]);
                NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, propertyAddPercent[i]);
            }
            // Position i is property id i + 1; the tenths sum is integer-divided by 10, so 155
            // shows as "15%".
            NGUIUtility.SetLabelText(string.Format(PERCENT_NUM, CombinationShipManager.GetInstance().GetPercentNum(i + 1) / 10), propertyAddPercent[i]);
        }

        for (int i = 0; i < addNum.Length; ++i)
        {
            if (list[i] == 0)
            {
                NGUIUtility.SetLabelColor(notHaveColor, addNum[i]);
            }
            else
            {
                NGUIUtility.SetLabelColor(haveColor, addNum[i]);
                NGUIUtility.SetLabelEffect(UILabel.Effect.Outline, addNum[i]);
            }
            NGUIUtility.SetLabelText(string.Format(PERCENT_CHANGE_NUM, list[i]), addNum[i]);
        }
    }

    private void DestroyItem()
    {
        // DestroyImmediate removes the child at once so childCount drops each pass; a deferred
        // Destroy would leave the count unchanged and the loop would never end.
        while (grid.transform.childCount > 0)
        {
            DestroyImmediate(grid.transform.GetChild(0).gameObject);
        }
    }
    #endregion
}
