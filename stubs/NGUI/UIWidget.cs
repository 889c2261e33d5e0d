// Stand-in for NGUI: UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UITexture, UIAtlas, UISpriteData, UIFont.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps widget size, colour, pivot and depth in plain fields and works out corners, alpha and the
/// owning panel from them on each read.
/// </summary>
public class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }

    [SerializeField] protected float mAlpha = 1f;
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
    public Transform cachedTransform { get { return transform; } }

    /// <summary>The first rect above this one.</summary>
    public UIRect parent { get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null; } }

    /// <summary>Nothing is laid out from anchors here (their targets come with the prefabs), so there is no cached state to reset.</summary>
    public void ResetAnchors() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100, mHeight = 100, mDepth;
    [SerializeField] protected Material mMat;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
    public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public virtual Material material { get { return mMat; } set { mMat = value; } }
    /// <summary>The panel that draws it; as in NGUI, the root gets one when there is none above.</summary>
    public UIPanel panel
    {
        get
        {
            UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
            return p != null ? p : transform.root.gameObject.AddComponent<UIPanel>();
        }
    }

    /// <summary>Alpha times the alpha of the panels above it.</summary>
    public float finalAlpha
    {
        get
        {
            // Only the alphas of panels on this object and its ancestors multiply in; parent
            // widgets' alphas are left out, unlike NGUI, where a widget also takes on the alpha of
            // the widgets above it.
            float a = alpha;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (UIPanel p in t.GetComponents<UIPanel>()) a *= p.alpha;
            return a;
        }
    }

    internal Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    /// <summary>The old size-relative-to-scale: the size lives in the transform scale, so this is one.</summary>
    public Vector2 relativeSize { get { return Vector2.one; } }

    /// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
    internal Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0), new Vector3(x0, y1, 0), new Vector3(x1, y1, 0), new Vector3(x1, y0, 0) };
        }
    }

    internal Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    // Geometry is not drawn here: nothing to rebuild.
    public void SetDirty() { }
    public virtual void MarkAsChanged() { }
    /// <summary>
    /// Does nothing here; NGUI's snaps the widget's position to whole pixels.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    public int fontSize = 16;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Overflow overflowMethod = Overflow.ShrinkContent;

    /// <summary>
    /// With ResizeFreely the width becomes the character count times half the font size, with no
    /// font measured, so ten characters at size 16 give 80; NGUI measures the printed text instead.
    /// </summary>
    public string text { get { return mText; } set { mText = value ?? ""; if (overflowMethod == Overflow.ResizeFreely) width = mText.Length * CharWidth; } }
    // Text as shown: ClampContent cuts what does not fit in the width (each character half the font size wide).
    public string processedText { get { return overflowMethod == Overflow.ClampContent ? mText.Substring(0, Mathf.Min(mText.Length, width / CharWidth)) : mText; } }
    int CharWidth { get { return Mathf.Max(1, fontSize / 2); } }
    public int lineWidth { get { return width; } set { width = value; } }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    public Type type = Type.Simple;
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    [SerializeField] string mSpriteName;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(mSpriteName) : null; }
    public override Material material { get { return atlas != null ? atlas.spriteMaterial : base.material; } set { base.material = value; } }

    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp == null || type == Type.Sliced || type == Type.Tiled) return;
        width = sp.width;
        height = sp.height;
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int width, height;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData s in spriteList) if (s.name == name) return s;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement { get; set; }
}
