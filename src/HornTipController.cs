/*
 * Shows a horn message as a top-layer panel that fades in, holds, fades out, runs the caller's
 * callback and destroys itself. Create instantiates the prefab, and Init stores the callback and
 * makes label and background transparent. Start moves the panel to the top layer and calls
 * NextFrame, which sizes the background to the text and starts PlayAnimation. The sequence's
 * completion calls FinalCallback. MessageManager passes ShowTipMsg as that callback, so the next
 * tip follows.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;
using MiniJson;

/// <summary>
/// Horn tip controller.
/// </summary>
public class HornTipController : UIComponent
{
	private const string GUI_PATH = "GUI/Message/HornTipPanel";
	/// <summary>
	/// Padding added to the scaled label height when sizing the background; BACKGROUND_MIN_HEIGHT
	/// is the floor.
	/// </summary>
	private const int BACKGROUND_GAP = 20;
	private const int BACKGROUND_MIN_HEIGHT = 54;

	public UILabel labelSprite;
	public UISprite backgroundSprite;

	private SystemDelegate.VoidDelegate callback_;
	private Sequence action_;

	public static HornTipController Create(string content, SystemDelegate.VoidDelegate callback)
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		HornTipController controller = go.GetComponent<HornTipController>();
		controller.Init(content, callback);

		return controller;
	}

	public void Init(string content, SystemDelegate.VoidDelegate callback)
	{
		callback_ = callback;

		NGUIUtility.SetLabelText(content, labelSprite.transform);
		// Both start invisible so nothing shows until PlayAnimation fades them in.
		labelSprite.alpha = 0f;
		backgroundSprite.alpha = 0f;
	}

    override public void Start()
    {
        Vector3 angle = transform.localEulerAngles;
        angle.x = 0f;
        transform.localEulerAngles = angle;

        UIManager.GetInstance().CreateTopLayer(transform);

        this.NextFrame();
    }

	override public void NextFrame()	
	{
		Vector2 labelSize = labelSprite.relativeSize;
		Vector3 newScale = backgroundSprite.transform.localScale;
		// For example, a label 30 high at scale 1 gives max(30 + 20, 54) = 54, and one 40 high
		// gives 60.
		newScale.y = Mathf.Max(labelSize.y * labelSprite.cachedTransform.localScale.y + BACKGROUND_GAP, BACKGROUND_MIN_HEIGHT);
		backgroundSprite.transform.localScale = newScale;

		StartCoroutine(PlayAnimation());
    }

	public IEnumerator PlayAnimation()
	{
		// Yielding a plain value waits one frame before the tweens are built.
		yield return 2;

        Vector3 localAngle = transform.localEulerAngles;
        localAngle.x = 0f;
        transform.localEulerAngles = localAngle;

		Color labelSpriteColor = labelSprite.color;
		labelSpriteColor.a = 1f;
		HOTween.To(labelSprite, 0.3f, new TweenParms().Prop( "color", labelSpriteColor )).Play();
		HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop( "color", Color.white)).Play();

		// The copied colour is reused with zero alpha as the fade-out target.
		labelSpriteColor.a = 0f;

		Sequence contentAction = new Sequence();
		contentAction.Append(HOTween.To( labelSprite, 0.3f, new TweenParms().Prop( "color", labelSpriteColor )) );
        contentAction.Append(HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));

		// The run is a 5 s hold, then a 0.3 s label fade and a 0.3 s background fade one after the
		// other, so FinalCallback fires after about 5.6 s. The 0.3 s fade-ins run during the hold.
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(FinalCallback));        
		playAction.AppendInterval(5f);
		playAction.Append(contentAction);	
        
		playAction.Play();
		action_ = playAction;
    }

	public void FinalCallback()
    {
        if (callback_ != null)
        {
            callback_.Invoke();
        }
        this.End();
    }

	override public void End()
    {
		// Detaching takes the panel out of its parent at once, since Destroy only takes effect at
		// the end of the frame.
		transform.parent = null;
		UnityEngine.Object.Destroy(gameObject);
		action_ = null;
    }

	public void OnDestroy()
    {
		// End clears action_ first, so this kill only happens when the object is destroyed without
		// going through End; it stops the sequence from completing afterwards.
		if(action_ != null)
		{
			action_.Kill();
			action_ = null;
		}
    }
}
