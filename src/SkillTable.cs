using MiniJson;

/// <summary>
/// One active skill definition row of GameConfigSkill; the record is kept whole so that SkillInfo
/// can read every field it needs.
/// </summary>
public class SkillTable
{
	private JsonValue json_ = JsonValue.Object();

	public void Init(JsonValue json)
	{
		json_ = json;
	}

	public JsonValue GetJson()
	{
		return json_;
	}

	public int GetID()
	{
		return json_.Get("id").GetInt();
	}

	public BattleSkillCastTime GetCastTime()
	{
		return (BattleSkillCastTime)json_.Get("castTime").GetInt();
	}

	public SkillType GetSkillType()
	{
		return (SkillType)json_.Get("skillType").GetInt();
	}

	/// <summary>
	/// The description is a JSON string of {title key: text key} pairs.
	/// </summary>
	public string GetDesc()
	{
		return json_.Get("desc").GetString();
	}
}
