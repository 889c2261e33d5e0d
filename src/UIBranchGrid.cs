/*
 * Instantiates a number of prefab copies and spreads them over three UIGrids in order: the first
 * takes lines[0] items, the second lines[1] and the third the rest. All copies stay in one list
 * for callers. Setting repositionNow makes every grid lay out again on the next Update.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UIBranchGrid : MonoBehaviour
{
    public GameObject itemPrefab;
    private GameObject[] objects;

    public UIGrid[] uiGrids;
    public int[] lines;
    public bool repositionNow;

    List<GameObject> iconList_ = new List<GameObject>();

    public static UIBranchGrid Create(GameObject go)
    {
        // An existing component is reused, so repeated calls never add a second one.
        UIBranchGrid branchGrid = go.GetComponent<UIBranchGrid>();
        if (null == branchGrid)
        {
            branchGrid = go.AddComponent<UIBranchGrid>();
        }
        return branchGrid;
    }

    public void UpdateInfo(int total)
    {
        for (int i = 0; i < total; i++)
        {
            GameObject icon = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
            icon.SetActive(false);
            // Each copy's name gets its index as a prefix.
            icon.name = i.ToString() + icon.name;

            // With lines {4, 3} and total 10, indices 0–3 go to grid 0, 4–6 to grid 1 and 7–9 to
            // grid 2; lines needs at least two entries, and uiGrids needs three whenever total
            // exceeds lines[0] + lines[1].
            if (i < lines[0])
            {
                NGUIUtility.SetParent(icon, uiGrids[0].gameObject);
            }
            else if (i >= lines[0] && i < lines[0] + lines[1])
            {
                NGUIUtility.SetParent(icon, uiGrids[1].gameObject);
            }
            else
            {
                NGUIUtility.SetParent(icon, uiGrids[2].gameObject);
            }

            // iconList_ is never cleared, so every UpdateInfo call appends to what earlier calls
            // added.
            iconList_.Add(icon);
        }
    }

    public void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public List<GameObject> GetIconList()
    {
        return iconList_;
    }

    public void Reposition()
    {
        for (int i = 0; i < uiGrids.Length; i++)
        {
            uiGrids[i].repositionNow = true;
        }
    }
}
