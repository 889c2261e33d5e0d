/*
 * Holds one VIP level's exp range and its reward, read from a JSON object by Init and exposed
 * through getters.
 */
using UnityEngine;
using MiniJson;

public class VipConfig{

    private int level_;
    private int startExp_;
    private int endExp_;
    private RewardInfo rewardInfo_;

    public void Init(JsonValue jsonData){
        level_ = jsonData.Get("level").GetInt();
        startExp_ = jsonData.Get("start").GetInt();
        endExp_ = jsonData.Get("end").GetInt();
        rewardInfo_ = new RewardInfo();
        // The rewardInfo field arrives as a JSON string, so it is parsed and wrapped under a
        // "rewardInfo" key in a new object before RewardInfo.Init reads it.
        JsonValue rewardValue = MiniJson.JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
        JsonValue newValue = JsonValue.Object();
        newValue.Add("rewardInfo", rewardValue);
        rewardInfo_.Init(newValue);
    }

    public int GetLevel(){
        return level_;
    }

    public int GetStartExp(){
        return startExp_;
    }

    public int GetEndExp(){
        return endExp_;
    }

    public RewardInfo GetRewardInfo(){
        return rewardInfo_;
    }
}
