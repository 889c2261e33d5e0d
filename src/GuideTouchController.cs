/*
 * Runs a guide step that has only a bouncing arrow and a pulsing touch icon over a target, and
 * reports the click to GuideManager. Create loads the prefab and runs Init, which stores the
 * GuideItem and sets the skip button's visibility. All layout, the tweens and the skip label text
 * wait until NextFrame, which also activates the panel, enables the 3D camera and masks input.
 */
using UnityEngine;

public class GuideTouchController : UIComponent
{
	const string GUI_PATH = "GUI/Guide/GuideTouchPanel";

	const float TIME = 1f;
	const float MOVE_MUL = 0.4f;

	public Transform indicatorAreaTrans;
	/// <summary>
	/// Indexed by the integer value of the item's IndicatorDirection, so the order has to match
	/// that enum.
	/// </summary>
	public GameObject[] indicatorObjs;
	public GameObject touchObj;

	public Transform skipLabelTrans;
	public GameObject skipObject;

	public GameObject obj;

	GuideItem item_;

	public static GuideTouchController Create(GuideItem item)
	{
		Debug.Log("GuideTouchController Create");
		GameObject obj = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		GuideTouchController help = obj.GetComponent<GuideTouchController>();
		help.Init(item);
		return help;
	}

	public override void NextFrame()
	{
		Debug.Log("GuideTouchController PostStart");
		obj.SetActive(true);

		UIManager.GetInstance().Enable3DCamera(true);
		SetIsMaskInput(true);

		GameObject indicatorObj = indicatorObjs[(int)item_.GetDirection()];
		NGUITools.SetActive(indicatorObj, true);
		Vector3 target = Vector3.one;
		Vector3 temp = indicatorObj.transform.localPosition;
		// Moves the arrow inward by 40% of its own offset. For example, a RightDown arrow at (60,
		// -40) tweens to (36, -24), and a LeftUp arrow at (-50, 30) tweens to (-30, 18).
		switch (item_.GetDirection())
		{
		case GuideItem.IndicatorDirection.LeftUp:
			target = new Vector3 (temp.x + Mathf.Abs(temp.x * MOVE_MUL), temp.y - Mathf.Abs(temp.y * MOVE_MUL), temp.z);
			break;
			
		case GuideItem.IndicatorDirection.RightUp:
			target = new Vector3 (temp.x - Mathf.Abs(temp.x * MOVE_MUL), temp.y - Mathf.Abs(temp.y * MOVE_MUL), temp.z);
			break;
			
		case GuideItem.IndicatorDirection.RightDown:
			target = new Vector3 (temp.x - Mathf.Abs(temp.x * MOVE_MUL), temp.y + Mathf.Abs(temp.y * MOVE_MUL), temp.z);
			break;
			
		case GuideItem.IndicatorDirection.LeftDown:
			target = new Vector3 (temp.x + Mathf.Abs(temp.x * MOVE_MUL), temp.y + Mathf.Abs(temp.y * MOVE_MUL), temp.z);
			break;
			
		}
		
		// Loops -1 with Yoyo makes the arrow bounce between start and target without end, taking
		// TIME seconds per half-cycle.
		Holoville.HOTween.HOTween.To(indicatorObj.transform,
		                             TIME,
		                             new Holoville.HOTween.TweenParms().Prop("localPosition", target).Loops(-1, Holoville.HOTween.LoopType.Yoyo).Ease(Holoville.HOTween.EaseType.EaseInOutQuad)).Play();
		// A navigator position for this event wins and is set in world space, keeping z. Otherwise
		// the item's own point is written as local x and y.
		if (NavigatorManager.GetInstance().HasPos(item_.GetEventId()))
		{
			Vector3 pos = NavigatorManager.GetInstance().GetPos(item_.GetEventId());
			Vector3 p = indicatorAreaTrans.position;
			p.x = pos.x;
			p.y = pos.y;
			indicatorAreaTrans.position = p;
		}
		else 
		{
			Vector3 p = indicatorAreaTrans.localPosition;
			p.x = item_.GetAPointX();
			p.y = item_.GetAPointY();
			indicatorAreaTrans.localPosition = p;
		}

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skip_guide"), skipLabelTrans);
		
		NGUITools.SetActive(touchObj.gameObject, true);
		// The touch icon scales to 0.8 and back, looping without end, to draw attention to the
		// target.
		Holoville.HOTween.HOTween.To(touchObj.transform,
		                             TIME,
		                             new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.8f, 0.8f, 0.8f))
		                             .Loops(-1, Holoville.HOTween.LoopType.Yoyo)).Play();
	}

	public void Init(GuideItem item)
	{
		item_ = item;

		if (GuideManager.GetInstance().DoHideSkipObj())
		{
			skipObject.SetActive(false);
		}
		else
		{
			skipObject.SetActive(true);
		}
	}

	public void OnClickObject(GameObject target)
	{
		// For event 105, the touch level flag is raised just before EndAction and cleared right
		// after, so it is true only while EndAction runs. For other events, the action simply ends
		// and the flag is cleared.
		if (item_.GetEventId() == 105)
		{
			GuideManager.GetInstance().SetTouchLevel(true);
		}
		GuideManager.GetInstance().EndAction();
		GuideManager.GetInstance().SetTouchLevel(false);

	}

	public void OnSkipGuide()
	{
		GuideManager.GetInstance().SkipAllGuide();
	}
}
