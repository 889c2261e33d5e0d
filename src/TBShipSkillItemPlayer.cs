/*
 * Base step of skill playback. Execute sets isFinish_ false, which IsFinish exposes to pollers.
 * Items with the dodge or crit condition only play their sounds when the event dodged or crit,
 * then finish without ExecuteImpl. Other items play sounds only on plain hits, wait delayTime and
 * run ExecuteImpl. Sound coroutines are started on the caster ship, and timed waits scale with the
 * global speed rate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBShipSkillItemPlayer : MonoBehaviour 
{
    public AudioClip[] audioClips = new AudioClip[0];
    public float delayTime;
    public float finishTime;
    public TBSkillItemCastCondition condition;
    public float delayPlayAudio;

    protected TBShipSkillPlayer skillPlayer_;
    protected bool isFinish_ = true;

    public IEnumerator Execute(TBShipSkillPlayer skillPlayer)
    {
        isFinish_ = false;
        skillPlayer_ = skillPlayer;

		TBSkillEvent skillEvent = skillPlayer.GetSkillEvent();
		bool isDodge = skillEvent.IsDodge();
		bool isCrit = skillEvent.IsCrit();

        // Conditional items are sound-only: isFinish_ is set true here so the main branch below is
        // skipped.
        if (condition == TBSkillItemCastCondition.castWhenDodge)
        {
            if (isDodge)
            {
                skillPlayer_.GetCastShip().StartCoroutine(PlaySound(audioClips));
            }
            isFinish_ = true;
        }
        else if (condition == TBSkillItemCastCondition.castWhenCrit)
        {
            if (isCrit)
            {
                skillPlayer_.GetCastShip().StartCoroutine(PlaySound(audioClips));
            }
            isFinish_ = true;
        }
        
        if (!isFinish_)
        {
			// Unconditional items stay silent on crit or dodge but still run their delay and
			// ExecuteImpl.
			if (!isCrit && !isDodge)
			{
				skillPlayer_.GetCastShip().StartCoroutine(PlaySound(audioClips));
			}
			yield return StartCoroutine(WaitForSecondsWithPause(delayTime));
            yield return StartCoroutine(ExecuteImpl(skillPlayer));
            isFinish_ = true;
            yield return 0;
        }
    }
    
    public virtual IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
    {
        yield return 0;
    }

    public virtual bool IsFinish() 
    {
        return isFinish_;
    }
    
    protected IEnumerator WaitForSecondsWithPause(float len)
    {
        // Example: len 1, deltaTime 0.02 and speed rate 2 remove 0.04 per frame, about 25 frames;
        // at rate 0 the time never drops, so the wait holds.
        while(len > 0)
        {
            yield return 1;
            len -= Time.deltaTime * TBMagellanData.GetInstance().GetBridge().GetGlobalSpeedRate();
        }
    }
    
    protected IEnumerator PlaySound(AudioClip[] acs)
    {
        List<AudioClip> sounds = new List<AudioClip>(acs);

        // The delay before any sound uses delayPlayAudio at battle speed.
        yield return skillPlayer_.GetCastShip().StartCoroutine(WaitForSecondsWithPause(delayPlayAudio));
        if (TBBattleContext.GetInstance().IsSoundOn())
        {
            for (int i = 0; i < sounds.Count; i++)
            {
                // Stops starting sounds once the caster ship reference is null or destroyed.
                if (skillPlayer_.GetCastShip() == null)
                {
                    yield break;
                }
                skillPlayer_.GetCastShip().StartCoroutine(PlaySingleSound(sounds[i]));
            }
        }
    }
    
    protected virtual bool CheckNull()
    {
        if (this == null)
        {
            return true;
        }
        if (gameObject == null)
        {
            return true;
        }
        return false;
    }
    
	protected IEnumerator PlaySingleSound(AudioClip sound)
    {
        if (sound != null)
        {
			// Each clip gets its own AudioSource on the caster, removed after the clip's length in
			// scaled time, not battle speed.
			AudioSource audioSource = skillPlayer_.GetCastShip().gameObject.AddComponent<AudioSource>();
			audioSource.clip = sound;
            audioSource.Play();
			yield return new WaitForSeconds(sound.length);
			DestroyImmediate(audioSource);    
        }
        yield return 0;
    }
}
