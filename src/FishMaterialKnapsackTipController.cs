/*
 * Shows a panel listing material counts, either for the fishing game through Create or for the
 * maze through MazeCreate. Both entry points store the data and the mode in static fields before
 * instantiating the prefab, and the new instance fills its labels and one list item per entry from
 * those statics. Closing the panel unpauses whichever game the last created panel belonged to and
 * reports false to the optional change callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishMaterialKnapsackTipController : UIComponent
{
    const string GUI_PATH = "Fish/GUI/FishMaterialKnapsackTipPanel";

    public Transform emptyLabelTrans;
    public UITable uiTable;
    public Transform lbTitle;
    public GameObject preItem;

    /// <summary>
    /// Optional callback, called with true when a maze panel opens and with false when any panel
    /// closes.
    /// </summary>
    SystemDelegate.BoolDelegate changeFun_;

    /// <summary>
    /// Static, so the mode and data of the latest created panel are shared by every open panel.
    /// </summary>
    static bool isMaze = false;
    static Dictionary<KnapsackType, int> data_ = new Dictionary<KnapsackType, int>();
    public static FishMaterialKnapsackTipController Create(Dictionary<KnapsackType, int> data)
    {
        // data must not be null, since Init reads data_.Count.
        data_ = data;
        isMaze = false;
        var go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var fmktc = go.GetComponent<FishMaterialKnapsackTipController>();
        fmktc.Init();
        return fmktc;
    }

    public static FishMaterialKnapsackTipController MazeCreate(Dictionary<KnapsackType, int> data, SystemDelegate.BoolDelegate changeFun)
    {
        data_ = data;
        isMaze = true;
        var go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        var fmktc = go.GetComponent<FishMaterialKnapsackTipController>();
        fmktc.InitMazeKnapsack();
        fmktc.InitChangeFun(changeFun);
        return fmktc;
    }

    void InitChangeFun(SystemDelegate.BoolDelegate changeFun)
    {
        changeFun_ = changeFun;
        if (changeFun_ != null)
        {
            changeFun_(true);
        }
    }

    void InitMazeKnapsack()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_not_get_prop.ToString()), emptyLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_get_prop.ToString()), lbTitle);
        // With no entries only the empty label shows; otherwise only the title does.
        if (data_.Count == 0)
        {
            NGUITools.SetActive(lbTitle.gameObject, false);
            NGUITools.SetActive(emptyLabelTrans.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(lbTitle.gameObject, true);
            NGUITools.SetActive(emptyLabelTrans.gameObject, false);
        }
        InitItem();
    }

    void Init()
    {
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_fish_not_material"), emptyLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_fish_material_have"), lbTitle);
        if (data_.Count == 0)
        {
            NGUITools.SetActive(lbTitle.gameObject, false);
            NGUITools.SetActive(emptyLabelTrans.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(lbTitle.gameObject, true);
            NGUITools.SetActive(emptyLabelTrans.gameObject, false);
        }
        InitItem();
    }

    void InitItem()
    {
        // Children are named material_1, material_2 and so on, in the dictionary's enumeration
        // order.
        int i = 1;
        foreach (var item in data_)
        {
            var go = NGUITools.AddChild(uiTable.gameObject, preItem);
            go.name = "material_" + i;
            var kilc = go.GetComponent<KnapsackListItemController>();
            kilc.InitConfig(item.Key, item.Value);
            i++;
        }
    }

    public void OnClose()
    {
        // Resumes the maze or the fishing game, whichever mode the last Create or MazeCreate set.
        if (isMaze)
        {
            MazeManager.Instance.IsGamePaused = false;
        }
        else
        {
            FishManager.GetInstance().Pause(false);
        }
        if (changeFun_ != null)
        {
            changeFun_(false);
        }
        End();
    }


}
