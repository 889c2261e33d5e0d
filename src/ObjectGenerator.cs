/*
 * Builds the prefab at preObjPath under parent once, on Awake.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour {
    public string preObjPath;
    public Transform parent;

    // Use this for initialization
    void Awake() {
        HTUtility.BuildPrefab(preObjPath, parent);
    }
}
