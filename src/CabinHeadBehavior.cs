/*
 * Sets up the cabin scene header. It swaps in night materials and camera background before 6:00
 * and from 18:00 local time. It shows the friend social box only in peep mode when stealing is
 * friend-restricted, the owner is not a friend and friend-peep mode is off. It writes the player
 * level of the next expansion, or hides the expansion panel.
 */
using System;
using MiniJson;
using UnityEngine;

public class CabinHeadBehavior : MonoBehaviour
{
	public Renderer cloudRenderer;
	public Material cloudNightMat;

	public Renderer skyRenderer;
	public Material skyNightMat;
	public Color nightBgColor;
	public LanguageBasicTextPair expandInfoTxt;
	public GameObject expandInfoObj;

	public GameObject friendSocialBox;

	void Start()
	{
		System.DateTime now = System.DateTime.Now;
		if (6 > now.Hour || now.Hour >= 18)
		{
			cloudRenderer.material = cloudNightMat;
			skyRenderer.material = skyNightMat;
			Camera camera3D = UIManager.GetInstance().camera3D;
			if (camera3D != null)
			{
				camera3D.backgroundColor = nightBgColor;
			}
		}

		if (friendSocialBox != null)
		{
			if (HTSceneManager.GetInstance().isPeepMode)
			{
				if (GlobalConfigManager.FriendOnlyStealAvailable==0 || FriendManager.GetInstance().IsFriend())
				{
					friendSocialBox.SetActive(false);
				}
				else
				{
					if (!FriendManager.GetInstance().IsFriendPeepMode())
					{
						friendSocialBox.SetActive(true);
					}
					else
					{
						friendSocialBox.SetActive(false);
					}
				}
			}
			else
			{
				friendSocialBox.SetActive(false);
			}
		}
		RefreshExpandInfo();
	}

	/// <summary>
	/// Hides the expansion info in friend-peep mode or when FindNextExpand returns -1; otherwise
	/// only updates the text, leaving its visibility unchanged.
	/// </summary>
	public void RefreshExpandInfo()
	{
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			if (expandInfoObj != null)
			{
				expandInfoObj.SetActive(false);
			}
			return;
		}
		int openLevel = PlayerManager.GetInstance().FindNextExpand(PlayerInfo.GetInstance().GetLevel());
		if (openLevel == -1)
		{
			if (expandInfoObj != null)
			{
				expandInfoObj.SetActive(false);
			}
			return;
		}
		expandInfoTxt.Refresh(openLevel.ToString());
	}
}
