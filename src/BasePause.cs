/*
 * Abstract MonoBehaviour base holding a close-effect-pause flag for subclasses, with a
 * PauseEffects hook that does nothing unless overridden.
 */
using UnityEngine;
public abstract class BasePause :MonoBehaviour
{
    protected bool isCloseEffectPause_;
    public void OpenEffectPause()
    {
        isCloseEffectPause_ = false;
    }
    public void CloseEffectPause()
    {
        isCloseEffectPause_ = true;
    }
    public bool IsCloseEffectPause()
    {
        return isCloseEffectPause_;
    }
    public virtual void PauseEffects(bool isPause)
    {

    }
}
