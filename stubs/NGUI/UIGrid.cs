// Stand-in for NGUI: UIGrid, UITable, UIScrollView, UIDragScrollView, UIWrapContent (layout and scrolling).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places children in fixed cells (UIGrid) or in columns sized from their widget bounds (UITable),
/// always from the top-left corner and with no sorting, and scrolls by moving the content transform
/// while shifting the panel's clip offset the opposite way.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public OnReposition onReposition;
    bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    /// <summary>The children that take a cell, in hierarchy order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
        return list;
    }

    /// <summary>Places each child in its cell, row after row (column after column when vertical).</summary>
    public void Reposition()
    {
        mReposition = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }

    void Start() { Reposition(); enabled = false; }
    void Update() { if (mReposition) Reposition(); enabled = false; }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public int columns;
    public bool hideInactive = true;
    public OnReposition onReposition;
    bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
        return list;
    }

    /// <summary>Lays the children out downwards in columns and rows as wide/tall as their largest widget bounds.</summary>
    public void Reposition()
    {
        mReposition = false;
        List<Transform> children = GetChildList();
        int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
        int rows = (children.Count + cols - 1) / cols;
        Bounds[] b = new Bounds[children.Count];
        float[] colW = new float[cols], rowH = new float[rows];
        for (int i = 0; i < children.Count; i++)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i], !hideInactive);
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
        }
        for (int i = 0; i < children.Count; i++)
        {
            float x = 0, y = 0;
            for (int c = 0; c < i % cols; c++) x += colW[c];
            for (int r = 0; r < i / cols; r++) y += rowH[r];
            Vector3 pos = children[i].localPosition;
            children[i].localPosition = new Vector3(x - b[i].min.x, -y - b[i].max.y, pos.z);
        }
        if (onReposition != null) onReposition();
    }

    void Start() { Reposition(); enabled = false; }
    void Update() { if (mReposition) Reposition(); enabled = false; }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>The content's widget bounds in the scroll view's space.</summary>
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    Vector4 Clip { get { UIPanel p = panel; return p != null ? p.finalClipRegion : Vector4.zero; } }
    public bool shouldMoveHorizontally { get { return movement != Movement.Vertical && bounds.size.x > Clip.z + 0.01f; } }
    public bool shouldMoveVertically { get { return movement != Movement.Horizontal && bounds.size.y > Clip.w + 0.01f; } }

    /// <summary>The content position: setting it scrolls the view to that position.</summary>
    public Vector3 Move
    {
        get { return transform.localPosition; }
        set { MoveRelative(value - transform.localPosition); }
    }

    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    public void ResetPosition() { SetDragAmount(0f, 0f, false); }

    /// <summary>Scrolls so the visible region sits at x (0 left .. 1 right), y (0 top .. 1 bottom) of the content.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        Vector4 clip = Clip;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float ox = shouldMoveHorizontally ? Mathf.Lerp(b.min.x + hx, b.max.x - hx, x) : clip.x;
        float oy = shouldMoveVertically ? Mathf.Lerp(b.max.y - hy, b.min.y + hy, y) : clip.y;
        MoveRelative(new Vector3(clip.x - ox, clip.y - oy, 0f));
    }

    /// <summary>No scroll bars are wired here (they come with the prefabs).</summary>
    public void UpdateScrollbars(bool recalculateBounds) { }
}

/// <summary>
/// Empty here, so dragging on a widget that carries it scrolls nothing, whereas NGUI's forwards
/// presses and drags to its scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>
/// Holds only its settings here: children are never moved or wrapped around while scrolling, as
/// NGUI's does.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
}
