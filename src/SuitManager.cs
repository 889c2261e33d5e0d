/*
 * Singleton that loads suit configs and sail logo configs from two JSON files, each file having a
 * root array, into id-keyed maps, then serves lookups and the combined suit bonus. Awake sets the
 * instance, and InitConfig or Init must run before the getters return data. Clear empties both
 * maps so Init can load again without duplicate keys.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SuitManager : MonoBehaviour
{
    private const string SUIT_CONFIG_FILE = "GameConfigSuit";		//装饰台配置文件名

    private const string SUIT_SHIP_PATH = "newShip/Warship/";		//装饰台模型根目录

    private const string SAIL_LOGO_CONFIG_FILE = "GameConfigSailLogo";	//旗帜图片配置名

    private const string SUIT_SHIP_PREFIX = "ship";					//装饰台模型前缀

    //单例
    private static SuitManager instance_;

    //装饰配置
    private Dictionary<int, SuitConfig> suitMap_ = new Dictionary<int, SuitConfig>();

    //旗帜图片配置
    private Dictionary<int, RequireConfig> sailLogoMap_ = new Dictionary<int, RequireConfig>();

    /// <summary>
    /// A second Awake logs an error but still replaces the instance with the newer component.
    /// </summary>
    public void Awake()
    {
        if (instance_!=null)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }
    
    public static SuitManager GetInstance()
    {
        return instance_;
    }
    
    /// <summary>
    /// Wraps Init and logs how many seconds the load took.
    /// </summary>
    public void InitConfig()
    {
        DateTime pre = System.DateTime.Now;
        
        Init();
        
        DateTime aft = System.DateTime.Now;
        
        TimeSpan span = aft.Subtract(pre).Duration();
        
        string costTime = span.TotalSeconds.ToString();
        
        BJDebug.Log(GetType().Name + " : " + costTime); 
    }
    
    public void Clear()
    {
        suitMap_.Clear();
        sailLogoMap_.Clear();
    }

    /// <summary>
    /// Add throws on a repeated id, whether within one file or from calling Init twice without
    /// Clear.
    /// </summary>
    public void Init()
    {
        //读取装饰台配置文件，加载到suitMap_里面
        MiniJson.JsonValue json = HTUtility.LoadJsonConfig(SUIT_CONFIG_FILE).Get("root");
        
        for (int i = 0; i < json.GetLength(); ++i)
        {
            MiniJson.JsonValue tmp = json.Get(i);
            SuitConfig suit = new SuitConfig();
            suit.Init(tmp);
            
            suitMap_.Add(suit.id_, suit);
        }
        
        //读取旗帜图片配置文件，加载到sailLogoMap_里面
        MiniJson.JsonValue sailLogoJs = HTUtility.LoadJsonConfig(SAIL_LOGO_CONFIG_FILE).Get("root");
        
        for (int i = 0; i < sailLogoJs.GetLength(); ++i)
        {
            MiniJson.JsonValue tmp = sailLogoJs.Get(i);
            RequireConfig sailLogo = new RequireConfig();
            sailLogo.Init(tmp);
            
            sailLogoMap_.Add(sailLogo.id_, sailLogo);
        }
    }
    
    //根据旗帜id获取旗帜。
    public RequireConfig GetSailLogoConfig(int sailLogoId)
    {
        // Returns null for an unknown id, since TryGetValue leaves tmp at its default.
        RequireConfig tmp = null;
        sailLogoMap_.TryGetValue(sailLogoId, out tmp);
        
        return tmp;
    }
    
    //获取所有旗帜赚台集合
    public RequireConfig[] GetSailLogoConfigArray()
    {
        // Returns a fresh array in the dictionary's value order; changing the array does not
        // change the map.
        RequireConfig[] configs = new RequireConfig[sailLogoMap_.Count];
        sailLogoMap_.Values.CopyTo(configs, 0);
        
        return configs;
    }
    
    //获取旗帜数量
    public int GetSailLogoCount()
    {
        return sailLogoMap_.Count;
    }
    
    //根据id获取相应的装饰台信息。
    public SuitConfig GetSuitConfig(int suitId)
    {
        SuitConfig tmp = null;
        suitMap_.TryGetValue(suitId, out tmp);

        return tmp;
    }
    
    //获取装饰台配置集合
    public SuitConfig[] GetSuitConfigArray()
    {
        SuitConfig[] configs = new SuitConfig[suitMap_.Count];
        suitMap_.Values.CopyTo(configs, 0);
        
        return configs;
    }
    
    //获取装饰台数量
    public int GetSuitCount()
    {
        return suitMap_.Count;
    }
    
    //获取装饰台加成
    public int GetSuitBonus(string propName, int selectId)
    {
        SuitConfig info = GetSuitConfig(selectId);
        int addRate = info.GetBonusAddRate(propName);     
        
        if (PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(info.sailorIcon_))
        {
            addRate += info.GetSailorBonusAddRate(propName);
        }
        
        return addRate;
    }
}
