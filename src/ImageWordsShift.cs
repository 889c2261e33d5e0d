/*
 * Re-applies every sprite in the list through NGUIUtility.RefreshSprite and, when
 * isMakePixelPerfect is set, resizes each one to its pixel-perfect size afterwards.
 */
using UnityEngine;

// Refresh Image文本切换，依据语言
[System.Serializable]
public class ImageWordsShift
{
	public UISprite[] imageWordsSprites;
	// 进行像素精确化
	public bool isMakePixelPerfect = false;
	// 是否使用渠道类型
	public bool isUseChannelType = false;

	public void Refresh()
	{
		foreach (UISprite itemSprite in imageWordsSprites)
		{
			ChannelType channelType = (ChannelType)GamePlatform.GetInstance().channelType;
			
			NGUIUtility.RefreshSprite(itemSprite);
			
			if (isMakePixelPerfect)
			{
				itemSprite.MakePixelPerfect();
			}
		}
	}
}
