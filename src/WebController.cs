/*
 * Shows a URL in a UniWebView panel. Create stores the URL and starts the text loading animation.
 * On NextFrame the web view is created or reused, its events are wired to the handlers here, and
 * the page loads. Update adds one to six dots to the loading label, one step per tick, until
 * OnLoadComplete stops it and shows the view on success. InsetsForScreenOreitation centres the
 * view in an area sized from scaled minimum screen dimensions. OnClose, also reached when the page
 * asks to close, hides and destroys the view and ends the panel.
 */
using UnityEngine;

public class WebController : UIRootComponent
{
    private const string GUI_PATH = "GUI/Init/WebPanel";
	/// <summary>
	/// Subtracted from the scaled minimum size, through the inset formula, to give the visible web
	/// area.
	/// </summary>
	private const int DOUBLE_GAP = 110;
	private const int SCREEN_PORTRAIT_MIN_WIDTH = 640;
	private const int SCREEN_PORTRAIT_MIN_HEIGHT = 960;
	private const int SCREEN_LANDSCAPE_MIN_WIDTH = 960;
	private const int SCREEN_LANDSCAPE_MIN_HEIGHT = 640;
	
	public UILabel loadLab_;
	
	private bool isUpate_ = false;
	private float time_ = 0f;
	
	public UniWebView _webView;
	private string url_;
	/// <summary>
	/// Current dot count for the loading label. It cycles 1 to 6, then resets.
	/// </summary>
	private int updateNum_ = 1;
	
	
	public static WebController Create(string url){
		GameObject obj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH)) as GameObject;
        WebController component = obj.GetComponent<WebController>();
		component.Init(url);
		return component;
    }

    public void Init(string url)
    {
        url_ = url;
		loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading");
		isUpate_ = true;
    }
	
	private void Load(){
		// An existing UniWebView is reused. Handlers are attached only when the component is newly
		// added here.
		_webView = GetComponent<UniWebView>();
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnReceivedMessage += OnReceivedMessage;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
			_webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        }
        _webView.HideToolBar(true);
        _webView.SetShowSpinnerWhenLoading(true);
        _webView.url = url_;
        _webView.Load();
	}

    public override void NextFrame()
    {
		Load();
    }

    public void OnClose()
    {
		if(_webView != null)
		{
			_webView.Hide();
			// Destroy is deferred to the end of the frame, so the unsubscribes after it still
			// reach the live component.
			Destroy(_webView);
			_webView.OnReceivedMessage -= OnReceivedMessage;
            _webView.OnLoadComplete -= OnLoadComplete;
            _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            _webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
			_webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
			_webView = null;
		}
        End();
    }
	
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		// The animation stops and the label hides whether or not loading succeeded. On failure
		// only a log is written, and the view stays hidden.
		isUpate_ = false;
		loadLab_.gameObject.SetActive(false);
        if (success) {
            webView.Show();
        } else {
            BJDebug.Log("Something wrong in webview loading: "+errorMessage);
        }
    }
	
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
        BJDebug.Log(message.rawMessage);
    }

    void OnEvalJavaScriptFinished(UniWebView webView, string result) {
        Debug.Log("js result: " + result);
    }

    private bool OnWebViewShouldClose(UniWebView webView) {
        OnClose();
        if (webView == _webView) {
            _webView = null;
            return true;
        }
        return false;
    }
	
	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		BJDebug.LogCG("Height:"+UniWebViewHelper.screenHeight);
		BJDebug.LogCG("Width:"+UniWebViewHelper.screenWidth);
		
    	if (orientation == UniWebViewOrientation.Portrait) {
			// Inset = (screen − s·min + s·gap) / 2, so the visible width is s·(min − gap). For
			// example, 1280 wide at scale 1: (1280 − 640 + 110) / 2 = 375 per side, leaving 530.
			int width = (int)((UniWebViewHelper.screenWidth - ScreenAdjust.GetInstance().GetScale() * SCREEN_PORTRAIT_MIN_WIDTH + 
							   ScreenAdjust.GetInstance().GetScale() * DOUBLE_GAP)/ 2 );
        
			int height = (int)((UniWebViewHelper.screenHeight - ScreenAdjust.GetInstance().GetScale() * SCREEN_PORTRAIT_MIN_HEIGHT +
								ScreenAdjust.GetInstance().GetScale() * DOUBLE_GAP)/ 2 );
        		
			// Clamped to zero when the screen is smaller than the scaled area, so the view then
			// fills that side.
			width = Mathf.Max(0, width);
			height = Mathf.Max(0, height);
			// Height goes to the first and third arguments, width to the second and fourth.
			return new UniWebViewEdgeInsets(height, width, height, width);
		} else {
			int width = (int)((UniWebViewHelper.screenWidth - ScreenAdjust.GetInstance().GetScale() * SCREEN_LANDSCAPE_MIN_WIDTH + 
								ScreenAdjust.GetInstance().GetScale() * DOUBLE_GAP)/ 2 );
        
			int height = (int)((UniWebViewHelper.screenHeight - ScreenAdjust.GetInstance().GetScale() * SCREEN_LANDSCAPE_MIN_HEIGHT +
								ScreenAdjust.GetInstance().GetScale() * DOUBLE_GAP)/ 2 );
        		
			width = Mathf.Max(0, width);
			height = Mathf.Max(0, height);
			return new UniWebViewEdgeInsets(height, width, height, width);
		}
    }
	
	public void Update(){
		// time_ grows only between ticks and resets after each one, so the label changes about
		// every 0.7 s of frame time.
		if(isUpate_ && time_ > 0.7){
			if(updateNum_ == 1){
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + ".";
				updateNum_++;
			} else if(updateNum_ == 2){
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + "..";
				updateNum_++;
			} else if(updateNum_ == 3){
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + "...";
				updateNum_++;
			} else if(updateNum_ == 4){
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + "....";
				updateNum_++;
			} else if(updateNum_ == 5){
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + ".....";
				updateNum_++;
			} else {
				loadLab_.text = LanguageManager.GetInstance().GetText("dialog_web_loading") + "......";
				// After six dots the cycle restarts from one.
				updateNum_ = 1;
			}
			time_ = 0f;
		}
		else {
			time_ +=Time.deltaTime;
		}
	}
}
