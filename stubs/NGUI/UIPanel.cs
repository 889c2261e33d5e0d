// Stand-in for NGUI: UIPanel (depth, alpha, clipping region), UIDrawCall, UIAnchor, UIRoot.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth;
    public int sortingOrder;
    public int startingRenderQueue = 3000;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector4 mClipRange = new Vector4(0, 0, 300, 200);
    readonly List<UIDrawCall> mDrawCalls = new List<UIDrawCall>();

    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// <summary>The visible region in the panel's space: centre x, y and size z, w.</summary>
    public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }
    public float width { get { return mClipRange.z; } }
    public float height { get { return mClipRange.w; } }

    /// <summary>Nothing is drawn here, so a panel has no draw calls.</summary>
    public List<UIDrawCall> drawCalls { get { return mDrawCalls; } }
    public void SetDirty() { }

    /// <summary>How far the rect min..max must move to sit inside the visible region (a rect larger than the region may cover it).</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        return new Vector3(Constrain(min.x, max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f), Constrain(min.y, max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        float excess = (max - min) - (areaMax - areaMin);
        if (excess > 0) { areaMin -= excess; areaMax += excess; }
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }
}

public class UIDrawCall : MonoBehaviour
{
    public Material baseMaterial;
    public int depthStart;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}

/// <summary>The top of an NGUI hierarchy (screen scaling is not modelled).</summary>
public class UIRoot : MonoBehaviour
{
}
