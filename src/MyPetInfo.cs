/*
 * Holds one owned pet's state as loaded from a server JSON object: identifiers, star, fight flag,
 * four training counters and a per-attribute table of trained bonus totals. Load fills the fields
 * in one pass and feeds the decoded training array through Add, which sends each entry to
 * AddPropTrain; after that, callers adjust counters and totals through the Set and Add methods.
 * The training table is the only collection held, and GetAddPropTrain hands out that same
 * dictionary, so edits made through it change this object.
 */
using System;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// 宠物信息记录类
/// </summary>
public class MyPetInfo
{
    private string id_;
    private int petId_;
    private int star_;
    private bool isFight_;
    private JsonValue trainJson_;
    /// <summary>
    /// Maps an attribute to its summed bonus; a type absent from the dictionary has had no training
    /// applied.
    /// </summary>
    private Dictionary<PetAttribute, int> addPropTrains_ = new Dictionary<PetAttribute, int>();
    private int coinTrainCount_;
    private int moneyTrainCount_;

    private int normalCardTrainCount_;
    private int advancedCardTrainCount_;

    public MyPetInfo() { }

    public void Load(JsonValue json)
    {
        id_ = json.Get("id").GetString();
        petId_ = json.Get("petId").GetInt();
        star_ = json.Get("star").GetInt();
        // addPropTrain arrives as JSON text inside a string field, so it is parsed into a value
        // before being walked; a null result leaves the table untouched.
        trainJson_ = JsonUtility.ToObjectFromJS(json.Get("addPropTrain").GetString());
        if (!trainJson_.IsNull())
        {
            Add((trainJson_));
        }
        // When fight is missing the flag keeps its current value, which is false on a fresh
        // instance; any positive number counts as fighting, so 0 or -1 give false and 2 gives
        // true.
        if (!json.Get("fight").IsNull())
        {   //前端需要特殊处理填充数据。
            isFight_ = json.Get("fight").GetInt() > 0? true : false;
        }

        coinTrainCount_ = json.Get("coinTrainCount").GetInt();
        moneyTrainCount_ = json.Get("moneyTrainCount").GetInt();

        // The server keys coinCardTrainCount and moneyCardTrainCount feed the normal and advanced
        // card counters respectively.
        normalCardTrainCount_ = json.Get("coinCardTrainCount").GetInt();
        advancedCardTrainCount_ = json.Get("moneyCardTrainCount").GetInt();
    }

    public void SetCoinTrainCount(int val)
    {
        coinTrainCount_ = val;
    }

    public int GetCoinTrainCount()
    {
        return coinTrainCount_;
    }

    public void SetMoneyTrainCount(int val)
    {
        moneyTrainCount_ = val;
    }

    public int GetMoneyTrainCount()
    {
        return moneyTrainCount_;
    }

    public void AddCoinTrainCount(int val)
    {
        coinTrainCount_ += val;
    }

    public void AddMoneyTrainCount(int val)
    {
        moneyTrainCount_ += val;
    }

    public void SetNormalCardTrainCount(int val)
    {
        normalCardTrainCount_ = val;
    }

    public int GetNormalCardTrainCount()
    {
        return normalCardTrainCount_;
    }

    public void SetAdvancedCardTrainCount(int val)
    {
        advancedCardTrainCount_ = val;
    }

    public int GetAdvancedCardTrainCount()
    {
        return advancedCardTrainCount_;
    }

    public void AddNormalCardTrainCount(int val)
    {
        normalCardTrainCount_ += val;
    }

    public void AddAdvancedCardTrainCount(int val)
    {
        advancedCardTrainCount_ += val;
    }

    public void SetID(string id)
    {
        id_ = id;
    }

    public string GetID()
    {
        return id_;
    }

    public void SetPetID(int petId)
    {
        petId_ = petId;
    }

    public int GetPetID()
    {
        return petId_;
    }

    public void SetStar(int star)
    {
        star_ = star;
    }

    public int GetStar()
    {
        return star_;
    }

    public void SetIsFight(bool isFight)
    {
        isFight_ = isFight;
    }

    public bool GetIsFight()
    {
        return isFight_;
    }

    public String GetName()
    {
        return GlobalConfig.GetPetName(petId_);
    }

    public Dictionary<PetAttribute, int> GetAddPropTrain()
    {
        return addPropTrains_;
    }

    /// <summary>
    /// 添加训练属性总值
    /// </summary>
    public void AddPropTrain(PetAttribute type, int num)
    {
        // Accumulates rather than overwrites: calling with 5 and then 3 for the same type leaves
        // 8, whereas SetPropTrain replaces the total.
        if (addPropTrains_.ContainsKey(type))
        {
            addPropTrains_[type] += num;
        }
        else
        {
            addPropTrains_.Add(type, num);
        }
    }

    public void Add(JsonValue trainJson)
    {
        // Expects an array of objects with integer type and num fields; the type integer is cast
        // straight to PetAttribute, and repeated types within the array add together.
        for (int i = 0; i < trainJson.GetLength(); i++)
        {
            PetAttribute petAttType = (PetAttribute)trainJson.Get(i).Get("type").GetInt();
            int num = trainJson.Get(i).Get("num").GetInt();
            AddPropTrain(petAttType, num);
        }
    }

    public void SetPropTrain(PetAttribute type, int num)
    {
        if (addPropTrains_.ContainsKey(type))
        {
            addPropTrains_[type] = num;
        }
        else
        {
            addPropTrains_.Add(type, num);
        }
    }

    public void LoadTrainJson(JsonValue json)
    {
        BJDebug.LogCR("json is " + JsonUtility.ToString(json));
    }
}
