/*
 * Holds the metallurgy recipe and element configs and the unlock progress of each recipe's
 * sources. InitConfig loads two JSON tables: recipe rows keyed by knapsack type, and element rows,
 * with SailorToken rows split off and keyed by their extra data. It then subscribes handleTask to
 * recipe task updates. RecipeTaskManager pushes server progress in through InitRecipes and local
 * progress through the update event, and handleTask asks it to re-fetch once a source completes.
 * The fragment helpers decode a knapsack type number into a type and data pair used for
 * localization keys and icon names.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class MetallManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; GetInstance returns null until this component has awoken.
    /// </summary>
    private static MetallManager instance_;

    public MetallManager() {
    }

    // 转换和定义表配置地址
    private static string CONFIG_PATH = "GameConfigKnapsackRecipe";
    private static string CONFIG_ELEMENT_PATH = "GameConfigKnapsackDecompose";

    // 转换表数据
    private Dictionary<KnapsackType, MetallConfig> compData_ = new Dictionary<KnapsackType, MetallConfig>();

    // 定义表数据
    private Dictionary<KnapsackType, MetallConfig> elementData_ = new Dictionary<KnapsackType, MetallConfig>();

    /// <summary>
    /// SailorToken element configs, keyed by each row's ExtraData, as GetConfig(int, string) looks
    /// them up.
    /// </summary>
    private Dictionary<int, MetallConfig> sailorTokenData_ = new Dictionary<int, MetallConfig>();

    public static MetallManager GetInstance() {
        return instance_;
    }

    void Awake() {
        instance_ = this;
    }

    /// <summary>
    /// Called at the end of InitConfig, after both maps are filled, so handleTask only runs once
    /// the config maps exist.
    /// </summary>
    void Init() {
        // 添加侦听事件
        EventNotificationCenter.GetInstance().AddListener<MetallRecipeSource>(RecipeTaskEvent.RecipeTaskEvent_UPDATE,
            (MetallRecipeSource source) => {
                handleTask(source);
            });
    }

    /// <summary>
    /// Copies server progress into the recipe sources, capped at the target; if the recipe's item
    /// is already in the knapsack the source shows as complete. Example with target 5: server value
    /// 7 gives 5, 3 gives 3, and 3 with the item owned gives 5. Sources absent from dict keep their
    /// value.
    /// </summary>
    public void InitRecipes(Dictionary<int, MetallRecipeSource> dict) {
        foreach (var kvp in compData_) {
            bool bGot = KnapsackManager.GetInstance().Get(kvp.Value.ID) != null;
            var sources = kvp.Value.GetSourceList();
            foreach (var it in sources) {
                if (dict.ContainsKey(it.ID)) {
                    it.CurValue = dict[it.ID].CurValue > it.TargetValue || bGot ? it.TargetValue : dict[it.ID].CurValue;
                }
            }
        }
    }

    void Save() {
        var list = MiniJson.JsonValue.Array();
        foreach (var value in Enum.GetValues(typeof(KnapsackType))) {
            var item = MiniJson.JsonValue.Object();
            item.Add("id", (int)value + 1000000);
            item.Add("getway", 3);
            item.Add("getvalue", 50);
            var keys = Enum.GetNames(typeof(MetallElementType));
            for (int i = 0; i < keys.Length; ++i) {
                item.Add(keys[i], 10);
            }
            list.Add(item);
        }

        var json = MiniJson.JsonValue.Object();
        json.Add("root", list);
        HTUtility.SaveJsonConfig(CONFIG_PATH, json);
    }

    void Save2() {
        var list = MiniJson.JsonValue.Array();
        foreach (var value in Enum.GetValues(typeof(KnapsackType))) {
            var item = MiniJson.JsonValue.Object();
            item.Add("id", (int)value);
            var keys = Enum.GetNames(typeof(MetallElementType));
            for (int i = 0; i < keys.Length; ++i) {
                item.Add(keys[i], 5);
            }
            list.Add(item);
        }

        var json = MiniJson.JsonValue.Object();
        json.Add("root", list);
        HTUtility.SaveJsonConfig(CONFIG_ELEMENT_PATH, json);
    }

    /// <summary>
    /// Applies one progress update to every matching source of recipes the player does not own yet;
    /// if any source reaches its target, RecipeTaskManager re-requests all progress from the
    /// server.
    /// </summary>
    void handleTask(MetallRecipeSource value) {
        bool bOk = false;
        foreach (var it in compData_) {
            bool bGot = KnapsackManager.GetInstance().Get(it.Value.ID) != null;
            if (bGot) continue;

            var sources = it.Value.GetSourceList();
            foreach (var jt in sources) {
                if (jt.ID == value.ID) {
                    // UpdateTask is evaluated before bOk, so every matching source is updated even
                    // after bOk is already true.
                    bOk = jt.UpdateTask(value) || bOk;
                }
            }
        }

        if (bOk) {
            RecipeTaskManager.GetInstance().OnRequest();
        }
    }

    /// <summary>
    /// 初始化指定配置
    /// </summary>
    public void InitConfig() {
        // Later rows with the same ID overwrite earlier ones in each map.
        MiniJson.JsonValue jsonMap = HTUtility.LoadJsonConfig(CONFIG_PATH).Get("root");
        for (int i = 0; i < jsonMap.GetLength(); ++i) {
            MiniJson.JsonValue jsonValue = jsonMap.Get(i);
            MetallConfig c = new MetallConfig();
            c.Load(jsonValue);
            compData_[c.ID] = c;
        }

        jsonMap = HTUtility.LoadJsonConfig(CONFIG_ELEMENT_PATH).Get("root");
        for (int i = 0; i < jsonMap.GetLength(); ++i) {
            MiniJson.JsonValue jsonValue = jsonMap.Get(i);
            MetallConfig c = new MetallConfig();
            c.Load(jsonValue);
            // SailorToken rows go to their own map keyed by ExtraData; every other row is keyed by
            // its knapsack type.
            if (c.ID == KnapsackType.SailorToken) {
                sailorTokenData_[c.ExtraData] = c;
            }
            else {
                elementData_[c.ID] = c;
            }
        }

        Init();
    }

    public Dictionary<KnapsackType, MetallConfig> GetConfigCompMap() {
        return compData_;
    }

    /// <summary>
    /// 找指定配置，如果没找到则返回空
    /// </summary>
    /// <param name="id"></param>
    /// <param name="bComp"></param>
    /// <returns></returns>
    public MetallConfig GetConfig(int id,string data , bool bComp) {
        // SailorToken configs are found by data, all others by type, with bComp choosing the
        // recipe table (true) or the element table (false).
        if (id == (int)KnapsackType.SailorToken) {
            return GetConfig(id, data);
        }
        else {
            return GetConfig((KnapsackType)id, bComp);
        }
    }


    public MetallConfig GetConfig(int id, bool bComp) {
        // Passes empty data, so a SailorToken id always yields null through this overload.
        return GetConfig(id, string.Empty , bComp);
    }

    public MetallConfig GetConfig(int id, string data) {

        if (data == string.Empty) {
            return null;
        }

        int iNum = 0;
        // Non-numeric data fails to parse and leaves iNum at 0, so key 0 is looked up.
        int.TryParse(data, out iNum);

        if (sailorTokenData_.ContainsKey(iNum)) {
            return sailorTokenData_[iNum];
        }
        return null;
    }

    /// <summary>
    /// 找指定配置，如果没找到则返回空
    /// </summary>
    /// <param name="id"></param>
    /// <param name="bComp"></param>
    /// <returns></returns>
    public MetallConfig GetConfig(KnapsackType id, bool bComp) {
        if (bComp && compData_.ContainsKey(id)) {
            return compData_[id];
        } else if (!bComp && elementData_.ContainsKey(id)) {
            return elementData_[id];
        }
        return null;
    }

    /// <summary>
    /// Removes the 1000000 offset, keeps the ten-thousands digit and scales it by 100; for example
    /// 1020003 becomes 20003, then 2, then 200.
    /// </summary>
    public int GetFragmentMetalType(KnapsackType knapsackType) {

        int startNum = 1000000;
        int itemType = (int)knapsackType;

        int temp = 0;
        temp = itemType - startNum;

        int type = temp / 10000 * 100;

        return type;
    }


    public int GetFragmentMetalData(KnapsackType knapsackType) {

        int startNum = 1000000;
        int itemType = (int)knapsackType;

        int resultTemp = 0;
        resultTemp = itemType - startNum;

        int resultendTemp = 0;
        // Keeps the remainder below 10000 after removing the offset; for example 1020003 gives
        // 20003 minus 20000, which is 3.
        resultendTemp = resultTemp - (resultTemp / 10000 * 10000);

        int metalData = resultendTemp;

        return metalData;
    }

    /// <summary>
    /// 判断该物品是否是碎片类型的道具
    /// </summary>
    /// <returns></returns>
    public bool IsFragmentMetal(KnapsackType knapsackType) {
        // The decoded type is cast back to KnapsackType and tested with
        // FragmentManager.IsFragment.
        int itemProductType = GetFragmentMetalType(knapsackType);
        KnapsackType productType = (KnapsackType)itemProductType;

        if (FragmentManager.GetInstance().IsFragment(productType)) {
            return true;
        }

        return false;
    }

    public string GetFragmentUnlockText(KnapsackType knapsackType) {

        int type = GetFragmentMetalType(knapsackType);
        int data = GetFragmentMetalData(knapsackType);

        // For 1020003 the key is recipe_task_id_200_3; the detail panel fills the returned text
        // with the current and target values.
        return LanguageManager.GetInstance().GetText(string.Format("recipe_task_id_{0}_{1}", type, data));
    }

    public string GetFragmentName(KnapsackType knapsackType)
    {
        int type = GetFragmentMetalType(knapsackType);
        int data = GetFragmentMetalData(knapsackType);

		string fragmentName=GlobalConfig.GetFragmentName(type, data.ToString());
		
		return LanguageManager.GetInstance().GetText(fragmentName);
    }

    public string GetItemDesc(KnapsackType knapsackType) {
        int itemFreagmentType = GetFragmentMetalType(knapsackType);
        int itemFreagmentData = GetFragmentMetalData(knapsackType);
        // The localized description is unescaped from JavaScript string escapes before it is
        // shown.
        return MiniJson.JsonUtility.UnEscapeJavascriptString(LanguageManager.GetInstance().GetText(string.Format("knapsack_item_{0}_{1}_metal", itemFreagmentType, itemFreagmentData)));
    }

    public string GetFragmentIconType(KnapsackType knapsackType) {
        int type = GetFragmentMetalType(knapsackType);

        int data = GetFragmentMetalData(knapsackType);

        // Joins the two numbers as text with no separator, so 1020003 gives 2003.
        string iconType = string.Format(type.ToString() + data.ToString());

        return iconType;
    }

}
