/*
 * Shares a sailor on social channels. The instance keeps the sailor until the texture callback
 * arrives. It first copies the title from the registered sailor with the same icon. When social is
 * open, it asks for an icon texture and opens a share dialog whose text includes the sailor's
 * name.
 */
using UnityEngine;

public class SailorShareHelper
{
    private SailorInfo rewardSailor_;
    private SailorShareHelper(SailorInfo sailor)
    {
        rewardSailor_ = sailor;
    }

    public static void Share(SailorInfo sailor)
    {
        if (sailor == null)
        {
            return;
        }
        SailorShareHelper helper = new SailorShareHelper(sailor);
        helper.ShareImpl();
    }

    private void ShareImpl()
    {
        // If no registered sailor matches the icon, the sailor keeps its existing title.
        SailorInfo rwSailor = SailorTokenManager.GetInstance().GetSailorByIcon(rewardSailor_.GetIcon());

        if (rwSailor != null) {
            rewardSailor_.SetTitle(rwSailor.GetTitle());
        }

        if (SessionManager.GetInstance().IsOpenSocial())
        {
            // TakeScreenshot runs only as this callback. When social is closed, no dialog appears.
            ScreenshotManager.GetInstance().GetIconTex(rewardSailor_ , new CSharpTextureCallbackFun (new SystemDelegate.TexDelegate (TakeScreenshot)));
        }
    }

    private void TakeScreenshot(Texture2D tex)
    {
        SocialShareController dialog = SocialShareController.Create(tex , string.Format(LanguageManager.GetInstance().GetFBShareText(LanguageSocial.dialog_default_share_sailor_fetch.ToString()) , rewardSailor_.GetName ()));
    }
}
