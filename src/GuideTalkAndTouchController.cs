/*
 * Runs one guide step that shows a talk bubble and a bouncing arrow with a pulsing touch icon over
 * a target, and passes clicks back to GuideManager. Create loads the panel prefab and calls Init,
 * which stores the GuideItem, fills the talk and skip labels and sets whether the skip button
 * shows. NextFrame later activates the panel, enables the 3D camera and masks input. It then calls
 * RefreshTouchPos before RefreshTalkPos, because the bubble is placed from the indicator area's
 * final local position. A click on the target ends the current guide action, and the skip button
 * skips all guides.
 */
using UnityEngine;

public class GuideTalkAndTouchController : UIComponent
{
	const string GUI_PATH = "GUI/Guide/GuideTalkAndTouchPanel";

	/// <summary>
	/// Band limits on the indicator area's local y; RefreshTalkPos uses them to move the talk
	/// bubble to the other side of the target.
	/// </summary>
	const float UP_MAX = 200;
	const float DOWN_MAX = -130;
	const float TIME = 1f;
	/// <summary>
	/// Fraction of the arrow's own local offset that it travels toward the indicator centre in each
	/// bounce.
	/// </summary>
	const float MOVE_MUL = 0.4f;

	public Transform talkLabelTrans;
	public Transform skipLabelTrans;

	public Transform indicatorAreaTrans;
	/// <summary>
	/// Indexed by the integer value of GuideItem.IndicatorDirection, so the array order has to
	/// follow that enum.
	/// </summary>
	public GameObject[] indicatorObjs;
	public GameObject touchObj;

	public GameObject obj;

	public GameObject talkObj;

	public GameObject skipObject;

	GuideItem item_;

	public static GuideTalkAndTouchController Create(GuideItem item)
	{
		GameObject obj = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		GuideTalkAndTouchController help = obj.GetComponent<GuideTalkAndTouchController>();
		help.Init(item);
		return help;
	}

	public void RefreshTouchPos()
	{
		GameObject obj = indicatorObjs[(int)item_.GetDirection()];
		NGUITools.SetActive(obj, true);
		Vector3 target = Vector3.one;
		Vector3 temp = obj.transform.localPosition;
		// Each case moves the arrow inward by 40% of its own offset. For example, a LeftUp arrow
		// at (-50, 30) tweens to (-30, 18). Mathf.Abs lets the case alone decide the direction,
		// whatever the signs of the coordinates.
		switch (item_.GetDirection())
		{
			case GuideItem.IndicatorDirection.LeftUp:
				target = new Vector3 (temp.x + Mathf.Abs (temp.x * MOVE_MUL), temp.y - Mathf.Abs (temp.y * MOVE_MUL), temp.z);
			break;

			case GuideItem.IndicatorDirection.RightUp:
				target = new Vector3 (temp.x - Mathf.Abs (temp.x * MOVE_MUL), temp.y - Mathf.Abs (temp.y * MOVE_MUL), temp.z);
			break;

			case GuideItem.IndicatorDirection.RightDown:
				target = new Vector3 (temp.x - Mathf.Abs (temp.x * MOVE_MUL), temp.y + Mathf.Abs (temp.y * MOVE_MUL), temp.z);
			break;

			case GuideItem.IndicatorDirection.LeftDown:
				target = new Vector3 (temp.x + Mathf.Abs (temp.x * MOVE_MUL), temp.y + Mathf.Abs (temp.y * MOVE_MUL), temp.z);
			break;

		}

		// Loops(-1, Yoyo) repeats the tween without end, going back and forth between the start
		// and target positions over TIME seconds per half-cycle.
		Holoville.HOTween.HOTween.To(obj.transform,
		                             TIME,
		                             new Holoville.HOTween.TweenParms().Prop("localPosition", target).Loops(-1, Holoville.HOTween.LoopType.Yoyo).Ease(Holoville.HOTween.EaseType.EaseInOutQuad)).Play();
		// 有坐标
		if (NavigatorManager.GetInstance().HasPos(item_.GetEventId()))
		{
			// A navigator position for this event takes priority and is applied in world space,
			// keeping the area's own z.
			Vector3 pos = NavigatorManager.GetInstance().GetPos(item_.GetEventId());
			Vector3 p = indicatorAreaTrans.position;
			p.x = pos.x;
			p.y = pos.y;
			indicatorAreaTrans.position = p;
		}
		else
		{
			// With no navigator position, the item's configured point is used as local x and y.
			Vector3 p = indicatorAreaTrans.localPosition;
			p.x = item_.GetAPointX();
			p.y = item_.GetAPointY();
			indicatorAreaTrans.localPosition = p;
		}

		NGUITools.SetActive(touchObj.gameObject, true);
		Holoville.HOTween.HOTween.To(touchObj.transform,
		                             TIME,
		                             new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.8f, 0.8f, 0.8f))
		                             .Loops(-1, Holoville.HOTween.LoopType.Yoyo)).Play();
	}

	public void RefreshTalkPos()
	{
		Vector3 temp = indicatorAreaTrans.localPosition;
		Vector3 antipode = talkObj.transform.localPosition;
		// Inside the band just above centre (0 < y < 200), the bubble moves down by 200; for
		// example, y 50 gives -150. Inside the band just below (-130 < y < 0), it moves up by 130;
		// for example, y -30 gives 100. At exactly 0, or outside both bands, the bubble keeps its
		// prefab y.
		if (temp.y > 0 && temp.y < UP_MAX)
		{
			antipode.y = temp.y - UP_MAX;
		}

		if (temp.y > DOWN_MAX && temp.y < 0)
		{
			antipode.y = temp.y - DOWN_MAX;
		}

		talkObj.transform.localPosition = antipode;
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
	}

	public override void NextFrame()
	{
		BJDebug.Log("Enable3DCamera(true)-------------");
		// The panel root is shown and input is masked before the layout methods run, and the touch
		// position is set before the talk position.
		obj.SetActive(true);

		UIManager.GetInstance().Enable3DCamera(true);
		SetIsMaskInput(true);

		RefreshTouchPos();
		RefreshTalkPos();
	}

	public void OnClickObject(GameObject target)
	{
		GuideManager.GetInstance().EndAction();
	}

	public void OnSkipGuide()
	{
		GuideManager.GetInstance().SkipAllGuide();
	}
}
