/*
 * Plays exactly one of its child item players, picked with the battle context's shared random
 * source, and waits for that child to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TBRandomItemPlayer : TBShipSkillItemPlayer
{
  public TBShipSkillItemPlayer[] players = new TBShipSkillItemPlayer[0];

  public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
  {
    // With no children it ends at once.
    if(players.Length <= 0)
    {
      yield break;
    }
    int randValue = TBBattleContext.GetInstance().random.Next();
    BJDebug.LogCR("random value is " +  randValue);
    // The index is the random value modulo the child count: value 7 with 3 children plays child 1.
    BJDebug.LogCR("random parent is " + players[randValue%players.Length].name + " seed is :");
    yield return StartCoroutine(players[randValue%players.Length].Execute(skillPlayer));
  }
}
