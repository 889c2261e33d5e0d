/*
 * Models one inventory entry: a count, an item type whose integer value also marks the item's
 * family, a data string, a box type and a lost flag. Entries come from Create or from Init reading
 * a JSON object, and Save writes them back to JSON. Copy gives a separate entry. The Is checks
 * classify an item either by an exact enum match or by a numeric range of the type's integer
 * value. CompareTo orders entries by that same value.
 */
using System.Text;
using UnityEngine;
using MiniJson;

public class KnapsackArt
{
    public int level;
    public int value;
}

public class KnapsackItem : System.IComparable
{
    private int num_;
    private KnapsackType type_;
    private string data_;
    private int boxType_;
    private bool isLost_;

    public KnapsackItem()
    {
    }

    public static KnapsackItem Create(KnapsackType type, int num)
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetNum(num);
        return item;
    }

    public static KnapsackItem Create(KnapsackType type, int num, string data)
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetNum(num);
        item.SetData(data);
        return item;
    }

    public int GetID()
    {
        return (int)type_;
    }

    public void Init(JsonValue jsonData)
    {
        num_ = jsonData.Get("num").GetInt();
        type_ = (KnapsackType)jsonData.Get("type").GetInt();
        data_ = jsonData.Get("data").GetString();
        boxType_ = jsonData.Get("boxType").GetInt();
        // Any positive stored integer counts as lost; zero or a negative value means not lost.
        isLost_ = jsonData.Get("isLost").GetInt() > 0 ? true : false;
    }

    /// <summary>
    /// Writes num, type, data and boxType; the lost flag is not part of the output.
    /// </summary>
    public JsonValue Save()
    {
        JsonValue json = JsonValue.Object();
        json.Add("num", num_);
        json.Add("type", (int)type_);
        json.Add("data", data_);
        json.Add("boxType", boxType_);
        return json;
    }

    public void AddNum(int val)
    {
        num_ += val;
    }

    public void DecNum(int val)
    {
        num_ -= val;
        // Clamps at zero, so taking 5 from 3 leaves 0 rather than -2; AddNum has no such bound.
        num_ = Mathf.Max(num_, 0);
    }

    public void SetNum(int val)
    {
        num_ = val;
    }

    public int GetNum()
    {
        return num_;
    }

    public void SetItemType(KnapsackType val)
    {
        type_ = val;
    }

    public KnapsackType GetItemType()
    {
        return type_;
    }

    public void SetData(string val)
    {
        data_ = val;
    }

    public string GetData()
    {
        return data_;
    }

    public bool IsSailorToken()
    {
        return type_ == KnapsackType.SailorToken;
    }

    public bool IsWarShipDesign()
    {
        return type_ == KnapsackType.WarShipDesgin;
    }
    //战术图纸
    public bool IsWarDesignRange()
    {
        bool isWarDesign = false;
        // Both bounds are exclusive, so 400001 through 400199 qualify and 400000 and 400200 do
        // not.
        if ((int)type_ > 400000 && (int)type_ < 400200)
        {
            isWarDesign = true;
        }
        return isWarDesign;
    }

    public bool IsClothDesign()
    {
        return type_ == KnapsackType.ClothDesgin;
    }

    public bool IsClothDesignRange()
    {
        bool isClothDesign = false;
        // Exclusive bounds, so only 3001 through 3099 qualify.
        if ((int)type_ > 3000 && (int)type_ < 3100)
        {
            isClothDesign = true;
        }
        return isClothDesign;
    }

    public bool IsArtifactFragment()
    {
        return type_ == KnapsackType.ArtifactFragment;
    }

    public bool IsCoin()
    {
        return type_ == KnapsackType.Coin;
    }

    public bool IsPhysicalPower()
    {
        return type_ == KnapsackType.PhysicalPower;
    }

    public bool IsRatioValue()
    {
        return type_ == KnapsackType.RatioCoin;
    }

    public bool IsBasicCurrency()
    {
        return type_ == KnapsackType.Coin || type_ == KnapsackType.Money || type_ == KnapsackType.PhysicalPower;
    }

    public bool IsSuitShip()
    {
        // Two exclusive ranges, 100401–100499 and 110001–110999; the second contains both the
        // IsClothShip and IsWarship ranges.
        return ((int)type_ > 100400 && (int)type_ < 100500) ||
            ((int)type_ > 110000 && (int)type_ < 111000);
    }

    public bool IsClothShip()
    {
        return ((int)type_ > 110000 && (int)type_ < 110100);
    }

    public bool IsWarship()
    {
        // Starts above 110100, so 110100 itself is neither a cloth ship nor a warship.
        return ((int)type_ > 110100 && (int)type_ < 111000);
    }

    public int GetSuitShipId()
    {
        // Both branches strip the 110000 base, so 110105 gives 105 and 110042 gives 42. Suit ships
        // in 100401–100499 and the value 110100 fall through to 0.
        if (IsWarship())
        {
            return (int)type_ % 110000;
        }
        else if (IsClothShip())
        {
            return (int)type_ % 110000;
        }
        return 0;
    }

    public int GetBoxType()
    {
        return boxType_;
    }

    public bool IsSixSkillSlot()
    {
        return type_ == KnapsackType.SixSkillSlot;
    }

    public bool IsRecipe()
    {
        // Any type value above 1000000 counts as a recipe.
        if ((int)type_ > 1000000)
        {
            return true;
        }
        return false;
    }

    public bool IsCrystal()
    {
        // The group comes from KnapsackManager's lookup rather than from a range on the type
        // value.
        if (KnapsackManager.GetInstance().GetItemGroupType(type_) == KnapsackGroupType.Crystal)
        {
            return true;
        }
        return false;
    }

    public void SetBoxType(int boxType)
    {
        boxType_ = boxType;
    }

    public KnapsackItem Copy()
    {
        // Copies count, type, data and box type; the copy's lost flag keeps its default of false.
        KnapsackItem copy = new KnapsackItem();
        copy.SetNum(num_);
        copy.SetItemType(type_);
        copy.SetData(data_);
        copy.SetBoxType(boxType_);
        return copy;
    }

    public int CompareTo(object other)
    {
        // Any object that is not a KnapsackItem compares as equal.
        if (!(other is KnapsackItem))
        {
            return 0;
        }
        KnapsackItem item = (KnapsackItem)other;
        // Returns 1 when this type is lower, so sorting puts higher type values first: items of
        // type 7 and 5 sort as 7, then 5.
        if ((int)type_ < (int)item.GetItemType())
        {
            return 1;
        }
        else if (type_ == item.GetItemType())
        {
            return 0;
        }
        return -1;
    }

    public bool GetIsLost()
    {
        return isLost_;
    }

}
