using MiniJson;

/// <summary>
/// One row of GameConfigSkillLevel: a skill's values at one level. "data" holds the values, as an
/// object or as a JSON string.
/// </summary>
public class SkillLevelInfo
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

	public int GetLevel()
	{
		return json_.Get("level").GetInt();
	}
}
