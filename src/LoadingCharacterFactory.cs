/*
 * Scene singleton that loads character prefabs from the Resources paths in models_, either at
 * random or by sailor ID, and also returns a directly assigned dragon model.
 */
using UnityEngine;

public class LoadingCharacterFactory : MonoBehaviour
{
    private static LoadingCharacterFactory instance_ = null;

    public FactoryItemPair[] models_ = new FactoryItemPair[1];

    public GameObject dragonModel;
    void Awake()
    {
        if (instance_ != null)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static LoadingCharacterFactory GetInstance()
    {
        return instance_;
    }

    public GameObject GetRandomModel()
    {
        int n = UnityEngine.Random.Range(0, models_.Length);

        return Resources.Load(models_[n].modelPath) as GameObject;
    }

    public GameObject GetDragonModel()
    {
        return dragonModel;
    }

    public GameObject GetModelBySailorId(int id)
    {
        foreach (FactoryItemPair item in models_)
        {
            // Matching is by substring, so the first path containing the ID's digits wins; for
            // example, ID 12 also matches a path containing 125. With no match, a random model is
            // returned.
            if (item.modelPath.Contains(id.ToString()))
            {
                return Resources.Load(item.modelPath) as GameObject;
            }
        }
        return GetRandomModel();
    }
}
