/*
 * Spawns the same buff prefab path as TBBattleShipBuff but drives TBBattleShipBuffItem, showing a
 * frame, an icon and a level. Refresh picks the "buff" frame for a Positive purge type and
 * "debuff" for every other type. It takes the icon name from GlobalConfig.GetSkillImageName and
 * the level from the SkillInfo.
 */
using UnityEngine;

public class TBBattleShipBuffItem : MonoBehaviour
{
    private const string BUFF_PREFAB_PATH = "TBShipBattle/UI/SkillBuffItem";

    private const string ICON_PATH_FORMAT = "skill_{0}";

    public UISprite buffIcon;
    public UILabel level;
	public UISprite buffFrame;

    protected SkillInfo skillInfo_;

    public static TBBattleShipBuffItem Create(SkillInfo skillinfo, GameObject parent)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(BUFF_PREFAB_PATH));
        NGUIUtility.SetParent(go, parent);
        TBBattleShipBuffItem buffItem = go.GetComponent<TBBattleShipBuffItem>();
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
		// Any purge type other than Positive, including neutral ones, gets the debuff frame.
		bool isBuff = (skillInfo_.GetPurgeType() == BattleBuffPurgeType.Positive);
		string frameSpriteStr = isBuff ? "buff" : "debuff";
		NGUIUtility.SafeSetSprite(buffFrame, frameSpriteStr);
        NGUIUtility.SafeSetSprite(buffIcon, GlobalConfig.GetSkillImageName(skillInfo_.GetID()));
        // The level label shows the raw integer, e.g. level 3 shows "3".
        NGUIUtility.SafeSetLabelText(level, skillInfo_.GetLevel().ToString());
    }
    
    public void Click()
    {
    	
    }

    private string GetSkillIconPath(int id)
    {
        return string.Format(ICON_PATH_FORMAT, id);
    }

    public int GetBuffId()
    {
        return skillInfo_.GetID();
    }
}
