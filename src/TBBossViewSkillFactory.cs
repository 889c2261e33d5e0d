/*
 * Boss skill views: the effect prefab is picked by matching "boss1" to "boss4" in the ship
 * prefab's name and loaded from Resources. Non-attack skills get no player.
 */
using UnityEngine;

public class TBBossViewSkillFactory : TBBaseViewSkillFactory
{
  private const string SKILL_PATH = "TBShipBattle/Skill/";
  private const string DEFAULT_SKILL = "Boss";

  public override TBShipSkillPlayer CreateSkillPlayer(SkillInfo skill, GameObject parent, MiniJson.JsonValue shipJson)
  {
    TBShipPerformer shipPerformer = parent.GetComponent<TBShipPerformer>();
    // Without a performer, a ship behaviour or a matching name, the fallback prefab is "Boss0".
    string skillName = DEFAULT_SKILL + "0";
    int i = 1;
    if(null != shipPerformer)
    {
      ShipBehaviour shipBehaiviour = shipPerformer.GetShipBehaviour();
      if(null != shipBehaiviour )
      {
        // The first match wins. A ship object named "shipboss2" loads "TBShipBattle/Skill/Boss2".
        for(;i<= 4; i++)
        {
          string shipPrefabName = shipBehaiviour.gameObject.name;
          if(shipPrefabName.Contains("boss" + i.ToString()))
          {
            skillName = "" + DEFAULT_SKILL + i;
            break;
          }
        }
      }
    }
    BJDebug.LogCG("skill name is " + skillName);
    GameObject skillPrefab = Resources.Load(SKILL_PATH + skillName) as GameObject;
    // The prefab is loaded before this check, but non-attack skills still return null, so callers
    // must handle a null player.
    if(false == skill.IsAttack())
    {
      skillPrefab = null;
      return null;
    }
    
    GameObject skillGO = NGUITools.AddChild(parent, skillPrefab);
    return skillGO.GetComponent<TBShipSkillPlayer>();
  }
  
  /// <summary>
  /// Buff plays reuse the attack path with no ship JSON, so they too return null for non-attack
  /// skills.
  /// </summary>
  public override TBShipSkillPlayer CreateBuffPlayPlayer(SkillInfo skill, GameObject parent)
  {
    return CreateSkillPlayer(skill,parent, null);
  }
  
  
  public override GameObject CreateBuffLoopGo(SkillInfo skill, GameObject parent)
  {
    return null;
  }

}
