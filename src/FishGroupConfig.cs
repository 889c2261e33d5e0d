/*
 * Holds a fish group's id, speed rate and group generation rate, filled by Init from same-named
 * JSON keys.
 */
using MiniJson;

public class FishGroupConfig
{
	public int id_;
	public float speedRate_;
	public float groupGenRate_;

	public FishGroupConfig()
	{
	}

	public void Init(JsonValue json)
	{
		speedRate_ = json.Get("speedRate").GetFloat();
		id_ = json.Get("id").GetInt();
		groupGenRate_ = json.Get("groupGenRate").GetFloat();
	}
}
