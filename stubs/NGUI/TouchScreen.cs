// Stand-in for the touch screen and the renderer over NGUI: typed clicks (on NGUI's objects and on the 3D scene) and text
// input, and a text dump of the UI.
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public static class TouchScreen
{
    /// <summary>The first active object whose names from a root, joined by '/', give the path.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = (path ?? "").Trim().Trim('/').Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            GameObject g = Match(root.transform, parts, 0);
            if (g != null) return g;
        }
        return null;
    }

    // A part "name#k" is the k-th (from 0) active child of that name, where several share it.
    static GameObject Match(Transform t, string[] parts, int i)
    {
        if (t.name != Name(parts[i]) || !t.gameObject.activeInHierarchy) return null;
        if (i == parts.Length - 1) return t.gameObject;
        int want = Index(parts[i + 1]), seen = 0;
        foreach (Transform c in t)
        {
            if (want >= 0 && (c.name != Name(parts[i + 1]) || !c.gameObject.activeInHierarchy || seen++ != want)) continue;
            GameObject g = Match(c, parts, i + 1);
            if (g != null) return g;
        }
        return null;
    }
    static string Name(string part) { int h = part.LastIndexOf('#'); return h < 0 ? part : part.Substring(0, h); }
    static int Index(string part) { int h = part.LastIndexOf('#'); return h < 0 ? -1 : int.Parse(part.Substring(h + 1)); }

    /// <summary>Touches the object as NGUI would: press, selection, release, click; an object outside NGUI's tree is also
    /// touched in the scene (Tap). Null, or what kept the click out.</summary>
    public static string Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) return "no active object at " + path;
        Collider[] cols = go.GetComponents<Collider>();
        if (cols.Length > 0 && !cols[0].enabled) return "not touchable (collider disabled): " + path;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return "button disabled: " + path;

        UICamera.lastTouchPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        RaycastHit hit = new RaycastHit();
        hit.point = go.transform.position;
        if (cols.Length > 0) hit.collider = cols[0];
        UICamera.lastHit = hit;

        Notify(go, "OnPress", true);
        if (UICamera.selectedObject != go)
        {
            GameObject previous = UICamera.selectedObject;
            UICamera.selectedObject = go;
            if (previous != null) Notify(previous, "OnSelect", false);
            Notify(go, "OnSelect", true);
        }
        Notify(go, "OnPress", false);
        Notify(go, "OnClick", null);
        return InUI(go) ? null : Tap(go, path);
    }

    static bool InUI(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (Component c in t.gameObject.GetComponents<Component>()) if (c is UIRect || c is UIRoot) return true;
        return false;
    }

    // A finger on the object's collider (its own or its first child's): down for a frame, then lifted, which the gesture
    // library reports as a tap. Nothing is drawn, so the screen point is the middle; rays find the collider by the finger.
    static string Tap(GameObject go, string path)
    {
        Collider under = null;
        foreach (Collider c in go.GetComponentsInChildren<Collider>()) if (c.enabled) { under = c; break; }
        if (under == null) return "nothing to touch (no collider): " + path;
        Vector2 at = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Input.Finger(at, TouchPhase.Began, under);
        Engine.Step();
        Input.Finger(at, TouchPhase.Ended, under);
        Gesture.RaiseTap(at);
        return null;
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Types text into the UIInput at the path: selects it and sets its value.</summary>
    public static string Type(string path, string text)
    {
        GameObject go = Find(path);
        if (go == null) return "no active object at " + path;
        UIInput[] inputs = go.GetComponents<UIInput>();
        if (inputs.Length == 0) return "no UIInput at " + path;
        if (UICamera.selectedObject != go)
        {
            GameObject previous = UICamera.selectedObject;
            UICamera.selectedObject = go;
            if (previous != null) Notify(previous, "OnSelect", false);
            Notify(go, "OnSelect", true);
        }
        inputs[0].value = text;
        return null;
    }

    /// <summary>Every active object's path, with what its enabled widgets show.</summary>
    public static void Dump(TextWriter w)
    {
        foreach (GameObject root in Engine.Roots()) Dump(w, root.transform, root.name);
    }

    static void Dump(TextWriter w, Transform t, string path)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy || (go.hideFlags & HideFlags.HideInHierarchy) != 0) return;
        StringBuilder line = new StringBuilder(path);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled) continue;
            if (c is UILabel l) line.Append(" label=\"").Append(Escape(l.text)).Append('"');
            else if (c is UISprite s) line.Append(" sprite=").Append(s.spriteName);
            else if (c is UITexture tx) line.Append(" texture=").Append(tx.mainTexture != null ? tx.mainTexture.name : "none");
            else if (c is UISlider sl) line.Append(" slider=").Append(sl.value.ToString("0.00", CultureInfo.InvariantCulture));
            else if (c is UIInput inp) line.Append(" input=\"").Append(Escape(inp.value)).Append('"');
            if (c is UIWidget wd && wd.finalAlpha < 0.995f) line.Append(" alpha=").Append(wd.finalAlpha.ToString("0.00", CultureInfo.InvariantCulture));
        }
        w.WriteLine(line.ToString());
        foreach (Transform c in t) Dump(w, c, path + "/" + c.name);
    }

    static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\""); }
}
