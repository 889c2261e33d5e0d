/*
 * Keeps per-user material counts for the fishing game in a JSON log file keyed by KnapsackType
 * names, and turns that file into dictionaries for the result and knapsack panels. AddMaterial
 * reads the file, raises one key and writes it back; GetData reads it again and builds the count
 * map. The counting methods read the file on each call instead of caching it, so the file carries
 * the state between them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FishMaterialConfigManager : MonoBehaviour
{
    static string MATERIAL_CONFIG_PATH = "GameConfigMaterial";

    static FishMaterialConfigManager instance_;
    //一次游戏中获得每一种材料的数量（在这个背包中取出物品）
    Dictionary<KnapsackType, int> materialCountMap_ = new Dictionary<KnapsackType, int>();
    //store content info
    Dictionary<RewardInfo, int> materialInfoMap_ = new Dictionary<RewardInfo, int>();
    //first class info
    FishMaterialRewardConfig materialConfig_ = new FishMaterialRewardConfig();


    private void Awake()
    {
        if (instance_ != null)
        {
            BJDebug.Log("twice");
        }
        instance_ = this;
    }
    public static FishMaterialConfigManager GetInstance()
    {
        return instance_;
    }

    //初始化配置文件
    public void InitConfig()
    {
        // Delegates to a new FishMaterialRewardConfig, whose Init writes the material log through
        // Save.
        var root = HTUtility.LoadJsonConfig(MATERIAL_CONFIG_PATH).Get("root");
        FishMaterialRewardConfig fmrc = new FishMaterialRewardConfig();
        fmrc.Init();
    }

    public void LoadConfig()
    {
        var root = HTUtility.LoadJsonConfig(MATERIAL_CONFIG_PATH).Get("root");
        FishMaterialRewardConfig fmrc = new FishMaterialRewardConfig();
        fmrc.Load();
    }

    public void SetMaterialNull()
    {
        var saveJson = new MiniJson.JsonValue();
        // Overwrites the user's material log with an empty JSON value.
        HTUtility.WriteJsonToFile(saveJson, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    //抓到材料，进行材料种类和数量统计
    public void AddMaterial(int materialId)
    {
        // The key is the KnapsackType name of materialId; if the file holds 3 for it, 4 is added
        // under that key and the file is written back. The count comes from
        // GetMaterialCountByType, which opens the file a second time.
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
        int num = GetMaterialCountByType(materialId);
        string key = ((KnapsackType)materialId).ToString();
        resultJson.Add(key, num + 1);
        HTUtility.WriteJsonToFile(resultJson, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    //add get one material,one time per to add
    public void AddMaterialInfo(RewardInfo info)
    {
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));

        HTUtility.WriteJsonToFile(resultJson, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
    }
    public int GetMaterialCountByType(int materialId)
    {
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
        string key = Enum.GetName(typeof(KnapsackType), materialId);
        int count = resultJson.Get(key).GetInt();
        return count;
    }

    public Dictionary<RewardInfo, int> GetRewardInfo()
    {
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
        // Returns null when the log is missing or empty; otherwise it returns materialInfoMap_ as
        // it stands.
        if (resultJson == null || resultJson.IsNull())
        {
            return null;
        }
        //key() value
        for (int i = 0; i < resultJson.GetLength(); i++)
        {
        }
        return materialInfoMap_;
    }

    public Dictionary<KnapsackType, int> GetData()
    {
        // The same dictionary instance is cleared and refilled on every call, so a map returned
        // earlier changes too.
        materialCountMap_.Clear();
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
        BJDebug.Log(PlayerInfo.GetInstance().GetUserId());
        if (resultJson == null || resultJson.IsNull())
        {
            return null;
        }
        string[] strarr = new string[resultJson.GetLength()];
        strarr = resultJson.GetKeys();
        //key() value
        for (int i = 0; i < resultJson.GetLength(); i++)
        {
            // Entries with a count of zero or less are left out; a file with only such entries
            // yields an empty map, while a missing or null file yields null.
            if (resultJson.Get(strarr[i]).GetInt() <= 0)
            {
                continue;
            }
            // Each key must be a KnapsackType name, otherwise Enum.Parse throws ArgumentException.
            materialCountMap_.Add((KnapsackType)Enum.Parse(typeof(KnapsackType), strarr[i]), resultJson.Get(strarr[i]).GetInt());
        }
        return materialCountMap_;
    }

}
