/*
 * Holds one enemy candidate parsed from a server player object: its coin, drop rate, reward list
 * and optional guard. InitEnemy runs the base Init and InitBasic first, then overrides id, rank
 * and nobility from the same object. The getters expose the parsed values to RobEnemyView and
 * RobController.
 */
using UnityEngine;
using MiniJson;

public class RobEnemyInfo : RobPlayerInfo
{
    protected int ownCoin_;
    protected bool isGuard_;
    protected string guardId_;
    protected string guardName_;
    protected int guardLevel_;
    protected int guardNobility_;
    protected int guardWinCount_;
    protected JsonValue rewardJson_;
    protected int dropRate_;
    protected RewardInfo rewardInfo_;
    public RobEnemyInfo()
    {
    }

    public void InitEnemy(JsonValue json)
    {
        Init(json);
        InitBasic(json);
        userId_ = json.Get("gpId").GetString();
        rank_ = json.Get("rank").GetInt();
        ownCoin_ = json.Get("pillageCoinNum").GetInt();
        nobility_ = json.Get("nobility").GetInt();
        dropRate_ = json.Get("dropRate").GetInt();
        
        // Each sailor token id becomes a reward entry of type 200 with num 1 and the id as a data
        // string; e.g. tokens [7, 9] give two entries with data "7" and "9".
        JsonValue remainTokens = json.Get("sailorTokens");
        JsonValue miscRewardJson = JsonValue.Array();
        int miscRewardType = 200;
        for (int i = 0; i < remainTokens.GetLength();i++)
        {
            
            SailorTokenInfo remainTokenInfo;
            JsonValue remainToken = remainTokens.Get(i);
            JsonValue remainTokenJson = JsonValue.Object();
            remainTokenJson.Add("type", miscRewardType);
            remainTokenJson.Add("num", 1);
            remainTokenJson.Add("data", remainToken.GetInt().ToString());
            remainTokenInfo = SailorTokenManager.GetInstance().CreateTokenInfo(remainToken.GetInt(), 1);
            miscRewardJson.Add(remainTokenJson);
        }
        

        // The token list is used only when the reply has no rewardInfo. It is then written into
        // json so that RewardInfo.Init reads it.
        if (json.Get("rewardInfo").IsNull())
        {
            json.Add("rewardInfo", miscRewardJson);
            rewardJson_ = miscRewardJson;
        }
        else
        {
            rewardJson_ = json.Get("rewardInfo");
        }

        rewardInfo_ = new RewardInfo();
        rewardInfo_.Init(json);

        JsonValue guardJson = json.Get("guard");
        // A missing or JSON-null guard means no guard, and the guard fields keep their defaults.
        isGuard_ = guardJson != null && !guardJson.IsNull();
        if (isGuard_)
        {
            guardId_ = guardJson.Get("gpId").GetString();
            guardNobility_ = guardJson.Get("nobility").GetInt();
            guardLevel_ = guardJson.Get("level").GetInt();
            guardName_ = guardJson.Get("name").GetString();
            guardWinCount_ = guardJson.Get("successCount").GetInt();
        }
    }
    public int GetOwnCoin()
    {	
        return ownCoin_;
    }
    public RewardInfo GetRewardInfo()
    {
        return rewardInfo_;
    }
    public JsonValue GetRewardJson()
    {
        return rewardJson_;
    }
    public bool IsGuard()
    {
        return isGuard_;
    }
    public string GetGuardName()
    {
        return guardName_;
    }
    public int GetGuardLevel()
    {
        return guardLevel_;
    }
    public int GetGuardNobility()
    {
        return guardNobility_;
    }
    public string GetGuardGpId()
    {
        return guardId_;
    }
    public int GetGuardWinCount()
    {
        return guardWinCount_;
    }
    public int GetDropRate()
    {
        return dropRate_;
    }
}
