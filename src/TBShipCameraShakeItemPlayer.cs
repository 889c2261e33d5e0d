/*
 * Shakes the 3D camera rig when the attack outcome matches executeCondition, or always when
 * executeWhatever is set. It returns after one frame without waiting for the shake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TBShipCameraShakeItemPlayer : TBShipSkillItemPlayer
{
  public TBSkillItemCastCondition executeCondition = TBSkillItemCastCondition.castWhenCrit;
  public float shakeDecay = 0.002f;
  public float coefShakeIntensity = 0.3f;
  public bool executeWhatever = false;

  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    // The shake moves the camera's parent object rather than the camera itself.
    GameObject camera3D = CameraManager.GetInstance().camera3D.transform.parent.gameObject;

    bool normal = true;
    // A hit that is both crit and dodge matches castWhenCrit or castWhenDodge; castWhenNormal
    // needs neither.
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
      CameraShake shake = CameraShake.Create(new GameObject("shake"), camera3D, shakeDecay, coefShakeIntensity);
      shake.Execute();
    }
    yield return 0;
  }
}
