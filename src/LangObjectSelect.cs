/*
 * At the end of the first frame, activates the object of every item whose langId equals the app
 * language from GamePlatform, and deactivates all the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LangObjectSelect : MonoBehaviour 
{

	[System.Serializable]
	public class LangSelectItem
	{
		public SystemLanguage langId;
		public GameObject obj;
	}
	
	public LangSelectItem[] items = new LangSelectItem[0];

	private void Awake()
	{
		StartCoroutine (WaitFrame());
	}

	IEnumerator WaitFrame()
	{
		yield return new WaitForEndOfFrame();
		foreach(LangSelectItem item in items)
		{
			if(GamePlatform.GetInstance().GetAppLanguage() == item.langId)
			{
				item.obj.SetActive(true);
			}
			else
			{
				item.obj.SetActive(false);
			}
		}
	}
}
