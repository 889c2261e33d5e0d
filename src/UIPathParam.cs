/*
 * Holds a prefab's path nodes and produces a world-space route through them, forward or reversed
 * at random. GetPath copies each node's position and forces a shared z.
 */
using UnityEngine;

public class UIPathParam : MonoBehaviour {

    public Transform[] pathNodes;
    public BoxCollider range;
    public BoxCollider revertRange;

    public bool isPermitRevert = true;

    public static UIPathParam Create(UIPathParam prePathParam, Transform parent)
    {
        GameObject obj = HTUtility.BuildPrefab(prePathParam.gameObject, parent);
        UIPathParam gComponent = obj.GetComponent<UIPathParam>();
        return gComponent;
    }

    public Vector3[] GetPath(float z)
    {

        //judge whether revert
        bool isRevert = Random.Range(0, 2) > 0;
        if(!isPermitRevert)
        {
            isRevert = false;
        }

        //get current range
        BoxCollider curRange;
        if (!isRevert)
        {
            curRange = range;
        }
        else
        {
            curRange = revertRange;
        }

        
        Vector3[] route = new Vector3[pathNodes.Length];

        //judge the start position
        Vector3 randomPos = judgePosition(curRange);

        for (int i = 0; i < pathNodes.Length; i++)
        {
            // Reversed routes read nodes back to front, so with 4 nodes route[0] is node 3.
            int index = isRevert ? (pathNodes.Length - i - 1) : i;
            route[i] = pathNodes[index].position;
            route[i].z = z;
            BJDebug.Log("path is " + route[i]);
        }

        return route;
    }

    Vector3 judgePosition(BoxCollider curRange)
    {
        // Random point within the box's x/y extent around its collider center added to its
        // transform position, with z set to 0.
        Vector3 result = curRange.center + curRange.transform.position;
        result.x += Random.Range(-curRange.size.x / 2f, curRange.size.x / 2f);
        result.y += Random.Range(-curRange.size.y / 2f, curRange.size.y / 2f);
        result.z = 0;
        return result;
    }
}
