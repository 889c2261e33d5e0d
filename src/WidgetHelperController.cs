/*
 * Instantiates the help panel, looks up the key in WidgetHelperManager and, if found, sets the
 * colored title and builds one item per section under uiTable. If the key is unknown, it logs the
 * manager's current key and leaves the panel with its prefab title and no items. AssignHideMask
 * sets a flag after creation, and OnBtnDown closes through EndWithMask.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetHelperController : UIRootComponent
{
    public UILabel lbTitle;
    public UITable uiTable;

    private WidgetHelperInfo info_;
    private List<WidgetHelperItemController> items_ = new List<WidgetHelperItemController>();

    private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperPanel";
    private static string TITLE_FORMAT = "[eea642]{0}[-]";

    public bool isHideMask_;

    public static WidgetHelperController Create(string key)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH))
            as GameObject;
        WidgetHelperController panel = obj.GetComponent<WidgetHelperController>();
        panel.Init(key);

        return panel;
    }

    public void Init(string key)
    {

        info_ = WidgetHelperManager.GetInstance().GetData(key);
        if (info_ == null)
        {
            BJDebug.Log(string.Format("Current Cabin ID :{0},but not found in Json",
                WidgetHelperManager.GetInstance().GetCurKey()));
            return;
        }

        lbTitle.text = string.Format(TITLE_FORMAT, info_.GetTitle());

        Reflect();
    }

    public void AssignHideMask()
    {
        isHideMask_ = true;
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void Reflect()
    {

        // Items are appended to items_ in the order of the JSON content array; Reposition then
        // lays them out in the table.
        List<WidgetHelperSubInfo> list = info_.GetData();

        foreach (WidgetHelperSubInfo v in list)
        {
            WidgetHelperItemController item = WidgetHelperItemController.Create(v);
            items_.Add(item);
            NGUIUtility.SetParent(item.gameObject, uiTable.gameObject);        
        }
        uiTable.Reposition();
    }

    public void OnBtnDown()
    {
        EndWithMask();
    }
}
