/*
 * Places the collected items under an NGUI UIGrid between two empty spacer children and sets the
 * cell height so the itemNum+1 gaps share maxHeight.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridAdjust : MonoBehaviour
{
    private List<GameObject> items = new List<GameObject>();

    public int maxHeight;
    public UIGrid grid;

    public GridAdjust()
    {

    }

    public void Reposition()
    {
        int itemNum = items.Count;
        // This is integer division: maxHeight 600 with 2 items gives 200, the items are renamed 2…
        // and 3…, and the spacers are named 1 and 4.
        int spacer = maxHeight / (itemNum + 1);
        for (int i = 0; i < itemNum; ++i)
        {
            items[i].name = (i + 2) + items[i].name;
            items[i].transform.parent = grid.transform;
        }

        GameObject go = NGUITools.AddChild(grid.gameObject);
        go.name = "1";

        go = NGUITools.AddChild(grid.gameObject);
        go.name = (itemNum + 2).ToString();

        grid.cellHeight = spacer;
        grid.Reposition();
    }

    public List<GameObject> GetItem()
    {
        return items;
    }
}
