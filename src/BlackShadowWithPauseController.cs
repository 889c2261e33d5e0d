/*
 * Reference-counted black overlay, timed in real time. Each Retain raises the count, resets the
 * shared start time and launches a coroutine. Once pauseTime has passed since the latest Retain,
 * the coroutine releases one reference and hides the overlay when the count reaches zero.
 */
using UnityEngine;
using System.Collections;

public class BlackShadowWithPauseController : MonoBehaviour 
{
    public UISprite blackSprite;

    public float pauseTime = 1.3f;

    private bool isShadowOpen_;
    private bool isTimeScale_;
    private int reference_;
    private float startTime_;

    private void BlackShadowControl(bool value)
    {
        isShadowOpen_ = value;
        blackSprite.gameObject.SetActive(value);
    }

    public void Retain()
    {
        reference_++;
        AssignTime();
        StartCoroutine(DelayRecovery());
    }

    public void Release()
    {
        reference_--;
        if (reference_ <= 0)
        {
            reference_ = 0;
        }
    }

    IEnumerator DelayRecovery()
    {
        isTimeScale_ = true;
        BlackShadowControl(true);

        while (true)
        {
            yield return 1;
            // Real time ignores Time.timeScale. At a speed rate of 3 or more the limit halves; for
            // example, 1.3 s becomes 0.65 s.
            if (Time.realtimeSinceStartup - startTime_ > pauseTime / (TBBattleContext.GetInstance().GetSpeedRate() >= 3 ? 2 : 1))
            {
                break;
            }
        }

        Release();
        if (reference_ == 0)
        {
            BlackShadowControl(false);
        }
        isTimeScale_ = false;
    }

    #region unity callback

    void Awake()
    {
        Release();
    }
    #endregion

    private void AssignTime()
    {
        startTime_ = Time.realtimeSinceStartup;
    }
}
