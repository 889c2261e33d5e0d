/*
 * Broadcasts damage numbers for a hit. With no eventName, a final item shows the damage still
 * remaining, and a non-final item shows and deducts its showPercent share of the total. With
 * eventName, it broadcasts the full hp offset of that extra event if one exists. It then waits
 * finishTime, and a showPercent of 0 skips the broadcast.
 */
using System.Collections;

//受击技能选项
public class TBShipUnderattackItemPlayer : TBShipSkillItemPlayer
{
    public string eventName;
    public float showPercent = 1.0f;

    //是否是最终伤害，如果是，就显示玩家剩余技能伤害值
    public bool isFinal = true;

    public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
    {
        if (showPercent > 0f)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                int hp;
                if (isFinal)
                {
                    // Whatever non-final items have not already shown.
                    hp = skillPlayer.GetRemainHpOffset();
                }
                else
                {
                    // Truncated toward zero, e.g. offset 105 with showPercent 0.5 gives 52.
                    hp = (int)(skillPlayer.GetSkillEvent().GetHpOffset() * showPercent);
                    skillPlayer.CutDownHp(hp);
                }
                EventNotificationCenter.GetInstance().Broadcast("SKILL_CAST_UI_EVENT", skillPlayer.GetSkillEvent(), hp);
            }
            else
            {
                TBSkillEvent extraEvent = skillPlayer.GetSkillEvent().GetExtra(eventName);
                // A missing extra event skips the broadcast but still waits finishTime.
                if (extraEvent != null)
                {
                    EventNotificationCenter.GetInstance().Broadcast("SKILL_CAST_UI_EVENT", extraEvent, extraEvent.GetHpOffset());
                }
            }
        }
        yield return StartCoroutine(WaitForSecondsWithPause(finishTime));
    }
}
