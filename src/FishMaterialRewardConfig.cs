/*
 * Holds one counter for each of nine material kinds and mirrors them to the per-user material log
 * file. Save writes all nine under capitalised keys, and Load reads the same keys back.
 * SetMaterialCount changes one counter and then saves, so the file follows every change.
 * GetMaterialCount and SetMaterialCount pick the counter by the integer value of a KnapsackType.
 */
using UnityEngine;
public class FishMaterialRewardConfig
{
    int petEgg_;
    int advancedPetEgg_;
    int petFood_;
    int petGemFood_;
    int petAdvancedFood_;

    //TreasureMap1
    int treasureMap1_;
    //TreasureMap2
    int treasureMap2_;
    //TreasureMap3
    int treasureMap3_;
    //TreasureMap4
    int treasureMap4_;

    /// <summary>
    /// JSON built by the latest Save; null on an instance where Save has not run, and
    /// GetRewardInfoJson then returns null.
    /// </summary>
    MiniJson.JsonValue resultJson;


    public void Init()
    {
        // Init reads the counters from a new, empty JsonValue and then writes them to the log
        // through Save.
        MiniJson.JsonValue root = new MiniJson.JsonValue();

        petEgg_ = root.Get("petEgg").GetInt();
        advancedPetEgg_ = root.Get("advancedPetEgg").GetInt();
        petFood_ = root.Get("petFood").GetInt();
        petGemFood_ = root.Get("petGemFood").GetInt();
        petAdvancedFood_ = root.Get("petAdvancedFood").GetInt();
        treasureMap1_ = root.Get("TreasureMap1").GetInt();
        treasureMap2_ = root.Get("TreasureMap2").GetInt();
        treasureMap3_ = root.Get("TreasureMap3").GetInt();
        treasureMap4_ = root.Get("treasureMap4").GetInt();
        Save();
    }

    public void Load()
    {
        var resultJson = HTUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
        // With no log file or an empty one, Load returns early and the counters keep their current
        // values, 0 on a fresh instance.
        if (resultJson == null || resultJson.IsNull())
        {
            resultJson = new MiniJson.JsonValue();
            resultJson.Add("id", "sfsfsfsfeas");
            return;
        }
        // These keys match those written by Save.
        petEgg_ = resultJson.Get("PetEgg").GetInt();
        advancedPetEgg_ = resultJson.Get("AdvancedPetEgg").GetInt();
        petFood_ = resultJson.Get("PetFood").GetInt();
        petGemFood_ = resultJson.Get("PetGemFood").GetInt();
        petAdvancedFood_ = resultJson.Get("PetAdvancedFood").GetInt();
        treasureMap1_ = resultJson.Get("TreasureMap1").GetInt();
        treasureMap2_ = resultJson.Get("TreasureMap2").GetInt();
        treasureMap3_ = resultJson.Get("TreasureMap3").GetInt();
        treasureMap4_ = resultJson.Get("TreasureMap4").GetInt();
    }

    //把现有数据信息保存到文件中
    public void Save()
    {
        resultJson = new MiniJson.JsonValue();
        resultJson.Add("PetEgg", petEgg_);
        resultJson.Add("AdvancedPetEgg", advancedPetEgg_);
        resultJson.Add("PetFood", petFood_);
        resultJson.Add("PetGemFood", petGemFood_);
        resultJson.Add("PetAdvancedFood", petAdvancedFood_);
        resultJson.Add("TreasureMap1", treasureMap1_);
        resultJson.Add("TreasureMap2", treasureMap2_);
        resultJson.Add("TreasureMap3", treasureMap3_);
        resultJson.Add("TreasureMap4", treasureMap4_);
        HTUtility.WriteJsonToFile(resultJson, GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetUserId()));
    }

    public int GetPetEgg()
    {
        return petEgg_;
    }
    public int GetAdvancedPetEgg()
    {
        return advancedPetEgg_;
    }
    public int GetPetFood()
    {
        return petFood_;
    }
    public int GetPetGemFood()
    {
        return petGemFood_;
    }
    public int GetPetAdvancedFood()
    {
        return petAdvancedFood_;
    }
    public int GetTreasureMap1()
    {
        return treasureMap1_;
    }
    public int GetTreasureMap2()
    {
        return treasureMap2_;
    }
    public int GetTreasureMap3()
    {
        return treasureMap3_;
    }
    public int GetTreasureMap4()
    {
        return treasureMap4_;
    }

    public int GetMaterialCount(KnapsackType type)
    {
        int num = 0;
        // Values not listed in the switch return 0.
        switch ((int)type)
        {
            case 2001:
                num = GetPetEgg();
                break;
            case 2002:
                num = GetAdvancedPetEgg();
                break;
            case 2101:
                num = GetPetFood();
                break;
            case 2102:
                num = GetPetGemFood();
                break;
            case 2103:
                num = GetPetAdvancedFood();
                break;
            case 1501:
                num = GetTreasureMap1();
                break;
            case 1502:
                num = GetTreasureMap2();
                break;
            case 1503:
                num = GetTreasureMap3();
                break;
            case 1504:
                num = GetTreasureMap4();
                break;
        }
        return num;
    }

    public void SetMaterialCount(KnapsackType type, int val)
    {
        // Values not listed leave every counter unchanged, but Save still rewrites the file.
        switch ((int)type)
        {
            case 2001:
                petEgg_ = val;
                break;
            case 2002:
                advancedPetEgg_ = val;
                break;
            case 2101:
                petFood_ = val;
                break;
            case 2102:
                petGemFood_ = val;
                break;
            case 2103:
                petAdvancedFood_ = val;
                break;
            case 1501:
                treasureMap1_ = val;
                break;
            case 1502:
                treasureMap2_ = val;
                break;
            case 1503:
                treasureMap3_ = val;
                break;
            case 1504:
                treasureMap4_ = val;
                break;
        }
        Save();
    }

    public MiniJson.JsonValue GetRewardInfoJson()
    {
        return resultJson;
    }
}
