/*
 * One store trade message parsed from JSON: its name plus a KnapsackItem read from the same
 * object.
 */
using UnityEngine;

public class StoreTradeInfo
{

    string name_;
    KnapsackItem item_;

    public StoreTradeInfo()
    {
    }

    public void Init(MiniJson.JsonValue jsonData)
    {
        name_ = jsonData.Get("name").GetString();

        item_ = new KnapsackItem();
        item_.Init(jsonData);
    }

    public string GetName()
    {
        return name_;
    }

    public KnapsackItem GetItem()
    {
        return item_;
    }
}
