/*
 * Shows a loading overlay whose spinner appears only after a delay. Create instantiates the prefab
 * and runs Init, which turns on the blocking mask and cuts the delay to almost nothing when a
 * sub-scene is loading. Start then hides the panel by setting its alpha to zero and starts a
 * coroutine. Once lazyShowTime has passed, the coroutine restores the alpha and starts an endless
 * spin. End detaches and destroys the overlay.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Loading mask layer controller.定义场景加在等待的操作遮罩效果
/// </summary>
public class LoadingMaskLayerController : MonoBehaviour {

	/// <summary>
	/// GUI预设资源路径
	/// </summary>
	const string GUI_PATH = "GUI/LoadingMaskLayer";

	/// <summary>
	/// 延迟显示时间
	/// </summary>
	public float lazyShowTime;
	/// <summary>
	/// 转动节点
	/// </summary>
	public Transform indicatorTrans;

	public GameObject maskObj;

	private float originAlpha;

	UIPanel panel_;

	bool isMask_;
	
	/// <summary>
	/// 创建组件
	/// </summary>
	/// <returns>LoadingMaskLayerController</returns>
	public static LoadingMaskLayerController Create()
	{
		GameObject obj = Instantiate(Resources.Load(GUI_PATH) as GameObject) as GameObject;
		LoadingMaskLayerController loadingMaskLayer = obj.GetComponent<LoadingMaskLayerController>();
		loadingMaskLayer.Init();
		return loadingMaskLayer;
	}

	void Start()
	{
		// 隐藏控件
		panel_ = gameObject.GetComponent<UIPanel>();
		// The prefab's alpha is saved here so that ShowIndicator can bring the panel back to it
		// after the delay.
		originAlpha = panel_.alpha;
		panel_.alpha = 0f;
		Vector3 temp = transform.localEulerAngles;
		temp.x = 0;
		transform.localEulerAngles = temp;

		StartCoroutine(DelayFinish());
	}

	public float roatateTime = 3f;

	void Init()
	{
		if (HTSceneManager.GetInstance().IsLoadingSubScene())
		{
			maskObj.SetActive(true);

			// Overrides the inspector delay so the spinner shows almost at once while a sub-scene
			// loads.
			lazyShowTime = 0.01f;
		}
		else
		{
			maskObj.SetActive(false);
		}
	}

	IEnumerator DelayFinish()
	{
		float startTime = Time.realtimeSinceStartup;
		while (true)
		{
			// Checked once per frame against real time, so the delay does not depend on the game's
			// time scale.
			yield return 1;
			// 延迟显示
			if (Time.realtimeSinceStartup - startTime > lazyShowTime)
			{
				ShowIndicator();
				break;
			}
		}
	}

	public void ShowIndicator()
	{
		panel_.alpha = originAlpha;
		// From tweens from a 720-degree z rotation back to the current rotation over roatateTime,
		// restarting each loop. The spinner therefore turns two full circles per cycle at constant
		// speed.
		Holoville.HOTween.HOTween.From(indicatorTrans,
		                             roatateTime,
		                             new Holoville.HOTween.TweenParms()
		                             .Prop("localRotation", new Vector3(0, 0, 720))
		                             .Ease(Holoville.HOTween.EaseType.Linear)
		                             .Loops(-1,Holoville.HOTween.LoopType.Restart)).Play();
	}

	public void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
