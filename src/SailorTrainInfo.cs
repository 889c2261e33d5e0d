/*
 * Holds the training rules for one sailor at one star. Init fills them from a JSON object with the
 * keys sailorId, star, militaryValue1, militaryValue2, needTrainCount, onceTrainCount,
 * militaryExtra1 and militaryExtra2. The train page adds each extra once per training done to its
 * base value, shows onceTrainCount as the token cost of one training, and offers advancing once
 * needTrainCount trainings are done.
 */
using UnityEngine;

public class SailorTrainInfo
{
    private long id_;

    private int star_;

    private int militaryValue1_;

    private int militaryValue2_;

    private int needTrainCount_;

    private int onceTrainCount_;

    private int militaryExtra1_;

    private int militaryExtra2_;

    /// <summary>
    /// Every field is overwritten, so calling Init again replaces the whole record; id_ is read as
    /// a long and the other fields as ints.
    /// </summary>
    public void Init(MiniJson.JsonValue json)
    {
        id_ = json.Get("sailorId").GetLong();
        star_ = json.Get("star").GetInt();
        militaryValue1_ = json.Get("militaryValue1").GetInt();
        militaryValue2_ = json.Get("militaryValue2").GetInt();
        needTrainCount_ = json.Get("needTrainCount").GetInt();
        onceTrainCount_ = json.Get("onceTrainCount").GetInt();
        militaryExtra1_ = json.Get("militaryExtra1").GetInt();
        militaryExtra2_ = json.Get("militaryExtra2").GetInt();        
    }

    public long GetID()
    {
        return id_;
    }

    public int GetStar()
    {
        return star_;
    }
 
    public int GetMilitaryValue1()
    {
        return militaryValue1_;
    }

    public int GetMilitaryValue2()
    {
        return militaryValue2_;
    }

    public int GetNeedTrainCount()
    {
        return needTrainCount_;
    }

    public int GetOnceTrainCount()
    {
        return onceTrainCount_;
    }

    public int GetMilitaryExtra1()
    {
        return militaryExtra1_;
    }

    public int GetMilitaryExtra2()
    {
        return militaryExtra2_;
    }
}
