/*
 * Creates list items along one axis only as a scroll panel reaches them. Reposition removes the
 * current items, sizes the BoxCollider to the whole list so dragging covers its full length, and
 * creates the first and last item; after that, Update works out which cell the panel has scrolled
 * to and creates the few cells around it. Each item gets a UIInfiniteItem window so it destroys
 * itself when scrolled away. The onAddItemEventHandler callback lets callers fill each new item.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIDragScrollView))]
[RequireComponent(typeof(BoxCollider))]

public class UIInfiniteScroller : MonoBehaviour
{
    public int total = 100;
    public int bundle = 3;
    public float cellWidth = 102;
    public float cellHeight = 102;

    public Transform panel;

    public GameObject itemPrefab;
    public float posX;
    public float posY;
    public float softness;
    public enum Arrangement{Horizontal,Vertical}
    public Arrangement arrangement = Arrangement.Horizontal;
    
    
    //Events
    public delegate void OnItemHandler(GameObject sender, int index);
    public OnItemHandler onAddItemEventHandler;
    public OnItemHandler onDragDelItemEventHandler;


    private GameObject[] itemList;
    private Vector3 dir = Vector3.right;


    private bool fire = false;
    private bool bPanelRestart_ = true;

    public void Reposition(bool bReStart)
    {
       
        PurgeChildren(this.gameObject);

        //重置滑动
        if (bReStart)
        {
            // bReStart moves the scroll view back to its start before the list is rebuilt.
            panel.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
        }
            


        BoxCollider boxCollider = this.collider as BoxCollider;
        if (Arrangement.Horizontal == arrangement)
        {
            dir = Vector3.right;
            // The collider spans every cell: total 10 with cellWidth 102 gives width 1020 centered
            // at 102 * 9 / 2 = 459, midway between the first item at 0 and the last at 918; the
            // vertical branch mirrors this downward.
            boxCollider.size = new Vector3(cellWidth * total, cellHeight, 1);
            boxCollider.center = new Vector3(cellWidth * (total - 1) / 2, 0, 0);
        }
        else
        { 
            dir = Vector3.up;
            boxCollider.size = new Vector3(cellWidth, -cellHeight * total, 1);
            boxCollider.center = new Vector3(0, -cellHeight * (total - 1) / 2, 0);
        }

        // With zero items only the collider is reset, and AddItem then rejects every index before
        // it reaches itemList.
        if (total == 0)
        {
            return;
        }
        

        itemList = new GameObject[total];        
        // The first and last items are created now and flagged on in AddItem, so scrolling never
        // destroys them.
        AddItem(0);
        AddItem(total - 1);
        // fire lets Update create cells; nothing else sets it.
        fire = true;
    }

    public void Reposition()
    {
        Reposition(true);
    }

    public void Clear()
    {
        // With total 0, the rebuild removes active items and leaves a collider of zero length.
        total = 0;
        Reposition();
    }
    void AddItem(int seq)
    {

        if (seq < 0 || seq >= total)
        {
            return;
        }

        // A destroyed item compares equal to null under Unity's object equality, so a cell whose
        // item was scrolled away is created again when it comes back into range.
        if (itemList[seq]) {
            return;
        }

        GameObject item = NGUITools.AddChild(gameObject, itemPrefab);
        item.SetActive(true);

        // Horizontal items step right by cellWidth, and vertical items step down by cellHeight
        // (dir up times a negative height): vertical seq 3 with 102-unit cells sits at y = -306.
        item.transform.localPosition = dir * seq * ((Arrangement.Horizontal == arrangement) ? cellWidth : -cellHeight);


        if (onAddItemEventHandler != null)
        {
            onAddItemEventHandler(item, seq);
        }
        item.name = "item_" + seq;

        // setup inifinity scroller item.
        UIInfiniteItem iitem = item.GetComponent<UIInfiniteItem>();
        // The window is relative to the panel: horizontally an item survives from one cell before
        // the origin to bundle cells after it, and vertically from bundle cells plus softness
        // below to one cell above.
        iitem.min = (Arrangement.Horizontal == arrangement) ? -cellWidth : -Mathf.Ceil(bundle * cellHeight + softness);
        iitem.max = (Arrangement.Horizontal == arrangement) ? bundle * cellWidth : cellHeight;
        iitem.index = seq;
        iitem.arrangement = arrangement;
        if (seq == 0 || seq == total - 1) iitem.on = true;

        itemList[seq] = item;
    }

    void Update()
    {
      
        if (fire)
        {
            
            int index = 0;
            if (Arrangement.Horizontal == arrangement)
            {
                posX = panel.localPosition.x;
                // The index is the number of whole cells scrolled: posX -250 with cellWidth 102
                // gives floor(-2.45) = -3, so index 3, and the loop then requests cells 2 to 5
                // with bundle 3; AddItem skips any cell that is out of range or already exists.
                index = Mathf.Abs(Mathf.FloorToInt(posX / cellWidth));
            }
            else
            {
                posY = panel.localPosition.y;
                // In the vertical case the scroller's own y offset is added to the panel position
                // before dividing by cellHeight.
                index = Mathf.Abs(Mathf.FloorToInt((posY + this.transform.localPosition.y) / cellHeight));
            }

            for (int j = -1; j < bundle; j++)
            {
                int nextSeq = j + index;
                AddItem(nextSeq);
            }
        }


    }

    private void PurgeChildren(GameObject go)
    {
                   
        for (int i = 0; i < go.transform.childCount; i++)
        {                       

            GameObject child = go.transform.GetChild(i).gameObject;
            // Only active children are destroyed and inactive ones stay; because Destroy is
            // deferred, the child indices do not shift during this loop.
            if (child.active)
            {
                // delete instantiated all child.
                UnityEngine.Object.Destroy(child);
            }               
        }
        

    }
}
