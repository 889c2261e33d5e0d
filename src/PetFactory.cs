/*
 * Scene singleton that maps pet IDs to model resource paths and loads or instantiates those
 * models. Each PetPartType pairs an ID with a Resources path. On Awake the inspector array
 * petModels_ is copied into a dictionary that every lookup reads, and GetInstance returns null
 * before any Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class PetPartType
{
    public int petId_;
    // 模型路径
    public string modelPath_;

}

/// <summary>
/// 宠物创建工厂，负责不同类型宠物的创建
/// 比如从服务器来的宠物id是1,修改修改前先在此注册,（可考虑工厂解析，那样映射关系就写在数据文件中）
/// 扩展方式：继承PetFactory,在子类中设置petModels_的数组等于，在Awake函数中调用基类的Awake，
/// 它会将petModels_数据放进map中,那样GetXXX时就有了
/// </summary>
public class PetFactory : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; a second factory logs an error but still replaces the first.
    /// </summary>
    private static PetFactory instance_;
    
    public PetPartType[] petModels_ = new PetPartType[0];
    
    // key 是id_ value 是第id个模型的组合PetPartType
    private Dictionary<int, PetPartType> petBasePartMap = new Dictionary<int, PetPartType>();

    public PetFactory()
    {
    }

    public virtual void Awake()
    {
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
        foreach (var petType in petModels_)
        {
            // A repeated petId keeps the later array entry.
            petBasePartMap[petType.petId_] = petType;
        }
    }

    public static PetFactory GetInstance()
    {
        return instance_;
    }

    public GameObject GetRandomModel()
    {
        // Integer Random.Range excludes the upper bound, so with 3 models the index is 0 to 2; an
        // empty map makes ElementAt throw.
        int randomKey = Random.Range(0, petBasePartMap.Count);
        GameObject petObj = (GameObject)Instantiate(Resources.Load(petBasePartMap.Values.ElementAt(randomKey).modelPath_));
        return petObj;
    }

    /// <summary>
    /// 如果petId不正确,则返回一个随便的宠物的合体
    /// </summary>
    /// <returns>The pet model.</returns>
    /// <param name="petId">Pet identifier.</param>
    public GameObject GetPetModel(int petId)
    {
        // An unknown ID falls back to the first entry the dictionary enumerates, and each call
        // returns a new instance. With an empty map First throws.
        if (petBasePartMap.ContainsKey(petId))
        {
            return (GameObject)Instantiate(Resources.Load(petBasePartMap[petId].modelPath_));
        }
        return (GameObject)Instantiate(Resources.Load(petBasePartMap.Values.First().modelPath_));
    }

    public GameObject GetPetPrefab(int petId)
    {
        // Returns the loaded asset itself rather than a copy; it returns null for an unknown ID or
        // for a path that does not load as a GameObject.
        if (petBasePartMap.ContainsKey(petId))
            return Resources.Load(petBasePartMap[petId].modelPath_) as GameObject;
        return null;
    }

    public GameObject GetRandomPrefab()
    {
        int randomKey = UnityEngine.Random.Range(0, petBasePartMap.Count);
        int index = 0;
        PetPartType part = null;
        foreach (KeyValuePair<int, PetPartType> kv in petBasePartMap)
        {
            if (index == randomKey)
            {
                part = kv.Value;
                break;
            }
            index++;
        }
        // Null only when the map is empty, because then no entry reaches index 0.
        if (part == null)
            return null;
        GameObject prefab = Resources.Load(part.modelPath_) as GameObject;
        return prefab;
    }
}
