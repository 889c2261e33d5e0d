/*
 * Base panel for sweep popups: on Start it hides the title, the title light and the background,
 * then one frame later pops each of them in with scale tweens. The background grows from 0.8 over
 * 0.1 s and the title from 0.1 over 0.4 s. The light starts 0.1 s after the title and grows from
 * 0.3 over 0.3 s.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class SweepBasic : UIRootComponent
{
	public Transform titleTrans;

	public Transform titleLightTrans;

	public Transform bgTrans;

	public ImageWordsShift wordsShift;

	/// <summary>
	/// All three parts are hidden before the coroutines start, so none of them shows at full scale
	/// during the first frame.
	/// </summary>
	public virtual void Start()
	{
		base.Start();
		NGUITools.SetActive(titleLightTrans.gameObject, false);
		NGUITools.SetActive(titleTrans.gameObject, false);
		NGUITools.SetActive(bgTrans.gameObject, false);
		StartCoroutine(BGScale());
		StartCoroutine(TitleScale());
	}

	private IEnumerator BGScale()
	{
		yield return 1;
		bgTrans.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		NGUITools.SetActive(bgTrans.gameObject, true);
		HOTween.To(bgTrans.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)).Play();
	}

	private void OnScalBgBigOver()
	{
		HOTween.To(bgTrans.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)).Play();
	}

	private IEnumerator TitleScale()
	{
		yield return 1;
		titleTrans.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		NGUITools.SetActive(titleTrans.gameObject, true);
		HOTween.To(titleTrans.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one)).Play();
		yield return new WaitForSeconds(0.1f);
		OnScalLightScale();
	}

	private void OnScalLightScale()
	{
		titleLightTrans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		NGUITools.SetActive(titleLightTrans.gameObject, true);
		HOTween.To(titleLightTrans.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one)).Play();
	}
}
