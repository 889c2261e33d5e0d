/*
 * Spawns a buff icon prefab under a parent and shows the sprite "skill_<id>" for its skill. Create
 * loads and parents the prefab, then Init stores the SkillInfo and Refresh sets the icon.
 */
using UnityEngine;

public class TBBattleShipBuff : MonoBehaviour
{
    private const string BUFF_PREFAB_PATH = "TBShipBattle/UI/SkillBuffItem";

    private const string ICON_PATH_FORMAT = "skill_{0}";

    public UISprite buffIcon;

    protected SkillInfo skillInfo_;

    public static TBBattleShipBuff Create(SkillInfo skillinfo, GameObject parent)
    {
        // Loaded from Resources each call and cast to GameObject before instantiating.
        GameObject go = (GameObject)Instantiate(Resources.Load(BUFF_PREFAB_PATH));
        NGUIUtility.SetParent(go, parent);
        TBBattleShipBuff buffItem = go.GetComponent<TBBattleShipBuff>();
        buffItem.Init(skillinfo);
        return buffItem;
    }

    public void Init(SkillInfo skillinfo)
    {
        skillInfo_ = skillinfo;
        Refresh();
    }

    private void Refresh()
    {
        NGUIUtility.SafeSetSprite(buffIcon, GetSkillIconPath(skillInfo_.GetID()));
    }

    void Start()
    {

    }

    void Update()
    {

    }

    private string GetSkillIconPath(int id)
    {
        // Example: id 12 gives "skill_12".
        return string.Format(ICON_PATH_FORMAT, id);
    }

    public int GetBuffId()
    {
        return skillInfo_.GetID();
    }
}
