// Stand-in for NGUI: UIButton, UIButtonMessage, UIPlaySound, UISlider, UIScrollBar, UIInput, UIEventListener, UICamera, TweenColor.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>As in NGUI: a button is enabled through its collider (one without a collider takes no touch); set on one
    /// without a collider, it enables itself.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            foreach (Collider c in GetComponents<Collider>()) return c.enabled;
            return false;
        }
        set
        {
            Collider[] cols = GetComponents<Collider>();
            if (cols.Length > 0) cols[0].enabled = value;
            else enabled = value;
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    /// <summary>On a click, calls functionName (with this object as the argument) on the target, or on this object when none.</summary>
    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIPlaySound : MonoBehaviour
{
    public float volume = 1f;
    public float pitch = 1f;
}

public class UISlider : MonoBehaviour
{
    public UIWidget foregroundWidget;
    [SerializeField] float mValue = 1f;

    /// <summary>0..1; a filled foreground sprite shows it as its fill amount.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            mValue = Mathf.Clamp01(value);
            UIBasicSprite fg = foregroundWidget as UIBasicSprite;
            if (fg != null && fg.type == UIBasicSprite.Type.Filled) fg.fillAmount = mValue;
        }
    }
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UISlider
{
    public float scrollValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int characterLimit;
    string mValue = "";
    string mDefaultText;
    bool mInit;

    void Init()
    {
        if (mInit) return;
        mInit = true;
        if (label != null) mDefaultText = label.text;
    }

    /// <summary>The text shown when the value is empty: the label's text as it first was.</summary>
    public string defaultText { get { Init(); return mDefaultText; } set { Init(); mDefaultText = value; UpdateLabel(); } }

    /// <summary>The typed text; the label shows it (or the default text when empty).</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            Init();
            mValue = value ?? "";
            if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
            UpdateLabel();
        }
    }
    public string text { get { return value; } set { this.value = value; } }

    void UpdateLabel()
    {
        if (label != null) label.text = mValue.Length == 0 && mDefaultText != null ? mDefaultText : mValue;
    }

    void Start() { Init(); }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public VectorDelegate onDrag;
    public VoidDelegate onDragEnd;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UICamera : MonoBehaviour
{
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    /// <summary>Where the last touch was (set by the touch screen for each click).</summary>
    public static Vector2 lastTouchPosition;
    public static RaycastHit lastHit;
    public static GameObject selectedObject;
    public static VectorDelegate onDrag;
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float mFactor = 1f;

    protected abstract void OnUpdate(float factor);

    /// <summary>Moves the value from "from" to "to" over the duration, then stops.</summary>
    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
        OnUpdate(mFactor);
        if (mFactor >= 1f) enabled = false;
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = null;
        foreach (T t in go.GetComponents<T>()) comp = t;
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get { foreach (UIWidget w in GetComponents<UIWidget>()) return w.color; return Color.white; }
        set { foreach (UIWidget w in GetComponents<UIWidget>()) w.color = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor, from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.OnUpdate(1f); comp.enabled = false; }
        return comp;
    }
}
