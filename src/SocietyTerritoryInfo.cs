/*
 * Holds one territory chapter's state: the chapter id, whether its reward was received and the
 * lord members from the server reply. The reward is attached separately from an occupy reward
 * config through SetReward, so GetReward returns null until that call.
 */
using System.Collections.Generic;
using MiniJson;

public class SocietyTerritoryInfo
{
    private int chapterId_;

    private bool isReceived_;

    private RewardInfo rewardInfo_;

    private List<SocietyLordInfo> lordInfos_ = new List<SocietyLordInfo>();

    public void Init(JsonValue json)
    {
        this.chapterId_ = json.Get("chapterId").GetInt();
        // Any positive value counts as received.
        this.isReceived_ = ((json.Get("received").GetInt() > 0) ? true : false);
        // When the reply has no members the previous list is kept; it is only replaced when a new
        // list is present.
        if (!json.Get("members").IsNull())
        {
            this.lordInfos_.Clear();
            JsonValue field = json.Get("members");
            for (int i = 0; i < field.GetLength(); i++)
            {
                SocietyLordInfo societyLordInfo = new SocietyLordInfo();
                societyLordInfo.Init(field.Get(i));
                this.lordInfos_.Add(societyLordInfo);
            }
        }
    }

    public void SetReward(OccupyRewardConfig rewardConfig)
    {
        this.rewardInfo_ = new RewardInfo();
        this.rewardInfo_.InitWithConfig(rewardConfig.GetRewardInfoJson());
    }

    public int GetChapterId()
    {
        return this.chapterId_;
    }

    public bool IsReceived()
    {
        return this.isReceived_;
    }

    public void SetReceived(bool isReceived)
    {
        this.isReceived_ = isReceived;
    }

    public RewardInfo GetReward()
    {
        return this.rewardInfo_;
    }

    public List<SocietyLordInfo> GetMembers()
    {
        return this.lordInfos_;
    }
}
