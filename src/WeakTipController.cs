// Short text notice on the top layer: shows the text for a while, then closes itself and calls back.
using System.Collections;
using UnityEngine;

public class WeakTipController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Global/WeakTipPanel";
	public const float SHOW_TIME = 1.5f;

	public Transform labelTrans;

	private SystemDelegate.GoDelegate callback_;
	private bool isClosed_;

	public static WeakTipController Create(string content)
	{
		return Create(content, null);
	}

	public static WeakTipController Create(string content, SystemDelegate.GoDelegate callback)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		WeakTipController ctrl = go.GetComponent<WeakTipController>();
		ctrl.Init(content, callback);
		return ctrl;
	}

	public void Init(string content, SystemDelegate.GoDelegate callback)
	{
		callback_ = callback;
		NGUIUtility.SetLabelText(content, labelTrans);
	}

	void Start()
	{
		if (UIManager.HasInstance())
		{
			UIManager.GetInstance().CreateTopLayer(transform);
		}
		StartCoroutine(ShowImpl());
	}

	IEnumerator ShowImpl()
	{
		yield return new WaitForSeconds(SHOW_TIME);
		End();
	}

	// Closes at once; the callback gets this notice's object.
	public void End()
	{
		if (isClosed_) return;
		isClosed_ = true;
		if (callback_ != null) callback_(gameObject);
		transform.parent = null;
		Destroy(gameObject);
	}
}
