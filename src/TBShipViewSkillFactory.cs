/*
 * Builds skill view objects from Resources paths "TBShipBattle/Skill/" + prefix + id, e.g.
 * Skill12, BuffPlay12, BuffLoop12. PreLoad loads all three for each skill and keeps the non-null
 * ones referenced. CreateSkillPlayer falls back to Skill0 only for attack skills, and
 * CreateBuffPlayPlayer has no fallback. Buff loop objects are plain GameObjects, and every create
 * method returns null when no prefab is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBShipViewSkillFactory : TBBaseViewSkillFactory {

    private const string SKILL_PATH = "TBShipBattle/Skill/";
    private const string SKILL_PREFIX = "Skill";
    private const string BUFF_PLAY_PREFIX = "BuffPlay";
    private const string BUFF_LOOP_PREFIX = "BuffLoop";
    private const string DEFAULT_SKILL = "Skill0";
    /// <summary>
    /// Holds references to preloaded prefabs.
    /// </summary>
    private List<GameObject> preLoadObjs = new List<GameObject>();

    public override void PreLoad(SkillInfo[] skillInfos){

        foreach(SkillInfo skillInfo in skillInfos){
            AddToPreLoadList(GetPrefab(SKILL_PREFIX, skillInfo.GetID()));
            AddToPreLoadList(GetPrefab(BUFF_PLAY_PREFIX, skillInfo.GetID()));
            AddToPreLoadList(GetPrefab(BUFF_LOOP_PREFIX, skillInfo.GetID()));
        }
    }

    private void AddToPreLoadList(GameObject go){
        if(go != null){
            preLoadObjs.Add(go);
        }
    }

    public override TBShipSkillPlayer CreateSkillPlayer(SkillInfo skill, GameObject parent, MiniJson.JsonValue shipJson){
        // Skill0 is the default, but non-attack skills drop it, so they get no player if no
        // specific prefab exists.
        GameObject preDefaultObj = Resources.Load(SKILL_PATH + DEFAULT_SKILL) as GameObject;
        if(!skill.IsAttack())
        {
            preDefaultObj = null;
        }
        return CreatePlayerImpl(skill, parent, SKILL_PREFIX, preDefaultObj, shipJson);
    }

    public override TBShipSkillPlayer CreateBuffPlayPlayer(SkillInfo skill, GameObject parent){
        return CreatePlayerImpl(skill, parent, BUFF_PLAY_PREFIX, null, null);
    }

    public override GameObject CreateBuffLoopGo(SkillInfo skill, GameObject parent){
        int skillId = skill.GetID();
        GameObject loopObj = GetPrefab(BUFF_LOOP_PREFIX, skillId);
        if(loopObj != null){
            // The prefab is made inactive so the copy only activates after being parented; the
            // loaded prefab stays inactive.
            loopObj.SetActive(false);
            GameObject go = NGUITools.AddChild(parent, loopObj);
            go.SetActive(true);
            return go;
        }
        return null;
    }

    private GameObject GetPrefab(string prefixStr, int skillId){
        return Resources.Load(GetSkillPath(prefixStr, skillId.ToString())) as GameObject;
    }

    private TBShipSkillPlayer CreatePlayerImpl(SkillInfo skill, GameObject parent, string prefixStr, GameObject preDefaultObj, MiniJson.JsonValue shipJson)
    {
        int skillId = skill.GetID();
        string skillIdStr = skillId.ToString();
        // 有船绑定皮肤
        if (skillId == 0)
        {
            if (shipJson == null || shipJson.IsNull())
            {
                BJDebug.Log("ship json is null");
            }
            else
            {
                int clothId = shipJson.Get("clothId").GetInt();
                int shipId = shipJson.Get("id").GetInt();
                int level = shipJson.Get("level").GetInt();
                if (clothId == 0)
                {
                    skillIdStr = skillIdStr + "_Ship" + shipId.ToString() + "_Level" + level.ToString();
                }
                else
                {
                    skillIdStr = skillIdStr + "_Cloth" + clothId.ToString();
                }
            }
            
        }
        
        
        // Tries the specific name, then the plain id, then preDefaultObj; for id 0 the plain path
        // is Skill0, the same as the default.
        GameObject preBuffObj = Resources.Load(GetSkillPath(prefixStr, skillIdStr)) as GameObject;
        if(preBuffObj == null){
            preBuffObj = Resources.Load(GetSkillPath(prefixStr, skillId.ToString())) as GameObject;
            if(preBuffObj == null){
                preBuffObj = preDefaultObj;
            }
        }

        if (preBuffObj == null)
            return null;
        
        GameObject go = NGUITools.AddChild(parent, preBuffObj);
        // Returns null if the prefab lacks a TBShipSkillPlayer component.
        return go.GetComponent<TBShipSkillPlayer>() as TBShipSkillPlayer;
    }

    private string GetSkillPath(string prefixStr, string skillId){
        return SKILL_PATH + prefixStr + skillId;
    }
}
