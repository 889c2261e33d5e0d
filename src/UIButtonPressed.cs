/*
 * Shows a pressed sprite while the button is held and puts back the sprite name it had at Start.
 */
using UnityEngine;

public class UIButtonPressed : MonoBehaviour
{
    public UISprite uiSprite;
    public string pressedSprieName;
    public string originSpriteName;

    public void Start()
    {
        // The sprite name present at Start replaces any originSpriteName set in the inspector.
        originSpriteName = uiSprite.spriteName;
    }

    public void OnPress(bool isPressed)
    {
        if(enabled){
            // The UISprite is looked up again on uiSprite's own transform, so the same sprite is
            // changed.
            SetSprite(isPressed ? pressedSprieName : originSpriteName, uiSprite.transform);
        }
    }

    private void SetSprite(string spriteName, Transform parent)
    {
        // This path never makes the sprite pixel-perfect.
        SetSprite(spriteName, parent, false);
    }

    private void SetSprite(string spriteName, Transform parent, bool isMakePerfect)
    {
        UISprite sprite = parent.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.GetAtlasSprite();
        if (isMakePerfect)
        {
            sprite.MakePixelPerfect();
        }
    }
}
