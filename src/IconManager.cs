/*
 * Lazily created singleton that maps icon ids to configs loaded from the player icon config. Init
 * clears the map and parses each element of the root array, and lookups then go by id or over the
 * whole set.
 */
using System;
using System.Collections.Generic;
using MiniJson;

public class IconManager : RootManager {
    const string ICON_CONFIG_FILE = "GameConfigPlayerIcon";
    static IconManager instance_ = null;
    Dictionary<int, IconConfig> iconMap_ = new Dictionary<int, IconConfig>();

    public static IconManager GetInstance() {
        if (instance_ == null) {
            instance_ = new IconManager();
        }
        return instance_;
    }

    public override void Clear() {
        iconMap_.Clear();
    }

    public override void Init() {
        iconMap_.Clear();
        JsonValue jsonData = HTUtility.LoadJsonConfig(ICON_CONFIG_FILE).Get("root");
        for (int i = 0; i < jsonData.GetLength(); i++) {
            JsonValue valItem = jsonData.Get(i);
            IconConfig iconConfig = new IconConfig();
            iconConfig.Init(valItem);

            // The indexer overwrites, so when two entries share an id the later one in the array
            // wins.
            iconMap_[iconConfig.id_] = iconConfig;
        }
    }

    public IconConfig GetIconConfig(int iconId) {
        IconConfig iconConfig = null;
        // An unknown id leaves iconConfig at null, so callers get null rather than an exception.
        iconMap_.TryGetValue(iconId, out iconConfig);

        return iconConfig;
    }

    public IconConfig[] GetIconConfigArray() {
        IconConfig[] iconArray = new IconConfig[iconMap_.Count];
        // Returns a new array in the dictionary's enumeration order, so changing the array does
        // not change the map.
        iconMap_.Values.CopyTo(iconArray, 0);
        return iconArray;
    }

    public int GetIconCount() {
        return iconMap_.Count;
    }
}
