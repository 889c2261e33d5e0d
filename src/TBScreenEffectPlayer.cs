/*
 * Broadcasts a screen effect on the shared event center when the attack outcome matches
 * executeCondition, or always when executeWhatever is set. It then waits finishTime.
 */
using UnityEngine;
using System.Collections;

public class TBScreenEffectPlayer : TBShipSkillItemPlayer
{
  public ScreenEffect screenEffect;
  public TBSkillItemCastCondition executeCondition = TBSkillItemCastCondition.castWhenCrit;
  public bool executeWhatever= false;
  public float flickerInterval = 0.02f;
  
  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    // Crit and dodge both make the hit non-normal. When both are set, either castWhenCrit or
    // castWhenDodge matches.
    bool normal = true;
    bool isCrit = skillPlayer.GetSkillEvent().IsCrit();
    bool isDodge = skillPlayer.GetSkillEvent().IsDodge();
    if(isCrit || isDodge)
    {
      normal = false;
    }

    bool isExecute = false;
    if(isCrit && executeCondition == TBSkillItemCastCondition.castWhenCrit)
    {
      isExecute = true;
    }else if(isDodge && executeCondition == TBSkillItemCastCondition.castWhenDodge)
    {
      isExecute = true;
    }else if(normal && executeCondition == TBSkillItemCastCondition.castWhenNormal)
    {
      isExecute = true;
    }

    if(isExecute || executeWhatever)
    {
      // Listeners receive the effect, the flicker interval and the duration.
      EventNotificationCenter.GetInstance().Broadcast<ScreenEffect, float, float>("BATTLE_SCREEN_EFFECT", screenEffect, flickerInterval, finishTime);
      yield return new WaitForSeconds(finishTime);
    }
  }
}
