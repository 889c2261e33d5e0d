/*
 * A skill item step that spawns a copy of preEffect on the caster or, for hits, on the target
 * ship. It can aim the copy at the target, attaches particle, animation and animator props, and
 * can make it vanish on collision with the target. It then waits finishTime at battle speed and
 * can hide it afterwards.
 */
using UnityEngine;
using System.Collections;

//特效物体脚本，携带发射攻击方向修正
public class TBShipEffectItemPlayer : TBShipSkillItemPlayer
{
    public GameObject preEffect;
    
    public bool isTurnTo;
    
    //播放结束是否自动隐藏
    public bool finishDisable = false;
    public bool isCollideDisappear = false;
    //判断是否是施法，反之，是受击
    public bool isCast = true;
    
    public override IEnumerator ExecuteImpl(TBShipSkillPlayer skillPlayer)
    {
        //是否是受击
        TBShipPerformer agent = skillPlayer.GetCastShip();
        if(!isCast)
        {
            agent = skillPlayer.GetTargetShip();
        }
        // Deactivating the template makes the copy start inactive, so it only activates after it
        // has been parented.
        preEffect.SetActive(false);
        GameObject effectObj = NGUITools.AddChild(agent.gameObject, preEffect);
        effectObj.SetActive(true);
        
        // Aiming applies only to cast effects; hit effects keep the spawned orientation.
        if(isCast && isTurnTo)
        {
            TBShipPerformer enemyShip = skillPlayer.GetTargetShip();
            Vector3 enemyPos = enemyShip.transform.position;
            bool isTouku = enemyPos.z < 0;
            float intanceZ = isTouku? 0.3f: -0.3f;
			// The aim point is raised 0.1 and shifted 0.3 toward z = 0, e.g. z of -2 becomes -1.7
			// and z of 2 becomes 1.7.
			enemyPos = new Vector3(enemyPos.x, enemyPos.y + 0.1f, enemyPos.z + intanceZ);
			Vector3 dir = enemyPos - agent.transform.position;
			effectObj.transform.forward = dir;
		}

        MountAnimProp(effectObj, skillPlayer);
        
        //添加碰撞监听
        if(isCollideDisappear)
        {
            // Watches for the target ship behaviour's gameObject, not the performer's own
            // gameObject.
            TBShipEffectColliderActon collider = TBShipEffectColliderActon.Create(effectObj, skillPlayer.GetTargetShip().GetShipBehaviour().gameObject);
            
        }
        // finishTime is counted with the global speed rate, so faster battle speed shortens it.
        yield return StartCoroutine(WaitForSecondsWithPause(finishTime));
        
        if (finishDisable)
        {
            effectObj.SetActive(false);
        }
    }
    

    //挂载物体所需的Prop脚本
    protected void MountAnimProp(GameObject effectObj, TBShipSkillPlayer skillPlayer)
    {
        // Each prop is created on the spawned copy and linked to this skill player.
        TBItemProp particleProp = TBItemProp.CreateProp(skillPlayer, typeof(TBParticleProp), effectObj);
        TBItemProp animProp = TBItemProp.CreateProp(skillPlayer, typeof(TBAnimationProp), effectObj);
        TBItemProp animatorProp = TBItemProp.CreateProp(skillPlayer, typeof(TBAnimatorProp), effectObj);
    }
}
