/*
 * Fires one cannon shell per fort of the casting ship, with attackDelay between shots, and ends
 * only when every shell has finished flying. Each shell is a TBCannonController using the item's
 * finishTime as flight time and baseGravityY as gravity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBShipCannonItemPlayer : TBShipSkillItemPlayer
{
  public GameObject preCannon;
  public float baseGravityY = 0;
  public float attackDelay;
  public int count = 0;

  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    // Stores the skill player for Shot, and lets the caster prepare before the first shell.
    skillPlayer_ = skillPlayer;
    TBShipPerformer target = skillPlayer.GetTargetShip();
    TBShipPerformer cast = skillPlayer.GetCastShip();
    cast.OnPreAttack();
    yield return StartCoroutine(Shot());
  }

  private IEnumerator Shot()
  {
    TBShipPerformer cast = skillPlayer_.GetCastShip();
    GameObject[] fortObjs = cast.GetForts();
    // A count of zero or less means all forts, and any count is clamped to the fort count. The
    // clamped value is written back to the field, so later runs reuse it.
    if(count <= 0)
    {
      count = fortObjs.Length;
    }
    count = Mathf.Min(count, fortObjs.Length);


    List<TBCannonController> cannonList = new List<TBCannonController>(); 
    for(int index = 0; index < count; index ++)
    {
      // With fewer shells than forts, shells alternate between ends of the first count forts. For
      // count 4 of 6 forts the order is 0, 3, 1, 2. With all forts, they fire in order.
      int offset = index /2;
      if(index %2 != 0)
      {
        offset = count -1 - offset;
      }
      
      if(count == fortObjs.Length)
      {
        offset = index;
      }
      GameObject fort = fortObjs[offset];
      if(fort == null)
      {
        // A missing fort is skipped, but the index still advances and its delay still applies.
        continue;
      }
      TBCannonController cannon = TBCannonController.Create(skillPlayer_, preCannon, fort, GetRealShotTime(), GetGravityY());
      // Only the first shell schedules the target's hit reaction.
      cannon.Shot(index == 0);
      cannonList.Add(cannon);
      // The wait between shots scales with speed rate, and there is no wait after the last shell.
      if(index != count - 1)
      {
        yield return new WaitForSeconds(attackDelay / skillPlayer_.GetSpeedRate());
      }
    }
    bool isOver = true;
    while(true)
    {
      // Checks every 0.1 s until each shell reports IsFinish.
      isOver = true;
      foreach(TBCannonController cannon in cannonList)
      {
        if(!cannon.IsFinish())
        {
          isOver = false;
          break;
        }
      }
      yield return new WaitForSeconds(0.1f);

      if(isOver)
      {
        break;
      }
    }
    cannonList.Clear();
  }

  float GetRealShotTime()
  {
    return finishTime;
  }
  
  float GetGravityY()
  {
    return baseGravityY;
  }
}
