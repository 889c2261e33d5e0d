// Small description bubble shown at a world position on the top layer; it pops in, stays a while, closes itself and calls back.
using System.Collections;
using UnityEngine;
using SystemDelegate;

public class LightTipController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Global/LightTipPanel";
	public const float SHOW_TIME = 2.5f;
	public const float START_ANIM_TIME = 0.2f;

	public Transform labelTrans;
	public Transform targetTrans;

	private VoidDelegate callback_;
	/// <summary>
	/// Start's coroutine reads this flag, so NoStartAnim only has an effect if it is called before
	/// the first Start after Create.
	/// </summary>
	private bool isStartAnim_ = true;
	private bool isClosed_;

	public static LightTipController Create(string content, int fontSize, Vector3 position)
	{
		return Create(content, fontSize, position, null);
	}

	public static LightTipController Create(string content, int fontSize, Vector3 position, VoidDelegate callback)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		LightTipController ctrl = go.GetComponent<LightTipController>();
		ctrl.Init(content, fontSize, position, callback);
		return ctrl;
	}

	public void Init(string content, int fontSize, Vector3 position, VoidDelegate callback)
	{
		callback_ = callback;
		UILabel label = labelTrans.GetComponent<UILabel>();
		label.text = content;
		label.fontSize = fontSize;
		if (UIManager.HasInstance())
		{
			UIManager.GetInstance().CreateTopLayer(transform);
		}
		targetTrans.position = position;
	}

	// Shows the bubble at full size at once.
	public void NoStartAnim()
	{
		isStartAnim_ = false;
	}

	void Start()
	{
		StartCoroutine(ShowImpl());
	}

	IEnumerator ShowImpl()
	{
		if (isStartAnim_)
		{
			// The scale grows linearly from 0 to 1: at t = 0.1 it is 0.5. With the animation, the
			// bubble stays about 2.7 seconds in all.
			for (float t = 0; t < START_ANIM_TIME; t += Time.deltaTime)
			{
				targetTrans.localScale = Vector3.one * (t / START_ANIM_TIME);
				yield return null;
			}
		}
		targetTrans.localScale = Vector3.one;
		yield return new WaitForSeconds(SHOW_TIME);
		End();
	}

	public void End()
	{
		// End can be called from outside and again by the coroutine. This flag keeps the callback
		// to a single call.
		if (isClosed_) return;
		isClosed_ = true;
		if (callback_ != null) callback_();
		// Destroy is deferred to the end of the frame, so the object is detached first and leaves
		// its parent at once.
		transform.parent = null;
		Destroy(gameObject);
	}
}
