/*
 * Holds an array of GameObjects that other scripts can reach through this one component.
 */
using UnityEngine;

public class ObjectContainer : MonoBehaviour{
    public GameObject[] gameObjs;
}
