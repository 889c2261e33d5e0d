/*
 * Describes one story stage on the chapter map, read from config JSON with its scene, ids,
 * localisation keys, rewards and optional dialogue. Enemies are added one at a time after Init,
 * and the last one added is treated as the stage's final enemy. The node's state type and boss
 * flag select which of six prefab paths it uses, and GetGameObjectId gives the name that map nodes
 * are found by.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class Story : MapNode
{
    private int chapterId_;
    private int storyId_;
    private bool isBoss_;
    private string name_;
    private int scene_;
    private string desc_;
    private RewardInfo reward_;
    private RewardInfo rewardDropInfo_;
    private List<StoryEnemy> enemies_ = new List<StoryEnemy>();
    private List<string> talks_;
    private bool iFirst_;
    /// <summary>
    /// Set and read only through SetInTalkNum and GetInTalkNum, and Init never resets it.
    /// </summary>
    private int inTalkNum_;

    public override void Init(JsonValue jsonData)
    {
        base.Init(jsonData);

        scene_ = jsonData.Get("scene").GetInt();
        chapterId_ = jsonData.Get("chapterId").GetInt();
        storyId_ = jsonData.Get("storyId").GetInt();
        name_ = jsonData.Get("name").GetString();
        desc_ = jsonData.Get("desc").GetString();
        reward_ = new RewardInfo();
        // The main reward, including the physical power cost, is read from the whole story entry.
        reward_.InitWithConfig(jsonData);

        // The drop rewards go through the same reader, after the "rewardDropInfo" value is placed
        // under a "rewardInfo" key in a new object.
        JsonValue rewardDropInfoJson = JsonValue.Object();
        rewardDropInfoJson.Add("rewardInfo", jsonData.Get("rewardDropInfo"));
        rewardDropInfo_ = new RewardInfo();
        rewardDropInfo_.InitWithConfig(rewardDropInfoJson);

        JsonValue talkInfo = JsonUtility.ToObjectFromJS(jsonData.Get("talking").GetString());
        // When the talking string does not parse, talks_ stays null and iFirst_ stays false.
        if (talkInfo != null)
        {
            talks_ = new List<string>();
            iFirst_ = talkInfo.Get("whoFirst").GetInt() > 0 ? true : false;
           
            JsonValue talkArray = talkInfo.Get("details");
            for (int i = 0; i < talkArray.GetLength(); ++i)
            {
                talks_.Add(talkArray.Get(i).GetString());
            }
        }
        // Every Init clears the boss flag, so SetBoss must be called after Init.
        isBoss_ = false;
    }

    public bool IsIFirst()
    {
        return iFirst_;
    }

    public List<string> GetTalks()
    {
        return talks_;
    }

    public string GetTalksValue(int index)
    {
        // The index must lie within talks_, and the stored key is translated each time this is
        // called.
        return LanguageManager.GetInstance().GetText(talks_[index]);
    }

    public int GetChapterId()
    {
        return chapterId_;
    }

    public void SetStoryId(int val)
    {
        storyId_ = val;   
    }

    public int GetStoryId()
    {
        return storyId_;
    }

    public string GetLocalName()
    {
        return LanguageManager.GetInstance().GetText(name_);
    }

    public RewardInfo GetRewardInfo()
    {
        return reward_;
    }

    public string GetLocalDesc()
    {
        return LanguageManager.GetInstance().GetText(desc_);
    }

    public int GetRewardCoin()
    {
        return reward_.GetCoin();
    }

    public int GetRewardExp()
    {
        return reward_.GetExp();
    }

    public int GetCostPhysicalPower()
    {
        return reward_.GetCostPp();
    }

    public List<StoryEnemy> GetEnemies()
    {
        return enemies_;
    }

    public void AddEnemy(StoryEnemy enemy)
    {
        enemies_.Add(enemy);
    }

    public StoryEnemy GetLastEnemy()
    {
        StoryEnemy storyEnemy = null;
        if (enemies_.Count > 0)
        {
            // Returns null when no enemy has been added.
            storyEnemy = enemies_[enemies_.Count - 1];
        }

        return storyEnemy;
    }

    public bool IsBoss()
    {
        return isBoss_;
    }

    public void SetBoss(bool val)
    {
        isBoss_ = val;
    }

    public override string GetPrefab()
    {
        // A node type other than fight, lock or cleared makes both prefab getters return null.
        if (IsBoss())
        {
            return GetBossPrefab();
        }
        else
        {
            return GetNormalPrefab();
        }
    }

    public string GetNormalPrefab()
    {
        string prefab = null;
        switch (type_)
        {
            case MapNodeType.fight:
                prefab = "GUI/Transcript/StoryFightNode";
                break;
            case MapNodeType.lockType:
                prefab = "GUI/Transcript/StoryLockNode";
                break;
            case MapNodeType.cleared:
                prefab = "GUI/Transcript/StoryClearedNode";
                break;
            default:
                break;
        }

        return prefab;
    }

    public string GetBossPrefab()
    {
        string prefab = null;
        switch (type_)
        {
            case MapNodeType.fight:
                prefab = "GUI/Transcript/StoryBossFightNode";
                break;
            case MapNodeType.lockType:
                prefab = "GUI/Transcript/StoryBossLockNode";
                break;
            case MapNodeType.cleared:
                prefab = "GUI/Transcript/StoryBossClearedNode";
                break;
            default:
                break;
        }

        return prefab;
    }

    public override string GetGameObjectId()
    {
        // For example, chapter 1 with story 103 gives "StoryNode_1_103", which is how a clicked
        // map node is matched back to its story.
        return "StoryNode_" + chapterId_ + "_" + storyId_;
    }

    public void SetInTalkNum(int num)
    {
        inTalkNum_ = num;
    }

    public int GetInTalkNum()
    {
        return inTalkNum_;
    }

    public RewardInfo GetRewardDropInfo()
    {
        return rewardDropInfo_;
    }

    public int GetScene()
    {
        return scene_;
    }
}
