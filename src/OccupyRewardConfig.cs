/*
 * Holds one chapter's occupy reward, with the config's occupyReward wrapped under a rewardInfo
 * key.
 */
using MiniJson;

public class OccupyRewardConfig
{
    private int chapterId_;

    private JsonValue rewardJson_;

	public OccupyRewardConfig()
	{

	}

    public void Init(JsonValue jsonData)
    {
        chapterId_ = jsonData.Get("chapterId").GetInt();
        rewardJson_ = new JsonValue();
        // rewardInfo is the field name that NetStatus uses for reward bundles.
        rewardJson_.Add("rewardInfo", jsonData.Get("occupyReward"));
    }

    public int GetChapterId()
    {
        return chapterId_;
    }

    public JsonValue GetRewardInfoJson() {
        return rewardJson_;
    }
}
