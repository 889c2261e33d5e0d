/*
 * Describes one row of the artifact level table: the artifact, level and ball it applies to, its
 * coin cost, the property it raises and by how much, and an item cost parsed from the same JSON
 * row. Rows are sorted and looked up by the packed key from ArtifactUtility.GetHashId.
 */
using System;
using MiniJson;

public class ArtifactLevelConfig : IComparable
{
    private int id_;
    private int ballId_;
    private int level_;
    private int costCoin_;
    private int exp_;
    private int curPro_;
    private int curProValue_;
    private RewardInfo costInfo_;

    public ArtifactLevelConfig()
    {

    }

    public void Init(JsonValue requireJson)
    {
        id_ = requireJson.Get("id").GetInt();
        level_ = requireJson.Get("level").GetInt();
        ballId_ = requireJson.Get("ballId").GetInt();
        costCoin_ = requireJson.Get("costCoin").GetInt();
        curPro_ = requireJson.Get("curPro").GetInt();
        curProValue_ = requireJson.Get("curProValue").GetInt();

        // The item cost is read from the same JSON row that supplied the fields above.
        costInfo_ = new RewardInfo();
        costInfo_.InitWithConfig(requireJson);
    }

    public int GetId()
    {
        return id_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetBallId()
    {
        return ballId_;
    }

    public int GetCostCoin()
    {
        return costCoin_;
    }

    public int GetExp()
    {
        return exp_;
    }

    public int GetCurPro()
    {
        return curPro_;
    }

    public int GetCurProValue()
    {
        return curProValue_;
    }

    /// <summary>
    /// Artifact 2, level 3, ball 4 gives 20304, and ArtifactManager stores each row under this key.
    /// </summary>
    public int GetHashId()
    {
        return ArtifactUtility.GetHashId(id_, level_, ballId_);
    }

    public int CompareTo(Object other)
    {
        // Rows compare by packed key, so sorting orders them by artifact, then level, then ball.
        if (other is ArtifactLevelConfig)
        {
            ArtifactLevelConfig otherTACCfg = (ArtifactLevelConfig)other;
            if (GetHashId() < otherTACCfg.GetHashId())
                return -1;    // 小于返回 -1  
            else if (GetHashId() == otherTACCfg.GetHashId())
                return 0;   // 等于返回 0  
            else
                return 1;   // 大于返回 +1 
        }
        else
        {
            // Any other object compares as equal rather than throwing.
            return 0;
        }
    }

    public RewardInfo GetCostInfo()
    {
        return costInfo_;
    }
}
