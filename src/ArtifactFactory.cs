/*
 * Singleton MonoBehaviour that maps artifact ids to model resource paths taken from the inspector
 * array artifactInShips. CreateArtifactModel loads and instantiates the model for an id, and
 * unknown ids fall back to the first array entry. Start opens the asset bundle file through WWW
 * and waits for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactFactory : MonoBehaviour
{
    private WWW www;
    protected static ArtifactFactory instance_;

    public FactoryItemPair[] artifactInShips = new FactoryItemPair[0];
    private Dictionary<int, FactoryItemPair> artifactInShipMap_ = new Dictionary<int, FactoryItemPair>();

    public static ArtifactFactory GetInstance()
    {
        return instance_;
    }

    private System.Collections.IEnumerator Start()
    {
        www = new WWW("file://" + Application.dataPath + "/../AssetBundles/artifact.unity3d");
        yield return www;
    }

    private void Awake()
    {
        // A second instance logs an error but still replaces instance_.
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
        foreach (FactoryItemPair p in artifactInShips)
        {
            // If ids repeat, later entries overwrite earlier ones.
            artifactInShipMap_[p.id] = p;
        }
    }

    private FactoryItemPair GetArtifactModel(int id)
    {
        if (artifactInShipMap_.ContainsKey(id))
        {
            return artifactInShipMap_[id];
        }
        // Fallback for unmapped ids; an empty array makes this index throw.
        return artifactInShips[0];
    }

    public GameObject CreateArtifactModel(int id)
    {
        FactoryItemPair pair = GetArtifactModel(id);
        return GameObject.Instantiate(Resources.Load(pair.modelPath)) as GameObject;
    }
}
