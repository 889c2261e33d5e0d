/*
 * Detail panel for a sail logo. Create instantiates the prefab, and Init fills in the shared
 * require details and then shows the logo sprite.
 */
using UnityEngine;

public class SailLogoDetailController : RequireDetailController {

    public UISprite logoSprite;

    private SailPartType sailPartType_;

    public static SailLogoDetailController Create(GameObject prePanel, RequireConfig sailRequireConfig, SailPartType sailPartType)
    {
        GameObject go = (GameObject)Instantiate((Object)prePanel);
        SailLogoDetailController panel = go.GetComponent<SailLogoDetailController>();
        panel.Init(sailRequireConfig, sailPartType);
        return panel;
    }

    public void Init(RequireConfig sailRequireConfig, SailPartType sailPartType)
    {
        Init(sailRequireConfig);
        // The sprite name is the part id as text, so id 12 shows sprite "12".
        NGUIUtility.SetSprite(sailPartType.id_.ToString(), logoSprite.transform, false);
        sailPartType_ = sailPartType;
    }
}
