/*
 * Holds the skill data that is read from JSON config and answers lookups on it, and opens the
 * skill detail dialog. InitConfig fills two tables: one maps a skill ID to its SkillTable row, and
 * one maps a skill ID to its rows keyed by level. GetSkillInfo joins a row from each table into a
 * SkillInfo. ShowSkill(int) uses that SkillInfo to open the dialog. Every lookup depends on
 * InitConfig having run on the shared instance since the last Clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillManager
{
    private const string SKILL_CONFIG = "GameConfigSkill";//技能配置
    private const string SKILL_LEVEL_CONFIG = "GameConfigSkillLevel";//技能等级配置
    private const string SKILL_EFFECT_CONFIG = "GameConfigSkillEffect";
    private const string FAST_SKILL_EFFECT_CONFIG = "GameConfigSkillEffect_fast";
    private const string CONFIG_ROOT = "root";

    //不可用的技能 显示为灰色，描述中不显示等级
    private const int silenceSkillId_ = 111;

    //普通攻击
    public const int normalSkillId = 0;

    private static SkillManager instance_;
    //SKILL_CONFIG数据
    private Dictionary<int, SkillTable> skillConfig_ = new Dictionary<int, SkillTable>();
    /// <summary>
    /// Keyed first by skill ID and then by level, so each skill can hold one row per level.
    /// </summary>
    private Dictionary<int, Dictionary<int, SkillLevelInfo>> skillLevelConfig_ = new Dictionary<int, Dictionary<int, SkillLevelInfo>>();

    public SkillManager()
    {
    }
	
	
	private static int PASSIVE_SKILL_LOW_COUNT = 300;
	
    /// <summary>
    /// Creates the shared instance on the first call. Clear empties its tables but keeps the
    /// instance, so InitConfig must run again before any lookup.
    /// </summary>
    public static SkillManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new SkillManager();
        }
        return instance_;
    }

    public void Clear()
    {
        skillConfig_.Clear();
        skillLevelConfig_.Clear();
    }

    public int GetSilenceSkillId()
    {
        return silenceSkillId_;
    }

    public void InitConfig()
    {
        MiniJson.JsonValue skillConfig = HTUtility.LoadJsonConfig(SKILL_CONFIG).Get(CONFIG_ROOT);
        for (int i = 0; i < skillConfig.GetLength(); i++)
        {
            var skill = new SkillTable();
            skill.Init(skillConfig.Get(i));
            // A later row with an ID already seen replaces the earlier row instead of throwing.
            skillConfig_[skill.GetID()] = skill;
        }

        MiniJson.JsonValue skillLevelConfig = HTUtility.LoadJsonConfig(SKILL_LEVEL_CONFIG).Get(CONFIG_ROOT);
        for (int i = 0; i < skillLevelConfig.GetLength(); i++)
        {
            var levelInfo = new SkillLevelInfo();
            levelInfo.Init(skillLevelConfig.Get(i));
            // Level rows are filed by ID on their own, so a level row can exist for an ID that has
            // no skill row.
            AddSkillLevelInfo(levelInfo);
        }
    }

    public List<int> GetSkillIds()
    {
        return new List<int>(skillConfig_.Keys);
    }

    public SkillInfo GetSkillInfo(int skillId, int level)
    {
        SkillTable skillTable = null;
        // An unknown skill ID returns null. A known ID with no row for the given level throws in
        // GetSkillLevelInfo instead.
        if (!skillConfig_.TryGetValue(skillId, out skillTable))
        {
            return null;
        }

        SkillLevelInfo skillLevelInfo = GetSkillLevelInfo(skillId, level);
        SkillInfo info = new SkillInfo();
        info.Init(skillTable, skillLevelInfo);
        return info;
    }

    // 取得技能的类型
    public BattleSkillCastTime GetSkillCastTime(int skillId)
    {

        // Order matters here: ID 0 is always Attack, a negative ID is NullNow, and a positive ID
        // with no config row falls back to Attack.
        if (skillId == normalSkillId)
        {
            return BattleSkillCastTime.Attack;
        }
        if (skillId < 0)
        {
            return BattleSkillCastTime.NullNow;
        }
        
        BattleSkillCastTime skillstaus = BattleSkillCastTime.Attack;
        SkillTable table = null;
        if (skillConfig_.TryGetValue(skillId, out table))
        {
            skillstaus = table.GetCastTime();
        }
        
        return skillstaus;
    }

    public int GetSkillCount()
    {
        return skillConfig_.Count;
    }

    private SkillLevelInfo GetSkillLevelInfo(int skillId, int level)
    {

        BJDebug.Log("skillLevelConfig_.Count:----------------------" + skillLevelConfig_.Count);
        // Both indexers throw KeyNotFoundException when the ID or the level was never loaded.
        return skillLevelConfig_[skillId][level];
    }

    private void AddSkillLevelInfo(SkillLevelInfo levelInfo)
    {
        Dictionary<int, SkillLevelInfo> levelConfig;
        if (!skillLevelConfig_.TryGetValue(levelInfo.GetID(), out levelConfig))
        {
            levelConfig = new Dictionary<int, SkillLevelInfo>();
            skillLevelConfig_[levelInfo.GetID()] = levelConfig;
        }

        // Dictionary.Add throws if the config holds two rows with the same ID and level.
        levelConfig.Add(levelInfo.GetLevel(), levelInfo);
    }

    /// <summary>
    /// 显示技能详细对话框 带‘确定’按钮
    /// 通过ID和等级
    /// </summary>
    public UIComponent ShowSkill(int skillId)
    {
		// IDs from 300 upward are passive skills and are handed to SkillPassiveManager. For
		// example, 305 goes there and 12 stays here.
		if (skillId >= PASSIVE_SKILL_LOW_COUNT)
		{
			return SkillPassiveManager.GetInstance().ShowSkill(skillId);
		}
		
		// Recalculates skill levels first, so the available-skill map read next is current.
		PlayerManager.GetInstance().CalSkillLevel();
		
        var skills = PlayerInfo.GetInstance().GetSkillAvailable();
        // A stored level of 0 is raised to 1, so the dialog still finds a level-1 row for a skill
        // that has not been learned.
        int level = Mathf.Max(1, skills[skillId]);

        SkillInfo info = SkillManager.GetInstance().GetSkillInfo(skillId, level);
        return ShowSkill(info);
    }

    /// <summary>
    /// 显示技能详细对话框 带‘确定’按钮
    /// 通过SkillInfo
    /// </summary>
    public UIComponent ShowSkill(SkillInfo skill)
    {
        SkillTipDetailController skillTipController = SkillTipDetailController.Create(skill);
		skillTipController.SetCloseCallback(CloseCallBack);
		return skillTipController;
    }
	
	private void CloseCallBack()
	{
		// Runs when the dialog closes and turns off UIManager's first-touch handling.
		UIManager.GetInstance().EnableFirstTouch(false);
	}

    public void OnPauseLoginOver(MiniJson.JsonValue jsonData)
    {

    }

    public SkillType GetSkillForm(int skillId)
    {
        SkillTable table = null;
        if (!skillConfig_.TryGetValue(skillId, out table))
        {
            return SkillType.normal;
        }

        return table.GetSkillType();
    }

    public MiniJson.JsonValue GetDescById(int id)
    {
        // Unlike the other lookups, this indexes directly, so an unknown ID throws instead of
        // returning a default.
        return MiniJson.JsonUtility.ToObjectFromJS(skillConfig_[id].GetDesc());
    }
}
