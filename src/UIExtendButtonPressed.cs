/*
 * Swaps a sprite to a pressed look while it is held, for two separate sprite pairs. Start records
 * the current sprite as the normal one. OnPress switches only when the current sprite belongs to a
 * pair; e.g. pressing while the sprite is originSpriteName shows pressedSprieName. Presses are
 * ignored while the component is disabled.
 */
using UnityEngine;

public class UIExtendButtonPressed : MonoBehaviour {
	
	public UISprite uiSprite;
	
	public string originSpriteName;
	public string pressedSprieName;
	
	public string extendOriginSpriteName;
	public string extendPressedSpriteName;
	
	public string extendSpriteName;
	
	// Use this for initialization
	public void Start () {
	
		originSpriteName = uiSprite.spriteName;
	}
	
	public void OnPress(bool isPressed){
		if(enabled == true){
			if((uiSprite.spriteName == originSpriteName) ||  (uiSprite.spriteName == pressedSprieName) )
			{
				
				NGUIUtility.SetSprite(isPressed ? pressedSprieName: originSpriteName, uiSprite.transform);
			}
			
			// This check runs after the first swap and sees the sprite name that swap may have
			// set.
			if((uiSprite.spriteName == extendOriginSpriteName  )||(uiSprite.spriteName == extendPressedSpriteName) )
			{
				
				NGUIUtility.SetSprite(isPressed ? extendPressedSpriteName: extendOriginSpriteName, uiSprite.transform);
			}
		}
	}
}
