using MiniJson;

/// <summary>
/// One row of GameConfigCarbinName: a named (business) cabin, the ship slot index it stands on,
/// the player level that opens it and the language key of its feature name.
/// </summary>
public class CabinNamesConfig
{
	public int id_;
	public int index_;
	public int level_;
	public string functionLocalName_;

	public void Init(JsonValue json)
	{
		id_ = json.Get("id").GetInt();
		index_ = json.Get("index").GetInt();
		level_ = json.Get("level").GetInt();
		functionLocalName_ = json.Get("functionLocalName").GetString();
	}
}
