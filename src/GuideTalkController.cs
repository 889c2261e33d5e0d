/*
 * Shows a guide dialogue step with a speaker portrait and passes its close and skip buttons back
 * to GuideManager. Create loads the panel prefab and runs Init, which fills the text and skip
 * labels, sets the skip button's visibility and picks the portrait. NextFrame later activates the
 * panel, enables the 3D camera and masks input.
 */
using UnityEngine;

public class GuideTalkController : UIComponent
{
	const string GUI_PATH = "GUI/Guide/GuideTalkPanel";

	public Transform talkLabelTrans;
	public Transform skipLabelTrans;
	public GameObject skipObject;

	public GameObject obj;

	public UISprite girlSprite;

	public UISprite magellanSprite;

	GuideItem item_;

	public static GuideTalkController Create(GuideItem item)
	{
		GameObject obj = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		GuideTalkController help = obj.GetComponent<GuideTalkController>();
		help.Init(item);
		return help;
	}

	public void Init(GuideItem item)
	{
		item_ = item;

		NGUIUtility.SetLabelText(item.GetLocalDesc(), talkLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skip_guide"), skipLabelTrans);
		if (GuideManager.GetInstance().DoHideSkipObj())
		{
			skipObject.SetActive(false);
		}
		else
		{
			skipObject.SetActive(true);
		}

		int icon = item_.GetIcon();
		// An icon of 0 shows the girl sprite. Any other value shows the portrait sprite: 1 is
		// replaced by the player's current icon, and other values are used as given.
		if (icon != 0)
		{
			NGUITools.SetActive(girlSprite.gameObject, false);
			NGUITools.SetActive(magellanSprite.gameObject, true);
			// 主角设置为当前icon
			if(icon == 1)
			{
				icon = PlayerInfo.GetInstance().GetIcon();
			}
			
			NGUIUtility.SetPlayerIcon(magellanSprite.transform, icon, false);
		}
		else
		{
			NGUITools.SetActive(girlSprite.gameObject, true);
			NGUITools.SetActive(magellanSprite.gameObject, false);
		}
	}

	public override void NextFrame()
	{
		BJDebug.Log("Enable3DCamera(true)-------------");
		obj.SetActive(true);
		
		UIManager.GetInstance().Enable3DCamera(true);
		SetIsMaskInput(true);
	}

	public void OnClose()
	{
		// Closing the dialogue ends the current guide action, so the manager can move on.
		GuideManager.GetInstance().EndAction();
	}

	public void OnSkipGuide()
	{
		GuideManager.GetInstance().SkipAllGuide();
	}
}
