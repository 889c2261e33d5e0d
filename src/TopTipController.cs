/*
 * Shows a banner message on the top UI layer and removes it after a fixed animation. Create loads
 * the prefab from Resources, and Init sets the text and the optional callback. Start attaches the
 * banner to the top layer and runs PlayAnimation. When the tween sequence completes, FinalCallback
 * calls the callback and End destroys the banner. OnDestroy kills a sequence that is still alive.
 */
using UnityEngine;
using System.Collections;
using SystemDelegate;

public class TopTipController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Message/TopTipPanel";

	public Transform labelTrans;
	public Transform bgTrans;
	public Transform targetTrans;
	public Transform endPointTrans;

	private Vector3 originPos_;
	private VoidDelegate callback_;
	private Holoville.HOTween.Sequence action_;

	//注意当你自身作为delegate时不能清空掉引用
	static public TopTipController Create(string content, VoidDelegate callback = null)
	{
		GameObject go = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		TopTipController ctrl = go.GetComponent<TopTipController>();

		ctrl.Init(content, callback);
		return ctrl;
	}

	//注意你在这个delegate里面的操作不能清空或者改变这个变量
	public void Init(string content, VoidDelegate callback)
	{
		NGUIUtility.SetLabelText(content, labelTrans);
		callback_ = callback;
		NGUITools.SetActive(targetTrans.gameObject, false);
	}
	
	public void Start()
	{
		UIManager.GetInstance().CreateTopLayer(transform);
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		// Unity resumes a coroutine that yields a plain value on the next frame, so the target
		// appears one frame later.
		yield return 2;
		NGUITools.SetActive(targetTrans.gameObject, true);

		// The end point's world position is read here as the place the target slides to last.
		originPos_ = endPointTrans.position;
		bgTrans.transform.localScale = new Vector3(1, 0, 1);
		// The sequence grows the background from zero height in 0.5 s and turns the label to the
		// background's rotation in 0.5 s. It then holds for 5 s and moves the target to the end
		// point over 1 s.
		var playAction = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(FinalCallback));
		playAction.Append(Holoville.HOTween.HOTween.To(bgTrans, 0.5f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one)));
		playAction.Append(Holoville.HOTween.HOTween.To(labelTrans, 0.5f, new Holoville.HOTween.TweenParms().Prop("localRotation", bgTrans.localRotation)));
		playAction.AppendInterval(5);
		playAction.Append(Holoville.HOTween.HOTween.To(targetTrans, 1f, new Holoville.HOTween.TweenParms().Prop("position", originPos_)));
		playAction.Play();
		action_ = playAction;

	}

	public void End()
	{
		// Detached first, because Destroy only takes effect at the end of the frame.
		transform.parent = null;
		Destroy(this.gameObject);
		action_ = null;
	}

	//回调也可以不要
	public void FinalCallback()
	{
		if (callback_ != null)
		{
			callback_();
		}
		End();
	}

	/// <summary>
	/// Kills the sequence if the banner is destroyed while the sequence is still referenced.
	/// </summary>
	public void OnDestroy()
	{
		if (action_ != null)
		{
			action_.Kill();
			action_ = null;
		}
	}
}
