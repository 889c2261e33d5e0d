/*
 * Plays a forward clip or its revert clip on anim and remembers the last direction in isRevert_;
 * PlayAnimation ignores a request for the current direction and returns 0, otherwise it returns
 * the played clip's length in seconds.
 */
using UnityEngine;

public class BJPlayU3dAnim : MonoBehaviour 
{
    public Animation anim;
    public AnimationClip revertClip;
    public AnimationClip clip;

    public bool isLoop = false;
    public bool isStartPlay = false;

    public float speed = 1.0f;

    private bool isRevert_ = false;

    void Start()
    {
        if (isStartPlay)
        {
            this.PlayAnimationImpl(isRevert_);
        }
    }

    public bool IsFinish()
    {
        return !anim.IsPlaying(anim.clip.name);
    }

    public bool IsRevert()
    {
        return isRevert_;
    }

    /// <summary>
    /// isRevert_ starts false, so PlayAnimation(false) before anything has played returns 0 and
    /// plays nothing; Start gets past this by calling the Impl directly.
    /// </summary>
    public float PlayAnimation(bool isRevert)
    {
        if(isRevert_ == isRevert)
        {
            return 0.0f;
        }

        return this.PlayAnimationImpl(isRevert);
    }

    public float PlayAnimationImpl(bool isRevert)
    {
        AnimationClip palyClip = isRevert ? revertClip : clip;
        AnimationState state = anim[palyClip.name];

        anim[palyClip.name].speed = speed;

        if (isLoop)
        {
            anim[palyClip.name].wrapMode = WrapMode.Loop;
        }

        anim.Play(palyClip.name);
        isRevert_ = isRevert;

        BJDebug.Log(isRevert + " Play anim " + this.gameObject.name);
        return state.length;
    }

}
