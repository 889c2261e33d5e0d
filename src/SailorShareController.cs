/*
 * Builds a shareable sailor card from a prefab loaded from Resources and renders it to an
 * off-screen image. Create instantiates the prefab and calls Init, which fills the labels, star
 * prefab, icon and name from the SailorInfo and from the token manager's entry for the same ID.
 * GetRenderTexture then draws the filled card through this object's camera. It must therefore run
 * after Init.
 */
using UnityEngine;

public class SailorShareController : MonoBehaviour
{
    public int height,width;
    public UILabel nameTxt;
    public Transform iconTrans;
    public GameObject starPointObj;
    public UILabel abilityLabel,abilityTxt;
    public UILabel dreamLabel,dreamTxt;
    public UILabel titleLabel,titleTxt;

    private static string GUI_PATH = "GUI/Global/ShareSailorIcon";

    public static SailorShareController Create(SailorInfo sailorInfo)
    {
        GameObject label = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
        SailorShareController scrip = label.GetComponent<SailorShareController>();
        scrip.Init(sailorInfo);

        return scrip;
    }


    public void Init(SailorInfo sailorInfo)
    {
        // Integer division sets the orthographic half-height, so the camera frames exactly height
        // units vertically. For example, height 300 gives size 150.
        camera.orthographicSize = height / 2;

        abilityLabel.text = LanguageManager.GetInstance().GetText("sailor_card_ability_name");
        dreamLabel.text = LanguageManager.GetInstance().GetText("sailor_card_dream_work_name");
        titleLabel.text = LanguageManager.GetInstance().GetText("sailor_card_title_name");

        GameObject star = HTUtility.BuildPrefab(GlobalConfig.GetSailorStarPrefab(sailorInfo.GetStar()), starPointObj.transform);

        // The icon, name and title come from the token manager's record for this ID. The star
        // count and military value come from the passed SailorInfo.
        NGUIUtility.SetPlayerIcon(iconTrans, SailorTokenManager.GetInstance().GetSailorByID(sailorInfo.GetID()).GetIcon(), false);
        NameIconHelper helper = new NameIconHelper ();
        string name = SailorTokenManager.GetInstance ().GetSailorByID (sailorInfo.GetID ()).GetName ();
        helper.SetName (name, sailorInfo.GetStar (), nameTxt.transform, true);

        abilityTxt.text = sailorInfo.GetMilitary().ToString();
        dreamTxt.text = sailorInfo.GetDreamWorkText();
        titleTxt.text = SailorTokenManager.GetInstance().GetSailorByID(sailorInfo.GetID()).GetLocalTitle();
    }


    public RenderTexture GetRenderTexture()
    {
        // The temporary texture has the screen's size and no depth buffer. It is returned to the
        // caller, who is expected to hand it back with RenderTexture.ReleaseTemporary.
        RenderTexture image = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);

        RenderTexture.active = image;
        this.camera.targetTexture = image;

        this.camera.Render();

        // Detaching the target lets the camera stop drawing into the returned texture.
        this.camera.targetTexture = null;
        RenderTexture.active = null;

        return image;
    }
}
