/*
 * Shows a notice panel, loaded from a prefab resource, whose body is HTML drawn by an NGUIHTML
 * child. Awake finds that child, registers the HTMLEngine logger and NGUI device, sets the link
 * styling and puts in a placeholder markup string. NextFrame then calls Init, which sets the
 * localized title and close labels, replaces the markup with SessionManager's notice and resets
 * the scroll view. Link clicks come back to onLinkClicked by name, and OnClose broadcasts
 * "EnterGame" before ending the panel.
 */
using UnityEngine;

public class PublicListPanelController : UIRootComponent {
	//
	// Constants
	// 
	private const string GUI_PATH = "GUI/Init/PublicListPanel";
	
	// Demo string
	private const string demo0 =
		"<p align=center><font face=title size=24><font color=yellow></font>";

    public UIScrollView noticeDragPanel;

    public Transform titleTrans;
    public Transform closeTrans;
    private NGUIHTML html;

    // Use this for initialization
    public void Awake () {
		InitUI();
	}

    public override void Start()
    {
        base.Awake();
    }

    // Create the hwController !
	public static PublicListPanelController Create()
	{
		GameObject gui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        PublicListPanelController controller = gui.GetComponent<PublicListPanelController>();
		
		return controller;
	}
	
	/// <summary>
	/// HtEngine.LinkFunctionName calls this method by name, so renaming it breaks link clicks. The
	/// clicked object's NGUILinkText text goes to SocialManager.GoURL, and an object without that
	/// component is ignored.
	/// </summary>
	internal void onLinkClicked(GameObject senderGo)
	{
		// Parse the linkText to see is there any command to execute
		NGUILinkText link = senderGo.GetComponent<NGUILinkText>();
		if(null != link){

			SocialManager.GetInstance().GoURL(link.linkText);
		}
	}
	
	void InitUI()
	{
		html = GetComponentInChildren<NGUIHTML>();
		// Makes this component the object that onLinkClicked is invoked on.
		html.linkReceiver = this;
		
		// Setup HTMLEngine
		HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.Unity3D.Unity3DLogger());
		HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
		HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtColor.Parse("#FF4444");
		HTMLEngine.HtEngine.LinkPressedFactor = 0.5f;

		HTMLEngine.HtEngine.LinkFunctionName = "onLinkClicked";


        html.html = demo0;


	}

    public override void NextFrame()
    {
        Init();
    }
	
	public void Init () {

        NGUIUtility.SetLabelText ( LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_my_society_notice_page.ToString ()), titleTrans);
        NGUIUtility.SetLabelText( LanguageManager.GetInstance().GetText("dialog_label_i_know" ), closeTrans);

		html.html = SessionManager.GetInstance().GetNotice(); 

      // Runs after the new markup is set so the scroll view returns to its start position for the
      // new content.
      noticeDragPanel.ResetPosition();
	}

    public void OnClose()
    {
        EventNotificationCenter.GetInstance().Broadcast("EnterGame");
        End();
    }
}
