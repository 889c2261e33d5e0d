using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// State of one fishing round: the round id from the start reply, the scene, the score, the
/// bullets and seconds left, the cannon's catch rate and the count of each fish caught. It is
/// saved to the local fish log after every change and committed to the server when it finishes.
/// </summary>
public class FishInfo
{
    private const string FISH_SCENE_CONFIG_PATH = "GameConfigFishScene";

    private string id_ = string.Empty;
    private int sceneId_;
    private int score_;
    private int remainBullet_;
    private float remainTime_;
    private float cannonRate_;
    private bool isNull_;
    private SortedDictionary<int, int> fishCounts_ = new SortedDictionary<int, int>();

    /// <summary>
    /// The log written when the server starts a round, before the scene loads: a fresh round of the
    /// scene's config, so a round cut off before it was played can still be resumed.
    /// </summary>
    public static JsonValue SetupSave(string id, int sceneId)
    {
        FishInfo info = new FishInfo();
        info.id_ = id;
        info.sceneId_ = sceneId;
        JsonValue root = HTUtility.LoadJsonConfig(FISH_SCENE_CONFIG_PATH).Get("root");
        for (int i = 0; i < root.GetLength(); ++i)
        {
            if (root.Get(i).Get("sceneId").GetInt() != sceneId)
            {
                continue;
            }
            FishSceneConfig sceneConfig = new FishSceneConfig();
            sceneConfig.Init(root.Get(i));
            FishCannonConfig cannonConfig = new FishCannonConfig();
            cannonConfig.Init(root.Get(i));
            info.Init(sceneConfig, id, cannonConfig.caughtRate_);
            break;
        }
        return info.Save();
    }

    public void Init(FishSceneConfig sceneConfig, string id, float cannonRate)
    {
        id_ = id;
        sceneId_ = sceneConfig.id_;
        score_ = 0;
        remainBullet_ = sceneConfig.bulletMaxCount_;
        remainTime_ = sceneConfig.maxFishTime_;
        cannonRate_ = cannonRate;
        isNull_ = false;
        fishCounts_.Clear();
    }

    public void Load(JsonValue json)
    {
        id_ = json.Get("id").GetString();
        sceneId_ = json.Get("sceneId").GetInt();
        score_ = json.Get("score").GetInt();
        remainBullet_ = json.Get("bullet").GetInt();
        remainTime_ = json.Get("time").GetFloat();
        cannonRate_ = json.Get("cannonRate").GetFloat();
        isNull_ = json.Get("isNull").GetBoolean();
        fishCounts_.Clear();
        JsonValue fishes = json.Get("fishes");
        for (int i = 0; i < fishes.GetLength(); ++i)
        {
            fishCounts_[fishes.Get(i).Get("id").GetInt()] = fishes.Get(i).Get("num").GetInt();
        }
    }

    public JsonValue Save()
    {
        JsonValue json = JsonValue.Object();
        json.Add("id", id_);
        json.Add("sceneId", sceneId_);
        json.Add("score", score_);
        json.Add("bullet", remainBullet_);
        json.Add("time", remainTime_);
        json.Add("cannonRate", cannonRate_);
        json.Add("isNull", isNull_);
        JsonValue fishes = JsonValue.Array();
        foreach (KeyValuePair<int, int> pair in fishCounts_)
        {
            JsonValue fish = JsonValue.Object();
            fish.Add("id", pair.Key);
            fish.Add("num", pair.Value);
            fishes.Add(fish);
        }
        json.Add("fishes", fishes);
        return json;
    }

    /// <summary>
    /// Everything the anti-tamper check covers. The time is left out: it runs down every frame
    /// between two checks.
    /// </summary>
    public string GetCheckInfo()
    {
        string info = id_ + "|" + sceneId_ + "|" + score_ + "|" + remainBullet_ + "|" + cannonRate_ + "|" + isNull_;
        foreach (KeyValuePair<int, int> pair in fishCounts_)
        {
            info += "|" + pair.Key + ":" + pair.Value;
        }
        return info;
    }

    public string GetId()
    {
        return id_;
    }

    public int GetSceneId()
    {
        return sceneId_;
    }

    public int GetScore()
    {
        return score_;
    }

    public void AddScore(int score)
    {
        score_ += score;
    }

    public void IncFishCount(int fishId)
    {
        int count;
        fishCounts_.TryGetValue(fishId, out count);
        fishCounts_[fishId] = count + 1;
    }

    public int GetRemainBullet()
    {
        return remainBullet_;
    }

    public void DecBullets()
    {
        if (remainBullet_ > 0)
        {
            remainBullet_--;
        }
    }

    public float GetCannonRate()
    {
        return cannonRate_;
    }

    public int GetRemainTime()
    {
        return Mathf.CeilToInt(remainTime_);
    }

    public void CutDownTime(float deltaTime)
    {
        remainTime_ -= deltaTime;
    }

    public bool IsNoTime()
    {
        return remainTime_ <= 0;
    }

    public void SetNoTime()
    {
        remainTime_ = 0;
    }

    /// <summary>
    /// Voids a tampered round: no score and nothing left to play, so it is committed as it is.
    /// </summary>
    public void SetNull()
    {
        isNull_ = true;
        score_ = 0;
        remainBullet_ = 0;
        fishCounts_.Clear();
    }

    public bool IsNull()
    {
        return isNull_;
    }

    public bool IsFinish()
    {
        return isNull_ || remainBullet_ <= 0 || IsNoTime();
    }
}
