/*
 * Parses one artifact definition from a JSON record: id, name, description, sort order, coin cost,
 * a list of type/value bonuses, and a RewardInfo cost built from the same record. CompareTo orders
 * configs by their order value, so sorting a list puts lower orders first. Init must run before
 * any getter returns meaningful data.
 */
using System.Collections.Generic;
using MiniJson;

public class ArtifactConfig : System.IComparable
{
    private int id_;
    private JsonValue requireKnapsack_;
    private JsonValue addPropJson_;
    private string name_;
    private string desc_;
    private int costCoin_;
    private int order_;
    private RewardInfo costInfo_;

    private List<KnapsackArt> artList = new List<KnapsackArt>();

    public void Init(JsonValue requireJson)
    {
        id_ = requireJson.Get("id").GetInt();
        name_ = requireJson.Get("name").GetString();
        desc_ = requireJson.Get("desc").GetString();
        order_ = requireJson.Get("order").GetInt();
        costCoin_ = requireJson.Get("costCoin").GetInt();
        // addProp holds a JSON text that is parsed separately; a null or JSON-null result leaves
        // artList empty.
        addPropJson_ = JsonUtility.ToObjectFromJS(requireJson.Get("addProp").GetString());
        if (addPropJson_ != null && !addPropJson_.IsNull())
        {
            for (int i = 0; i < addPropJson_.GetLength(); i++)
            {
                KnapsackArt art = new KnapsackArt();
                // The entry's "type" value is stored in the level field.
                art.level = addPropJson_.Get(i).Get("type").GetInt();
                art.value = addPropJson_.Get(i).Get("value").GetInt();
                artList.Add(art);
            }
        }
        costInfo_ = new RewardInfo();
        // RewardInfo reads its cost data from the whole record.
        costInfo_.InitWithConfig(requireJson);
    }

    public int GetId()
    {
        return id_;
    }

    public string GetName()
    {
        return name_;
    }

    public string GetDesc()
    {
        return desc_;
    }

    public int GetOrder()
    {
        return order_;
    }
    public int GetCostCoin()
    {
        return costCoin_;
    }

    public List<KnapsackArt> GetKnapsackAir()
    {
        return artList;
    }
    /// <summary>
    /// Any other object compares as equal (0). Example: order 2 against order 5 returns -1, and 5
    /// against 2 returns 1.
    /// </summary>
    public int CompareTo(object other)
    {
        if(other is ArtifactConfig == false)
        {
            return 0;
        }

        ArtifactConfig config = (ArtifactConfig)other;

        if (order_ < config.GetOrder())
        {
            return -1;
        }
        else if(order_ == config.GetOrder())
        {
            return 0;
        }

        return 1;
    }

    public RewardInfo GetCostInfo()
    {
        return costInfo_;
    }
}
