/*
 * Share panel built from a Resources prefab: Create instantiates it, and Init shows the captured
 * texture, localized labels and an optional preset message. OnShare encodes the texture as PNG and
 * posts it with the typed text through SocialManager. The panel closes through EndImpl, which ends
 * the UI, unpauses a battle and then runs the callback set by SetCallBack.
 */
using UnityEngine;

public class SocialShareController : UIRootComponent {

    const string GUI_PATH = "GUI/Global/SocialSharePanel";

	public UITexture shareTex_;
	public float texStdHeight_;

	public UIInput input_;

    // facebook share button
	public Transform fShareTrans;
	public UILabel fShareLabel;
	
	private Texture2D tex2D_;

    private SystemDelegate.VoidDelegate callback_ = null;

    public static SocialShareController Create(Texture2D shareTex, string defaultText)
    {
        GameObject prefab = Resources.Load(GUI_PATH) as GameObject;
        GameObject go = Instantiate(prefab) as GameObject;

		// 在这个界面上加载图片
		SocialShareController controller = go.GetComponent<SocialShareController>();
		controller.Init(shareTex, defaultText);

        return controller;
    }
    
    public void Init(Texture2D shareTex, string defaultText)
    {
        shareTex_.mainTexture = shareTex;

		float width = (float)shareTex_.mainTexture.width/shareTex_.mainTexture.height*texStdHeight_;
		tex2D_ = shareTex;
		
		input_.defaultText = LanguageManager.GetInstance().GetText("dialog_social_input_default_notify");
        input_.label.text = LanguageManager.GetInstance().GetText("dialog_social_input_default_notify");
        fShareLabel.text = LanguageManager.GetInstance().GetText("dialog_button_label_share");

        // With no preset text the localized hint stays in the label, dimmed to 0.8 alpha until
        // OnTouchInput restores full opacity.
        if (defaultText == null || defaultText == string.Empty)
        {
            input_.label.alpha = 0.8f;
        }
        else
        {
            input_.text = defaultText;
        }

        fShareTrans.active = true;
        // Centres the share button horizontally, keeping its height and setting z to 1.
        fShareTrans.transform.localPosition = new Vector3(0, fShareTrans.transform.localPosition.y, 1);

    }
	
	public void OnShare(GameObject shareObj)
	{
        // Without a session this only starts login and leaves the panel open for another tap.
        if (!SocialManager.GetInstance().IsLogined())
        {
            SocialManager.GetInstance().Login();
            return;
        }

		byte[] data = tex2D_.EncodeToPNG();
        WWWForm form = new WWWForm();
        form.AddBinaryData("image", data, string.Format("{0}.png", HTUtility.GetStandardFileTime()));
        // Posts the typed text, which is empty if the player typed nothing.
        form.AddField("message", input_.text);
        BJDebug.Log("text is " + input_.label.text);


        // When social is closed nothing is posted, yet the panel still closes.
        if (SessionManager.GetInstance().IsOpenSocial())
        {
            // 直接分享到FaceBook
            SocialManager.GetInstance().PublishWithPic(form);
        }
		EndImpl();
	}

	private void ShareHandle(int sdkType)
	{
        //initSDK
        MobileSDK.InitSDK(sdkType);
        if (!MobileSDK.IsLogined())
        {
            MobileSDK.Login();
            return;
        }
		byte[] data = tex2D_.EncodeToPNG();
		// The PNG is written to a file, and its returned name is shared with the label text rather
		// than input_.text.
		string file_name = HTUtility.WriteBytesToFile(data, "share.png");
		MobileSDK.Share(input_.label.text, file_name);
		EndImpl();
	}
	
	public void OnTouchInput()
	{
		input_.label.alpha = 1.0f;
	}
	
	public void OnClose(GameObject closeObj)
	{
		EndImpl();
	}

    private void EndImpl()
    {
        // With more than two UI components open, a chat component on top gets a plain End and
        // anything else gets EndWithMask; otherwise End is used.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            UIComponent uiCom = UIManager.GetInstance().GetLastUIComponent();
            if(uiCom != null && uiCom.id == "chat")
            {
                End();
            }
            else
            {
                EndWithMask();
            }
        }
        else
        {
            End();
        }
        if (HTSceneManager.GetInstance().GetCurrentScene().GetName() == "OnBattle")
        {
            BattleManager.PauseGame(false);
        }

        // Runs last, after the panel closes and any battle pause ends; SocialController uses it to
        // restore the hidden models.
        if(callback_ != null)
        {
            callback_();
        }
    }

    public void SetCallBack(SystemDelegate.VoidDelegate callback)
    {
        callback_ = callback;
    }
}
