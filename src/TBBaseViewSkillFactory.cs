/*
 * Abstract factory for the visual players of a skill: one per cast, one for a buff's play effect,
 * and a looping buff object, plus an optional PreLoad step that does nothing by default.
 */
using UnityEngine;

public abstract class TBBaseViewSkillFactory
{
  public abstract TBShipSkillPlayer CreateSkillPlayer(SkillInfo skill, GameObject parent, MiniJson.JsonValue shipJson);
  public abstract TBShipSkillPlayer CreateBuffPlayPlayer(SkillInfo skill, GameObject parent);
  public abstract GameObject CreateBuffLoopGo(SkillInfo skill, GameObject parent);


  public virtual void PreLoad(SkillInfo[] skillInfos)
  {

  }

}
