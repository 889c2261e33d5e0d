/*
 * Slides a button bar out by hideOffsetX or back again, fading its labels and background in along
 * the way. isAtSource ensures each direction plays only from the opposite position. IsFinish
 * reports whether the slide tween has completed.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PropBarAnimation : MonoBehaviour
{
	public UILabel[] btnLabels;
	public UISprite btnbackground;
	public float    hideOffsetX;
	public float    outTime;
	public float alphaOutTime;
	public EaseType  easeType;
    public bool     isAtSource = true;
    private bool    isFinish_  = true;

    public IEnumerator PlayAnimation()
    {
        if (isAtSource)
        {
            // PlayAnimImpl returns once the tweens have started, so isAtSource flips before the
            // slide ends. Use IsFinish to wait for the slide itself.
            yield return StartCoroutine (PlayAnimImpl(hideOffsetX));
            isAtSource = false;
        }
        
    }

	public void Finish()
	{
        isFinish_ = true;
	}

    public bool IsFinish()
    {
        return isFinish_;
    }

    private IEnumerator PlayAnimImpl(float offsetX)
    {
        isFinish_ = false;
        Vector3 originPos = transform.localPosition;
        // The target is the current position plus the offset, so repeated plays move relative to
        // wherever the bar is now.
        originPos = new Vector3(originPos.x + offsetX, originPos.y, originPos.z);
        
        foreach(UILabel btnLabel in btnLabels)
        {
            btnLabel.alpha = 0;
        }
        if (btnbackground != null)
        {
            btnbackground.alpha = 0;
        }
        // A yielded number in a Unity coroutine waits one frame, so the zero alpha is rendered
        // before the fade-in tweens start.
        yield return 2;
        foreach(UILabel btnLabel in btnLabels)
        {
            Color c = btnLabel.color;
            c.a = 1;
            HOTween.To(btnLabel, alphaOutTime, new TweenParms().Prop("color", c)).Play();
        }
        
        if (btnbackground != null)
        {
            HOTween.To(btnbackground, alphaOutTime, new TweenParms().Prop("color", new Color(1,1,1,1))).Play();
        }

        // The sequence's OnComplete calls Finish, which sets isFinish_ back to true when the slide
        // ends.
        Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));
        playAction.Append(HOTween.To(transform, outTime, new TweenParms().Prop("localPosition", originPos).Ease(easeType)));
        playAction.Play();


    }


    public IEnumerator PlayRevertAnimation()
    {
        if (!isAtSource)
        {
            yield return StartCoroutine(PlayAnimImpl(-hideOffsetX));
            isAtSource = true;
        }
    }

}
