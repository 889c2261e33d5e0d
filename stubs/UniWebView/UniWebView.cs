// Stand-in for the UniWebView plugin (UniWebView, UniWebViewMessage, UniWebViewHelper, UniWebViewEdgeInsets): records the URL it is asked to load and reports it loaded in the next frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the web view's settings as plain fields; Load only records the URL, and Update then raises
/// OnLoadComplete as a success, so no page is fetched and the other events are never raised.
/// </summary>
public struct UniWebViewMessage
{
    public string rawMessage;
}

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

public static class UniWebViewHelper
{
    public static int screenWidth { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    /// <summary>Every URL any web view was asked to load, in order.</summary>
    public static readonly List<string> LoadedUrls = new List<string>();

    public string url;
    public bool toolBarHidden;
    public bool showSpinnerWhenLoading;
    public bool visible;
    private bool loading_;

    public void HideToolBar(bool animate)
    {
        toolBarHidden = true;
    }

    public void SetShowSpinnerWhenLoading(bool show)
    {
        showSpinnerWhenLoading = show;
    }

    public void Load()
    {
        lock (LoadedUrls) LoadedUrls.Add(url);
        loading_ = true;
    }

    public void Show()
    {
        visible = true;
    }

    public void Hide()
    {
        visible = false;
    }

    public void Update()
    {
        if (!loading_) return;
        loading_ = false;
        if (OnLoadComplete != null) OnLoadComplete(this, true, null);
    }
}
