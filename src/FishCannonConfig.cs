using MiniJson;

/// <summary>
/// The cannon of a fishing scene, read from the scene's row of GameConfigFishScene: the time
/// between shots, the catch rate of its nets and the scale of a net.
/// </summary>
public class FishCannonConfig
{
	public float cannonCD_;
	public float caughtRate_;
	public float netScale_ = 1f;

	public void Init(JsonValue json)
	{
		cannonCD_ = json.Get("cannonCD").GetFloat();
		caughtRate_ = json.Get("caughtRate").GetFloat();
		netScale_ = MiniJson.JsonUtility.GetFloat(json, "netScale", netScale_);
	}
}
