/*
 * Starts every child item player in parallel and returns after one frame without waiting for any
 * of them; the children keep running on this component's coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TBShipDelayItemPlayer : TBShipSkillItemPlayer
{
  public TBShipSkillItemPlayer[] players = new TBShipSkillItemPlayer[0];
  
  
  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    foreach(TBShipSkillItemPlayer player in players)
    {
      StartCoroutine(player.Execute(skillPlayer));
    }
    yield return 0;
  }
}
