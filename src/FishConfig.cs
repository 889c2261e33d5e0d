/*
 * Holds one fish type's rates, id, name and score, copied by Init from mostly same-named JSON
 * keys.
 */
using MiniJson;

public class FishConfig
{
	public float caughtRate_;
	public int id_;
	public string name_;
	public int score_;
	public float genRate_;
	public float treasureRate_;

	public FishConfig()
	{

	}

	public void Init(JsonValue json)
	{
		caughtRate_ = json.Get("caughtRate").GetFloat();
		genRate_ = json.Get("genRate").GetFloat();
		id_ = json.Get("id").GetInt();
		name_ = json.Get("name").GetString();
		score_ = json.Get("score").GetInt();
		// The treasure rate is read from the "dropRate" key.
		treasureRate_ = json.Get("dropRate").GetFloat();
	}
}
