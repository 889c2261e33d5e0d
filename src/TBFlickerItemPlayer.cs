/*
 * A skill item that flickers the camera view between the normal 3D camera and a flicker camera,
 * but only when the attack's outcome matches executeCondition. It then waits the item's
 * finishTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TBFlickerItemPlayer : TBShipSkillItemPlayer
{
  public float flickerInterval_ = 1f;
  public TBSkillItemCastCondition executeCondition = TBSkillItemCastCondition.castWhenCrit;

  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    Camera normalCamera = CameraManager.GetInstance().camera3D;
    Camera flickerCamera = CameraManager.GetInstance().flickerCamera;

    bool normal = true;
    // A hit that is both crit and dodge matches castWhenCrit or castWhenDodge. castWhenNormal
    // matches only a hit that is neither.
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

    if(isExecute)
    {
      // A new GameObject carries the flicker for finishTime, switching cameras every
      // flickerInterval_.
      CameraFlicker.Create(new GameObject("flicker"), flickerCamera, normalCamera, flickerInterval_, finishTime).Execute();  
      yield return new WaitForSeconds(finishTime);
    }


  }
}
