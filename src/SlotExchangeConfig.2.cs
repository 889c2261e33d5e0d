/*
 * Parses one exchange entry: an item string such as "3_10_5" becomes type 3, data 10 and count 5,
 * and score is the slot-score price.
 */
using System;
using UnityEngine;

public class SlotExchangeConfig
{
    private const string SCORE = "score";
    private const string ITEM = "item";
    public int score;
    public AddOrRemoveOrUpdateItem item;
    public void Init(MiniJson.JsonValue json)
    {
        string[] itemStrs = json.Get(ITEM).GetString().Split('_');
        int type = int.Parse(itemStrs[0]);
        int data = int.Parse(itemStrs[1]);
        int num = int.Parse(itemStrs[2]);
        item = new AddOrRemoveOrUpdateItem(type, data, num);
        score = json.Get(SCORE).GetInt();
    }
}
