/*
 * Plays an intro story sequence: a localized list of timed text lines is faded in and out while a
 * panel scrolls sideways, then the game moves to the ship scene. Awake loads the lines, lines the
 * panel up with the start point and starts the script coroutine. Update scrolls the panel once the
 * coroutine has set isStart. The exit fades and changes scene once finishCount reaches 2, which
 * happens either when both the text list and the scroll have finished or after one click.
 */
using UnityEngine;
using System.Collections;
using MiniJson;
using Holoville.HOTween;

public class PlotController : MonoBehaviour {

	private const string CONFIG_PREFIX_NAME = "GameConfigPlot";
	public GameObject startPointObj;
	public GameObject endPointObj;
	public GameObject clickObj;
	public GameObject plotOffset;
	public GameObject endPlotPointObj;

	public float moveSpeed;
	public UILabel scriptLabel;
	public UILabel timeLabel;
	public LanguageBasicTextPair skipLabel;

	public float fadeTime = 0.05f;

	public float scriptRelY = 0.062f;

	public float reelShowTime = 1f;
	public float reelFadeTime = 1f;

	public PlotConfig[] scripts;

	private int finishCount = 0;
	private bool isMoveFinish = false;
	private UIPanel plotPanel;

	private bool isStart = false;

	// Use this for initialization
	void Awake () {

		// When the config has no lines or fails to load, scripts keeps whatever array was
		// serialized in the inspector.
		Init ();

		Vector3 pos = plotOffset.transform.position;
		pos.x = startPointObj.transform.position.x;
		plotOffset.transform.position = pos;

		BJDebug.Log("plot pos is "+plotOffset.transform.localPosition.x); 

		StartCoroutine (StartScript ());

		// The skip hint pulses its alpha between 1 and 0 each second, forever, using a yoyo loop.
		HOTween.To(skipLabel.label,1,new TweenParms().Prop("alpha",0).Loops(-1,LoopType.Yoyo)).Play();

		UIEventListener.Get (clickObj).onClick = OnFinish;

		skipLabel.Refresh ();
	}

	void Init()
	{
		try{
			// The config name is the prefix plus the current language suffix, so each language has
			// its own file holding a "root" array of lines.
			var json = HTUtility.LoadJsonConfig(CONFIG_PREFIX_NAME+ LanguageManager.GetInstance().GetLanguageSuffix()).Get("root");
			if (json==null||json.IsNull()||json.GetLength()<=0 )
				return;
			scripts = new PlotConfig[json.GetLength()];
			for (int i=0;i< json.GetLength();i++)
			{
				PlotConfig _info = new PlotConfig();
				_info.Init(json.Get(i));
				scripts[i] = _info;
			}
		}
		catch (System.Exception e)
		{
			BJDebug.Log("Exception"+e.ToString());
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (!isStart)
			return;

		timeLabel.text = Time.time.ToString ();

		Vector3 endPlotPos = endPlotPointObj.transform.position;
		Vector3 endPoint = endPointObj.transform.position;
		// Scrolling stops when endPlotPointObj's world x reaches or passes endPointObj's x. This
		// counts as one of the two finish events, and isMoveFinish keeps it from being counted
		// again.
		if (!isMoveFinish &&  endPlotPos.x <= endPoint.x)
		{
			isMoveFinish = true;
			finishCheck();
			return;
		}
		if (isMoveFinish)
			return;

		Vector3 temp = plotOffset.transform.localPosition;
		temp.x += moveSpeed*Time.deltaTime;
		plotOffset.transform.localPosition = temp;

	
	}

	IEnumerator StartScript()
	{
		plotPanel = plotOffset.GetComponent<UIPanel>();
		plotPanel.alpha = 0;

		yield return new WaitForSeconds (1);
		HOTween.To (plotPanel, reelShowTime, new TweenParms ().Prop ("alpha", 1)).Play ();

		isStart = true;
		// Each line fades in over fadeTime, stays for showTime and fades out, and the loop then
		// waits stopTime minus fadeTime. With showTime 3, stopTime 2 and fadeTime 0.05, one line
		// takes 4.95 seconds.
		foreach (PlotConfig _info in scripts)
		{
			// On screens taller than 640 standard units, the text anchor is moved to the
			// scriptRelY offset.
			if (UIManager.GetInstance().GetCurStdHeight() > 640)
			{
				UIAnchor anchor = scriptLabel.transform.gameObject.GetComponent<UIAnchor>();
				anchor.relativeOffset.y = scriptRelY;
			}
			scriptLabel.alpha = 0;
			scriptLabel.text = _info.script;

			HOTween.To(scriptLabel,fadeTime,new TweenParms().Prop("alpha",1)).Play();
			yield return new WaitForSeconds(_info.showTime);

			HOTween.To(scriptLabel,fadeTime,new TweenParms().Prop("alpha",0)).Play();
			yield return new WaitForSeconds(_info.stopTime-fadeTime);
		}

		finishCheck ();

	}

	void OnFinish(GameObject go)
	{
		// A click adds one here and one more in finishCheck, so a click alone reaches the
		// threshold of 2.
		finishCount++;
		finishCheck ();
	}

	void finishCheck()
	{
		finishCount++;
		if (finishCount >= 2)
		{
			scriptLabel.gameObject.SetActive(false);
			StartCoroutine(DelayToOut());
			// The panel fade and the DelayToOut wait both use reelFadeTime, so the scene changes
			// when the fade ends.
			HOTween.To (plotPanel, reelFadeTime, new TweenParms ().Prop ("alpha", 0)).Play ();
		}
	}

	IEnumerator DelayToOut()
	{
		yield return new WaitForSeconds (reelFadeTime);
		GameManager.GetInstance ().SceneToShipOutSide ();
	}
}

/// <summary>
/// One timed line of the intro, read from JSON or set in the inspector. The script text has
/// JavaScript-style escapes removed.
/// </summary>
[System.Serializable]
public class PlotConfig
{
	public float showTime;
	public string script;
	public float stopTime;

	public void Init(MiniJson.JsonValue json)
	{
		showTime = json.Get ("showTime").GetFloat ();
		script = MiniJson.JsonUtility.UnEscapeJavascriptString(json.Get ("script").GetString ());
		stopTime = json.Get ("stopTime").GetFloat ();
	}
}
