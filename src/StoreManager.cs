/*
 * Lazily created singleton that keeps the store's trade messages and refresh time. StoreController
 * and the list rows pass every load, refresh and buy reply to Load, and StoreController reads
 * GetMsgs to rebuild the trade list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager 
{
    long refreshTime_;
    List<StoreTradeInfo> msg_ = new List<StoreTradeInfo>();
    static StoreManager instance = null;

    public static StoreManager GetInstance()
    {
        if (instance == null)
        {
            instance = new StoreManager();
        }
        return instance;
    }

    public void Load(MiniJson.JsonValue jsonData)
    {
        MiniJson.JsonValue infos = jsonData.Get("info");
        // The messages are replaced only when "info" is non-empty, so a reply without it keeps the
        // old list.
        if (!infos.IsNull() && infos.GetLength() > 0)
        {
            msg_.Clear();
            for (int i = 0; i < infos.GetLength(); i++)
            {
                StoreTradeInfo tradeInfo = new StoreTradeInfo();
                tradeInfo.Init(infos.Get(i));
                msg_.Add(tradeInfo);
            }
        }

        if (!jsonData.Get("refreshTime").IsNull())
        {
            refreshTime_ = jsonData.Get("refreshTime").GetLong();
        }
    }

    public List<StoreTradeInfo> GetMsgs()
    {
        return msg_;
    }

    public long GetRefreshTime()
    {
        return refreshTime_;
    }
}
