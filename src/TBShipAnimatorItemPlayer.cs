/*
 * Plays an attack animation on the casting ship. The item triggers the animator, can set a float
 * parameter (optionally random) and can turn the caster to face the target. Meanwhile a separate
 * timer makes the target react after a delay.
 */
using UnityEngine;
using System.Collections;

public class TBShipAnimatorItemPlayer : TBShipSkillItemPlayer
{
  public string trigger = "attack";
  public bool isRandom = false;
  public string propName = string.Empty;

  public float ftRandomMin = 0;
  public float ftRandomMax = 1f;
  public float ftProperty = 0f;
  public float delayToUnderattack = 1.8f;
  public bool isTurnTo = false;

  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    TBShipPerformer shipPerformer = skillPlayer.GetCastShip();
    // The delayed hit runs on the caster's coroutines, independent of this item's own wait.
    shipPerformer.StartCoroutine(DelayUnderattack(skillPlayer.GetTargetShip()));


    GameObject mountObj = shipPerformer.GetShipAnimator().gameObject;
    // The animator prop lives only for the item's pausable finishTime wait and is destroyed
    // afterwards.
    TBItemProp animatorProp = TBItemProp.CreateProp(skillPlayer, typeof(TBAnimatorProp), mountObj);

    if(!string.IsNullOrEmpty(propName))
    {
      // When isRandom is set, ftProperty is overwritten with a new value from ftRandomMin to
      // ftRandomMax, and the field keeps it afterwards.
      SetPlayParms();
      shipPerformer.GetShipAnimator().SetFloat(propName, ftProperty);
    }
    Aim(skillPlayer);
    shipPerformer.GetShipAnimator().SetTrigger(trigger);
    yield return StartCoroutine( WaitForSecondsWithPause(finishTime));
    Destroy(animatorProp);
  }

  protected void FTRandom(ref float value)
  {
    if(isRandom)
    {
      value = Random.Range(ftRandomMin, ftRandomMax);
    }
  }

  protected void SetPlayParms()
  {
    FTRandom(ref ftProperty);
  }

  /// <summary>
  /// The caster faces the same aim point the cannon uses: 0.1 above the target, moved 0.3 along z
  /// toward z = 0.
  /// </summary>
  protected void Aim(TBShipSkillPlayer skillPlayer)
  {
    if(isTurnTo)
    {
      TBShipPerformer skillTarget = skillPlayer.GetTargetShip();
      Vector3 targetPos = skillTarget.transform.position;
      bool isTouku = (targetPos.z < 0);
      float intanceZ = (isTouku) ? 0.3f : -0.3f;
      targetPos = new Vector3(targetPos.x, targetPos.y + 0.1f, targetPos.z + intanceZ);
      Vector3 distance = (targetPos - skillPlayer.GetCastShip().transform.position);
      skillPlayer.GetCastShip().transform.forward = distance;
    }
  }
  
  /// <summary>
  /// The delay shrinks with battle speed: 1.8 s at speed rate 2 waits 0.9 s.
  /// </summary>
  public IEnumerator DelayUnderattack(TBShipPerformer performer)
  {
    yield return new WaitForSeconds(delayToUnderattack / TBBattleContext.GetInstance().GetSpeedRate());
    BJDebug.LogCR("delayToUnderattack / TBBattleContext.GetInstance().GetSpeedRate() :" + delayToUnderattack / TBBattleContext.GetInstance().GetSpeedRate());
    performer.OnUnderattack();
  }
}
