/*
 * Starts all child item players at once and finishes either after its own finishTime or once every
 * child reports IsFinish, depending on isUseTimeToFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBShipCombineItemPlayer : TBShipSkillItemPlayer
{
  public bool isUseTimeToFinish = true;

  public TBShipSkillItemPlayer[] players = new TBShipSkillItemPlayer[0];
  
  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    foreach(TBShipSkillItemPlayer player in players)
    {
      StartCoroutine(player.Execute(skillPlayer));
    }

    if(isUseTimeToFinish)
    {
      yield return StartCoroutine(WaitForSecondsWithPause(finishTime));
    }else
    {
      // Polls every 0.1 s. With no children it ends at the first check.
      while(true)
      {
        yield return new WaitForSeconds(0.1f);
        bool isFinish = true;
        foreach(TBShipSkillItemPlayer player in players)
        {
          if(!player.IsFinish())
          {
            isFinish = false;
            break;
          }
        }
        if(isFinish)
        {
          yield break;
        }
      }
    }
  }
}
