/*
 * Share button panel: OnFeed grabs a screenshot, and its callback hides the top UI component's 3D
 * models, pauses a battle if one is running and opens the share panel. When that panel closes, its
 * callback RecoverShareStep restores the models and clears the busy flag. Only the first instance
 * registers as UIManager.socialPanel_.
 */
using UnityEngine;
public class SocialController : MonoBehaviour
{
	public GameObject velneVia_icon;
	public GameObject garvofen_icon;
    private UIComponent Model3Dpanel;
    private bool isSharing_ = false;
	// Use this for initialization
	public void Start ()
    {
        garvofen_icon.SetActive(false);
        velneVia_icon.SetActive(true);
        // Hidden on game-view platforms; elsewhere it is shown only when the session has social
        // features open.
        if (GamePlatform.GetInstance().IsGameViewPlatform())
        {
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            NGUITools.SetActive(gameObject, SessionManager.GetInstance().IsOpenSocial());
        }
        if (UIManager.GetInstance().socialPanel_ == null)
        {
            UIManager.GetInstance().socialPanel_ = this;
        }

	}


	
	public void OnFeed() 
	{
        // Ignores taps until RecoverShareStep clears the flag, so only one share flow runs at a
        // time.
        if (isSharing_)
        {
            return;
        }
        isSharing_ = true;
        ScreenshotManager.GetInstance().TakeScreenshot(new CSharpTextureCallbackFun(new SystemDelegate.TexDelegate(TakeScreenshot)));
    }

    private void TakeScreenshot(Texture2D tex)
    {
        SocialShareController shareHandler = null;
       
        // The screenshot is already taken, so the models appear in it; they are hidden only while
        // the panel is open, and the component is kept so the same one is restored.
        Model3Dpanel = UIManager.GetInstance().PeakUIComponent();
        if (Model3Dpanel && Model3Dpanel.Model3DObjs.Length > 0)
        {
            for (int index = 0; index < Model3Dpanel.Model3DObjs.Length; index++)
            {
                NGUITools.SetActive(Model3Dpanel.Model3DObjs[index].gameObject, false);
            }
        }
        if (HTSceneManager.GetInstance().GetCurrentScene().GetName() == "OnBattle")
        {
            shareHandler = SocialShareController.Create(tex, LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_in_battle.ToString()));
            // The pause is lifted in SocialShareController's EndImpl when the panel closes.
            BattleManager.PauseGame(true);
        }
        else
        {
            shareHandler = SocialShareController.Create(tex, LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_in_cabin.ToString()));
        }
        shareHandler.SetCallBack(new SystemDelegate.VoidDelegate(RecoverShareStep));
    }

    public void RecoverShareStep()
    {
        if (Model3Dpanel && Model3Dpanel.Model3DObjs.Length > 0)
        {
            for (int index = 0; index < Model3Dpanel.Model3DObjs.Length; index++)
            {
                NGUITools.SetActive(Model3Dpanel.Model3DObjs[index].gameObject, true);
            }
        }
        isSharing_ = false;
    }
}
