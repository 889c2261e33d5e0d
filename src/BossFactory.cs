/*
 * Keeps one scene-wide instance that maps boss ids to model entries and spawns boss ships from
 * them. Awake registers the instance and builds the map from the inspector array. CreateBoss then
 * looks up a prefixed key, loads the model from Resources, instantiates it and tags its
 * ShipBehaviour with that key.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossFactory : MonoBehaviour {

    const string BOSS_PREFIX = "boss";

    private static BossFactory instance_;

    public FactoryItemPair[] bosses = new FactoryItemPair[0];

    private Dictionary<string, FactoryItemPair> bossModelMap_ = new Dictionary<string,FactoryItemPair>();

    protected virtual void Awake()
    {
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
        instance_.Init();
    }

    public void Init()
    {
        foreach (FactoryItemPair bossPair in bosses)
        {
            // Keys get the "boss" prefix, so an entry with id 3 is stored as "boss3". A later
            // entry with the same id overwrites the earlier one.
            bossModelMap_[BOSS_PREFIX + bossPair.id] = bossPair;
        }
    }



    public static BossFactory GetInstance()
    {
        return instance_;
    }

    public ShipBehaviour CreateBoss(string bossId)
    {
        // Callers must pass the prefixed key. An unknown key is logged and yields null.
        if (!bossModelMap_.ContainsKey(bossId))
        {
            BJDebug.Log("return null " + bossId);
            return null;
        }
        GameObject go = (GameObject)Instantiate(Resources.Load(bossModelMap_[bossId].modelPath));
        ShipBehaviour shipBehaviour = go.GetComponent<ShipBehaviour>();
        shipBehaviour.SetShipId(bossId);
        return shipBehaviour;
    }
}
