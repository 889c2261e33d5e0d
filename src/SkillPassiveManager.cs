/*
 * Holds passive-skill configuration loaded from two JSON configs: one row per skill id, and for
 * each skill a map of level rows keyed by level. InitConfig has to run before any lookup.
 * GetSkillPassiveInfo joins a skill row with one of its level rows. Several methods first have
 * PlayerManager recompute skill levels and then read the player's passive level map, either to
 * pick the level to show or to unlock skills by player level.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillPassiveManager : MonoBehaviour {

    private const string PASSIVE_SKILL_CONFIG_PATH = "GameConfigPassiveSkill";
    private const int HIGHT_OPEN_LEVEL = 50;
    private const string PASSIVE_SKILL__LEVEL_CONFIG_PATH = "GameConfigPassiveSkillLevel";

    private Dictionary<int, SkillPassiveTable> skillPassiveConfig_ = new Dictionary<int, SkillPassiveTable>();
    private Dictionary<int, Dictionary<int, SkillPassiveLevelInfo>> skillPassiveLevelConfig_ = new Dictionary<int, Dictionary<int, SkillPassiveLevelInfo>>();

    public static SkillPassiveManager instance_ = null;
    private void Awake()
    {
        // A second instance only logs an error and then replaces the first as instance_.
        if (instance_ != null)
        {
            BJDebug.LogError("create twice");
        }
        instance_ = this;
    }
    public static SkillPassiveManager GetInstance()
    {
        return instance_;
    }

    public void Clear()
    {
        skillPassiveConfig_.Clear();
        skillPassiveLevelConfig_.Clear();
    }

    /// <summary>
    /// Rows with a repeated id overwrite earlier ones in the skill table. A repeated id and level
    /// pair in the level config makes Dictionary.Add throw.
    /// </summary>
    public void InitConfig()
    {
        var json = HTUtility.LoadJsonConfig(PASSIVE_SKILL_CONFIG_PATH);

        MiniJson.JsonValue list = json.Get("root");

        for (int i = 0; i < list.GetLength(); ++i)
        {
            SkillPassiveTable skillInfor = new SkillPassiveTable();

            skillInfor.Init(list.Get(i));

            skillPassiveConfig_[skillInfor.GetID()] = skillInfor;
        }

        var jsonLevel = HTUtility.LoadJsonConfig(PASSIVE_SKILL__LEVEL_CONFIG_PATH);

        MiniJson.JsonValue listLevel = jsonLevel.Get("root");

        for (int i = 0; i < listLevel.GetLength(); ++i)
        {
            SkillPassiveLevelInfo skillInfor = new SkillPassiveLevelInfo();

            skillInfor.Init(listLevel.Get(i));

            AddPassiveSkillLevelInfo(skillInfor);
        }
    }

    public Dictionary<int, SkillPassiveTable> GetData()
    {
        return skillPassiveConfig_;
    }

    public Dictionary<int, SkillPassiveTable>.KeyCollection GetSkillIds()
    {
        return skillPassiveConfig_.Keys;
    }
    // 获取被动技能数据
    public SkillPassiveInfo GetSkillPassiveInfo(int skillId, int level)
    {
        SkillPassiveTable skillTable = null;
        // An unknown skill id gives null rather than an exception.
        if (!skillPassiveConfig_.TryGetValue(skillId, out skillTable))
        {
            return null;
        }

        SkillPassiveLevelInfo levelInfo = GetSkillPassiveLevelInfo(skillId, level);

        SkillPassiveInfo info = new SkillPassiveInfo();
        info.Init(skillTable, levelInfo);

        return info;
    }


    /// <summary>
    /// Throws KeyNotFoundException when the skill has no level rows or has no row for that level.
    /// </summary>
    private SkillPassiveLevelInfo GetSkillPassiveLevelInfo(int skillId, int level)
    {
        return skillPassiveLevelConfig_[skillId][level];
    }

    /// <summary>
    /// Uses the player's current level for the skill. A level of 0, or no entry for the skill,
    /// falls back to the level 1 row.
    /// </summary>
    public SkillPassiveLevelInfo GetSkillPassiveLevelInfo(int skillId)
    {
        // Recomputes first so that the level map read next is current.
        PlayerManager.GetInstance().CalSkillLevel();
        var passLevel = PlayerInfo.GetInstance().GetSkillPassivelable();
        if (passLevel.ContainsKey(skillId))
        {
            var level = passLevel[skillId];
            if (level == 0)
            {
                return skillPassiveLevelConfig_[skillId][1];
            }
            else {
                return skillPassiveLevelConfig_[skillId][level];
            }
        }
        else
        {
            return skillPassiveLevelConfig_[skillId][1];
        }

    }

    private void AddPassiveSkillLevelInfo(SkillPassiveLevelInfo passivelevelInfo)
    {
        Dictionary<int, SkillPassiveLevelInfo> info = null;
        // Groups rows by skill id, creating the inner map the first time an id appears.
        if (!skillPassiveLevelConfig_.TryGetValue(passivelevelInfo.GetID(), out info))
        {
            info = new Dictionary<int, SkillPassiveLevelInfo>();
            skillPassiveLevelConfig_[passivelevelInfo.GetID()] = info;
        }

        info.Add(passivelevelInfo.GetLevel(), passivelevelInfo);
    }

    // 技能是否被锁
    public bool IsLock(int skillId)
    {
        var passive = skillPassiveConfig_[skillId];
        return passive.IsLock();
    }


    public UIComponent ShowSkill(int skillId)
    {
        PlayerManager.GetInstance().CalSkillLevel();
        var passLevel = PlayerInfo.GetInstance().GetSkillPassivelable();
        // For example, a stored level of 0 becomes 1 and a stored level of 3 stays 3. Unlike
        // GetSkillPassiveLevelInfo(int), this throws when the player has no entry for skillId.
        var newlevel = Mathf.Max(1, passLevel[skillId]);
        var skillInfo = GetSkillPassiveInfo(skillId, newlevel);
        return this.ShowSkill(skillInfo);
    }
    public SkillPassiveInfo GetSkillPassivelable(int skillId)
    {
        PlayerManager.GetInstance().CalSkillLevel();
        var passLevel = PlayerInfo.GetInstance().GetSkillPassivelable();
        var newlevel = Mathf.Max(1, passLevel[skillId]);
        var skillInfo = GetSkillPassiveInfo(skillId, newlevel);
        return skillInfo;
    }

    public UIComponent ShowSkill(SkillPassiveInfo skill)
    {
        return SkillTipDetailController.Create(skill);
    }

    /// <summary>
    /// Above level 50, every configured skill is added. Otherwise skills are added only when
    /// playerLevel equals a configured skill id. In that case each skill whose IsLock is false is
    /// added, meaning its player level is 0 or missing.
    /// </summary>
    public void SetPassiveSkillLockByLevel(int playerLevel)
    {
        if (playerLevel > HIGHT_OPEN_LEVEL)
        {
            foreach (var temp in skillPassiveConfig_.Values)
            {
                PlayerInfo.GetInstance().AddSkill(temp.GetID());
            }
        }
        else if (skillPassiveConfig_.ContainsKey(playerLevel))
        {
            foreach (var temp in skillPassiveConfig_.Values)
            {
                if (!IsLock(temp.GetID()))
                {
                    PlayerInfo.GetInstance().AddSkill(temp.GetID());
                }
            }
        }
    }

    // 获取技能等级
    public int GetPassiveLevel(int passiveSkillId)
    {
        // A skill missing from the player's map counts as level 0.
        Dictionary<int, int> skillLevels = PlayerInfo.GetInstance().GetSkillPassivelable();
        if (skillLevels.ContainsKey(passiveSkillId))
        {
            return skillLevels[passiveSkillId];
        }
        return 0;
    }
}
