/*
 * Runs its child item players in array order, letting each Execute finish before the next starts;
 * an empty array finishes at once.
 */
using UnityEngine;
using System.Collections;

//序列技能选项
public class TBShipSequenceItemPlayer : TBShipSkillItemPlayer
{
	public TBShipSkillItemPlayer[] players = new TBShipSkillItemPlayer[0];
	
	public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
	{
		foreach (TBShipSkillItemPlayer player in players)
		{
            yield return StartCoroutine(player.Execute(skillPlayer));
        }
	}
}
