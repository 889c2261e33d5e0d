using System.Text.RegularExpressions;
using MiniJson;

/// <summary>
/// One active skill at one level, read from a skill JSON: the fields id, level, name, isAttack,
/// skillType, castTime... and a "data" object with the level's values (pro, baseAttackRatio and
/// the per-skill rates, all per mille). Built either from the battle JSON or from a config row
/// merged with its level row.
/// </summary>
public class SkillInfo
{
	public const string PERCENT_SIMBOY = "%";

	private JsonValue json_ = JsonValue.Object();
	private JsonValue data_ = JsonValue.Object();
	private JsonValue desc_ = JsonValue.Object();

	public SkillInfo()
	{
	}

	public SkillInfo(JsonValue json)
	{
		Load(json);
	}

	/// <summary>
	/// The level row's fields override the definition row's, so "level" and "data" come from it.
	/// </summary>
	public void Init(SkillTable table, SkillLevelInfo levelInfo)
	{
		JsonValue json = JsonValue.Object();
		foreach (string key in table.GetJson().GetKeys())
		{
			json.Add(key, table.GetJson().Get(key));
		}
		foreach (string key in levelInfo.GetJson().GetKeys())
		{
			json.Add(key, levelInfo.GetJson().Get(key));
		}
		Load(json);
	}

	/// <summary>
	/// "data" and "desc" may each come as an object or as a JSON string.
	/// </summary>
	private void Load(JsonValue json)
	{
		json_ = json;
		data_ = ToObject(json.Get("data"));
		desc_ = ToObject(json.Get("desc"));
	}

	private static JsonValue ToObject(JsonValue value)
	{
		if (value.GetJsonType() == JsonType.String)
		{
			return JsonUtility.ToObjectFromJS(value.GetString());
		}
		return value;
	}

	public int GetID()
	{
		return json_.Get("id").GetInt();
	}

	public int GetLevel()
	{
		return json_.Get("level").GetInt();
	}

	public string GetName()
	{
		return json_.Get("name").GetString();
	}

	public bool IsAttack()
	{
		return json_.Get("isAttack").GetInt() > 0;
	}

	public SkillType GetSkillType()
	{
		return (SkillType)json_.Get("skillType").GetInt();
	}

	public JsonValue GetValueData()
	{
		return data_;
	}

	/// <summary>
	/// Reads a value from "data", falling back to the skill's own field; absent gives 0.
	/// </summary>
	public int GetPropInt(string key)
	{
		if (data_.ContainsKey(key))
		{
			return data_.Get(key).GetInt();
		}
		return json_.Get(key).GetInt();
	}

	public double GetPro()
	{
		return BattleParam.GetRealRate(GetPropInt(SkillInfoKey.pro.ToString()));
	}

	public double GetBaseAttackRatio()
	{
		return BattleParam.GetRealRate(GetPropInt(SkillInfoKey.baseAttackRatio.ToString()));
	}

	public int GetCostPower()
	{
		return GetPropInt(SkillInfoKey.costPower.ToString());
	}

	public int GetUseCD()
	{
		return GetPropInt(SkillInfoKey.useCD.ToString());
	}

	public int GetUseLimitCount()
	{
		return GetPropInt(SkillInfoKey.useLimitCount.ToString());
	}

	public BattleSkillCastTime GetCastTime()
	{
		return (BattleSkillCastTime)GetPropInt(SkillInfoKey.castTime.ToString());
	}

	public BattleCastTarget GetCastTarget()
	{
		return (BattleCastTarget)GetPropInt(SkillInfoKey.castTarget.ToString());
	}

	public BattleBuffType GetBuffType()
	{
		return (BattleBuffType)GetPropInt(SkillInfoKey.buffType.ToString());
	}

	public BattleBuffPurgeType GetPurgeType()
	{
		return (BattleBuffPurgeType)GetPropInt(SkillInfoKey.purgeType.ToString());
	}

	public BattleSkillCategory GetSkillCategory()
	{
		return (BattleSkillCategory)GetPropInt(SkillInfoKey.skillCategory.ToString());
	}

	public bool IsBuffAddRate()
	{
		return !GetProp(SkillInfoKey.buffAddRate.ToString()).IsNull();
	}

	public bool IsBuffAddValue()
	{
		return !GetProp(SkillInfoKey.buffAddValue.ToString()).IsNull();
	}

	/// <summary>
	/// Stat rates (per mille) the buff adds, as an agent stat block.
	/// </summary>
	public AgentInfo GetBuffAddRate()
	{
		return new AgentInfo(ToObject(GetProp(SkillInfoKey.buffAddRate.ToString())));
	}

	public AgentInfo GetBuffAddValue()
	{
		return new AgentInfo(ToObject(GetProp(SkillInfoKey.buffAddValue.ToString())));
	}

	private JsonValue GetProp(string key)
	{
		return data_.ContainsKey(key) ? data_.Get(key) : json_.Get(key);
	}

	public JsonValue GetDesc()
	{
		return desc_;
	}

	public void SetDesc(JsonValue desc)
	{
		desc_ = desc;
	}

	/// <summary>
	/// Fills a {key} or {key%} placeholder of the description with the skill's value; a trailing %
	/// shows a per-mille value as a percent, so 125 becomes 12.5. Negative values show positive.
	/// </summary>
	public string ReplacePropValueDesc(Match m)
	{
		string key = m.Value.Substring(1, m.Value.Length - 2);
		if (key.EndsWith(PERCENT_SIMBOY))
		{
			key = key.TrimEnd('%');
			return (System.Math.Abs(GetPropInt(key)) / 10.0f).ToString();
		}
		return System.Math.Abs(GetPropInt(key)).ToString();
	}
}
