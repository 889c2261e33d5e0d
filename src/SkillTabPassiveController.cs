/*
 * On Awake, fills grid with one preItem copy for each passive skill that SkillPassiveManager
 * holds, passing each item's SkillPassiveItemController its table row. It first has PlayerManager
 * recompute skill levels and afterwards keeps the player's passive level map. The manager's config
 * must already be loaded.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
public class SkillTabPassiveController : MonoBehaviour
{
    public UIGrid grid;

    public GameObject preItem;

    public static string GUI_PATH = "GUI/Skill/SkillTabPassivePanel";
    private TabItemController root_;

    private Dictionary<int, int> skillPassivelable_ = new Dictionary<int,int>();

    private void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();


        InitSkills();
    }

    private void InitSkills()
    {
        PlayerManager.GetInstance().CalSkillLevel();
        InitItem();
        skillPassivelable_ = PlayerInfo.GetInstance().GetSkillPassivelable();
    }

    private void InitItem()
    {
        Dictionary<int, SkillPassiveTable> allPassiveSkillInfo = SkillPassiveManager.GetInstance().GetData();

        // Items follow the dictionary's enumeration order, and the table's order_ value is not
        // used here.
        foreach (var skill in allPassiveSkillInfo.Values)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, preItem);
            SkillPassiveItemController skillItem = go.GetComponent<SkillPassiveItemController>();
            skillItem.Init(skill);
        }
        // Repositions once after every child is added, so the layout includes all items.
        grid.Reposition();
    }
	
}
