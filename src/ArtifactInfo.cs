/*
 * Holds one artifact's id, level, lock flag and per-ball experience. It is filled either from a
 * saved JSON entry or as a fresh level-1 entry with zero experience. Experience lives in one
 * dictionary keyed by level times 100 plus ball id. Only the seven balls of the loaded level are
 * written, so reads for any other level return 0.
 */
using System.Collections.Generic;
using MiniJson;

public class ArtifactInfo
{
    private const int BEGIN_ARTIFACT_EXP = 0;
    private const int LEVELCOUNT = 100;

    private int id_ = ArtifactUtility.ARTIFACT_BEGIN_ID;
    private int level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL;
    private int cruprovalue_;
    private int costcoin_;
    private bool IsLock_;

    /// <summary>
    /// The key is LEVELCOUNT * level + ballId, so level 2, ball 3 is stored under 203. Ball ids
    /// must stay below 100 or keys from different levels collide.
    /// </summary>
    private Dictionary<int, int> ballExps_ = new Dictionary<int, int>();	//level*100+ballid, exp

    public ArtifactInfo()
    {

    }

    public void Load(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
        level_ = JsonUtility.GetInt(json, "level", ArtifactUtility.BEGIN_ARTIFACT_LEVEL);

        // BEGIN_ARTIFACT_BALLID is 1 and the loop stops before 8, so this reads keys "ball1"
        // through "ball7" and stores them under the loaded level only.
        for (int i = ArtifactUtility.BEGIN_ARTIFACT_BALLID; i < 8; i++)
        {
            int ball = json.Get("ball" + i).GetInt();
          
            int hashId = LEVELCOUNT * level_ + i;
            ballExps_[hashId] = ball;
        }
        // Both Load overloads set the flag to true, whatever the JSON holds.
        IsLock_ = true;
    }

    public void Load(int id)
    {
        id_ = id;
        level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL;

        for (int i = ArtifactUtility.BEGIN_ARTIFACT_BALLID; i < 8; i++)
        {
            int hashId = LEVELCOUNT * level_ + i;
            ballExps_[hashId] = BEGIN_ARTIFACT_EXP;
        }
        IsLock_ = true;
    }

    public JsonValue ToJson()
    {
        // Writes only id and level.
        JsonValue json = new JsonValue();
        json.Add("id", id_);
        json.Add("level", level_);

        return json;
    }

    /// <summary>
    /// Builds and returns a separate instance and leaves this one unchanged. The new instance's
    /// ball dictionary is empty, so every experience read on it returns 0.
    /// </summary>
    public ArtifactInfo InitSet(int id)
    {
        return new ArtifactInfo()
        {
            id_ = id,
            level_ = ArtifactUtility.BEGIN_ARTIFACT_LEVEL
        };
    }

    public bool GetIsLock()
    {
        return IsLock_;
    }

    public void SetIsLock(bool islock)
    {
        IsLock_ = islock;
    }

    /// <summary>
    /// A key that was never written, such as any level other than the loaded one, reads as 0 rather
    /// than throwing.
    /// </summary>
    public int GetExpByBallId(int ballId, int level)
    {
        int hashId = LEVELCOUNT * level + ballId;
        if (!ballExps_.ContainsKey(hashId))
        {
            return 0;
        }
        return ballExps_[hashId];
    }

    public void SetExpByBallId(int ballId, int level, int exp)
    {
        int hashId = LEVELCOUNT * level + ballId;
        ballExps_[hashId] = exp;

    }

    public void SetupData()
    {
        id_ = ArtifactUtility.ARTIFACT_BEGIN_ID;
    }

    public int GetId()
    {
        return id_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int IncLevel()
    {
        level_++;

        return level_;
    }

    public void SetLevel(int level)
    {
        level_ = level;
    }

    public int GetCurproValue()
    {
        return cruprovalue_;
    }

    public int GetCostCoin()
    {
        return costcoin_;

    }

    /// <summary>
    /// ArtifactPropView passes the level here to get a quality color index. Values 1 to 3 give 2, 4
    /// to 6 give 3, and 7 to 8 give 4. Zero, negatives and 9 or more give 5, so level 5, for
    /// example, yields 3.
    /// </summary>
    public int GetColor(int id)
    {
        int color = 0;

        if (id > 0 && id < 4)
        {
            color = 2;
        }
        else if (id >= 4 && id < 7)
        {
            color = 3;
        }
        else if (id >= 7 && id < 9)
        {
            color = 4;
        }
        else
        {
            color = 5;
        }
        return color;
    }

}
