// Stand-in for NGUI: NGUITools and NGUIMath (helpers the code calls).
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>A new child holding a sprite of the atlas, drawn above the widgets already there.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        int depth = 0;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);
        GameObject child = AddChild(go);
        child.name = "UISprite";
        // Unlike NGUI, which makes the sprite Sliced when its sprite in the atlas has a border,
        // this stub leaves the sprite's default type.
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.depth = depth;
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>Adds to the depth of the panels under go, or of its widgets if it has no panel: 1 for panels, 2 for widgets, 0 for none.</summary>
    public static int AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return 0;
        if (go.GetComponents<UIPanel>().Length > 0)
        {
            foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth += adjustment;
            return 1;
        }
        // Unlike NGUI, which returns 0 here when go has no UIPanel in its parents and otherwise
        // adjusts the widgets and returns 2, this stub needs no parent panel and returns 0 only
        // when go has no widgets.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget w in widgets) w.depth += adjustment;
        return widgets.Length > 0 ? 2 : 0;
    }

    /// <summary>The first T on go or above it (existing components only).</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (T c in t.GetComponents<T>()) return c;
        return null;
    }

    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null) return false;
        for (; child != null; child = child.parent) if (child == parent) return true;
        return false;
    }

    /// <summary>The main camera if it draws that layer, else the first enabled camera that does.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        // NGUI first tries the cameras that carry a UICamera and only then the main camera; this
        // stub goes straight to the main camera.
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & mask) != 0) return cam;
        foreach (Camera c in Camera.allCameras)
            if (c != null && c.enabled && (c.cullingMask & mask) != 0) return c;
        return null;
    }

    /// <summary>"RRGGBB" for the colour codes of label text.</summary>
    public static string EncodeColor(Color c)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", Channel(c.r), Channel(c.g), Channel(c.b));
    }

    static int Channel(float v) { return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255); }
}

public static class NGUIMath
{
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans) { return Calculate(null, trans, false, true); }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return Calculate(trans, trans, false, true); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return Calculate(relativeTo, content, false, true); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive) { return Calculate(relativeTo, content, considerInactive, true); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren) { return Calculate(relativeTo, content, considerInactive, considerChildren); }

    /// <summary>The box around the corners of content's widgets, in relativeTo's space (world space when null).</summary>
    static Bounds Calculate(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
    {
        if (content == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = considerChildren ? content.GetComponentsInChildren<UIWidget>(considerInactive) : content.GetComponents<UIWidget>();
        bool any = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(corner) : corner;
                if (any) b.Encapsulate(p); else { b = new Bounds(p, Vector3.zero); any = true; }
            }
        }
        return b;
    }
}
