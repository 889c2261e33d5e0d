/*
 * Flies one cannon shell from a fort on the casting ship to the target ship along a ballistic arc,
 * then shows an explosion. Create instantiates the prefab and Init takes the caster, the target
 * and the timing from the skill player; Shot then runs the flight coroutine. The flight ends when
 * its time runs out or when the shell's trigger touches the target ship. It then hands Explode to
 * TBMagellanData. Only the first shell of a volley schedules the target's hit reaction, and
 * IsFinish lets the cannon item player wait for every shell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class TBCannonController : MonoBehaviour
{
  public GameObject cannonRifle;
  public float explodeTime = 1f;
  public float fortOffset = 0.05f;
  public Vector3 fortAngle = new Vector3(15, 0 ,0);
  public float explodeUpOffset;

  public GameObject preExplosion;
  public GameObject preBossExplosion;
  public GameObject preDodgeExplosion;

  public Vector3 velocity;
  protected TBShipPerformer from_;
  protected TBShipPerformer to_;
  protected GameObject fort_;

  protected float shotTime_;
  protected float gravityY_;
  protected bool isExplode_;
  protected TBShipSkillPlayer skillPlayer_;

  /// <summary>
  /// Ranges for the random miss offset on a dodge: ±0.5 to 0.8 along x and ±0.2 to 0.3 along z.
  /// </summary>
  protected float dodgeExpoldeMaxX = 0.8f;
  protected float dodgeExpoldeMinX = 0.5f;
  protected float dodgeExpoldeMinZ = 0.2f;
  protected float dodgeExpoldeMaxZ = 0.3f;
  
  public bool isExplosionAtShip = false;

  /// <summary>
  /// The prefab may be inactive; the clone is activated before Init so Shot can start its
  /// coroutine.
  /// </summary>
  public static TBCannonController Create(TBShipSkillPlayer skillPlayer, GameObject preCannon, GameObject fort, float shotTime, float gravityY)
  {
    GameObject go = (GameObject)GameObject.Instantiate(preCannon);
    go.SetActive(true);

    TBCannonController con = go.GetComponent<TBCannonController>();
    con.Init(skillPlayer, fort, shotTime, gravityY);
    return con;
  }
    
  private void Init(TBShipSkillPlayer skillPlayer, GameObject fort, float shotTime, float gravityY)
  {
    skillPlayer_ = skillPlayer;
    fort_ = fort;
    shotTime_ = shotTime;
    gravityY_ = gravityY;
    from_ = skillPlayer_.GetCastShip();
    to_ = skillPlayer_.GetTargetShip();
  }

  public void Shot(bool isFirst = false)
  {
    StartCoroutine(ShotImpl(isFirst));
  }

  /// <summary>
  /// Random.Range with ints excludes the upper bound, so dir is 0 or 1, and 0 is mapped to -1.
  /// </summary>
  protected int GetRandDir()
  {
    int dir = UnityEngine.Random.Range(0, 2);
    if(dir == 0)
    {
      dir = -1;
    }
    return dir;
  }
  private IEnumerator ShotImpl(bool isFirst = false)
  {

    TBSkillEvent skillEvent = skillPlayer_.GetSkillEvent();
    bool isDodge = skillEvent.IsDodge();

    transform.position = fort_.transform.position;
    transform.position += fort_.transform.transform.up * fortOffset;
    transform.eulerAngles = fortAngle;
    
    Vector3 targetPos =to_.transform.position;
    // The aim point sits 0.1 above the target and is moved 0.3 along z toward z = 0 from whichever
    // side the target is on.
    bool isTouku = (targetPos.z < 0);
    float intanceZ = (isTouku) ? 0.3f : -0.3f;
    targetPos = new Vector3(targetPos.x, targetPos.y + 0.1f, targetPos.z + intanceZ);

    float dtcX = 0f;
    float dtcZ = 0f;
    if(isDodge)
    {
      int randDir = GetRandDir();
      dtcX = UnityEngine.Random.Range(dodgeExpoldeMinX, dodgeExpoldeMaxX) * randDir;
      randDir = GetRandDir();
      dtcZ = UnityEngine.Random.Range(dodgeExpoldeMinZ, dodgeExpoldeMaxZ) * randDir;
    }
    // Dodged shots land off the target by the random x/z offsets; other shots use zero offsets.
    targetPos = new Vector3(targetPos.x + dtcX, targetPos.y, targetPos.z + dtcZ);
    Vector3 distance = (targetPos - from_.transform.position);
    Vector2 horizonVec = new Vector2(distance.x, distance.z);
    
    float distanceH = horizonVec.magnitude;
    float distanceV = distance.y + explodeUpOffset;
    
    Vector3 cannonSpeed = Vector3.zero;
    
    // Horizontal speed covers the flat distance in shotTime and is applied along the full
    // direction to the target.
    float horizonSpeed = distanceH / shotTime_;
    cannonSpeed = horizonSpeed * distance.normalized;

    // Solves y(t) = v·t + g·t²/2 = distanceV for v. With shotTime 1, gravityY -2 and distanceV 1,
    // v = 1 + 1 = 2, and the height after 1 s is 2 - 1 = 1.
    float verticalSpeed = - gravityY_ * shotTime_ / 2 + distanceV /shotTime_;
    cannonSpeed += verticalSpeed * Vector3.up;

    CreateRifle(cannonSpeed);
    
    velocity = cannonSpeed;
    float curCountDown = shotTime_;
    
    isExplode_ = false;
    Vector3 rorate = transform.eulerAngles;
    
    float zhijiaobian_x = targetPos.x -from_.transform.position.x;
    float zhijiaobian_z = targetPos.z -from_.transform.position.z;
    float xiebian = Mathf.Sqrt(Mathf.Pow(zhijiaobian_x, 2) + Mathf.Pow(zhijiaobian_z, 2));
    // Asin of the z leg over the flat length gives the heading in degrees, and the sign is chosen
    // by the x side. A target straight along +z gives yaw 180, one along +x gives -90, and one
    // along -x gives 90.
    float Angles = Mathf.Asin(zhijiaobian_z / xiebian) * 180 / Mathf.PI;
    
    float realAngle = (targetPos.x > from_.transform.position.x) ? -Mathf.Abs ( -90f - Angles) : Mathf.Abs ( -90f - Angles);
    rorate.y = realAngle;
    
    bool isShowUnderAttack = false;

    while(true)
    {
      // Waits one frame per step. Every step scales deltaTime by the skill's speed rate, so a
      // faster battle shortens the flight without changing its path.
      yield return 1;
      float speedRate = skillPlayer_.GetSpeedRate();
      velocity +=  gravityY_* Vector3.up * Time.deltaTime * speedRate;
      transform.position += velocity * Time.deltaTime * speedRate;
      
      curCountDown -= Time.deltaTime *speedRate;
      // The shell starts pitching only after 40% of the flight time has passed. With shotTime 1
      // this is once the countdown reaches 0.6 or less, and then pitch grows by velocity.y each
      // frame.
      if(!(curCountDown > shotTime_ - shotTime_*0.4f))
      {
        rorate.x += velocity.y;
      }
      transform.eulerAngles = rorate;

      if(curCountDown < 0)
      {
        isExplode_ = true;
      }

      if(isFirst && isExplode_ && !isShowUnderAttack)
      {
        isShowUnderAttack = true;
        // Started on TBMagellanData rather than this object, so the delayed hit reaction keeps
        // running after Explode deactivates the shell.
        TBMagellanData.GetInstance().StartCoroutine(DelayUnderattack());
      }

      if(isExplode_)
      {
        break;
      }
    }
    TBMagellanData.GetInstance().CannonExplode(gameObject, Explode);
  }

  /// <summary>
  /// The delay is 30% of explodeTime divided by the battle speed rate. The target plays its hit
  /// reaction only if the battle still exists and the target's hp is above zero.
  /// </summary>
  public IEnumerator DelayUnderattack()
  {
    yield return new WaitForSeconds(explodeTime * 0.3f / TBBattleContext.GetInstance().GetSpeedRate());
    TBLogicBattle battle = TBMagellanData.GetInstance().GetBridge().GetBattle();
    if(null == battle)
    {
      yield break;
    }

    TBLogicAgent agent = battle.GetAgent(to_.GetId());
    AgentInfo agentInfo = agent.GetAgentInfo();
    int hp = agentInfo.GetHp();
    if(hp > 0)
    {
      to_.OnUnderattack();
    }
  }

  /// <summary>
  /// True once the flight has ended or the shell has touched the target, not when the explosion
  /// effect is over.
  /// </summary>
  public bool IsFinish()
  {
    return isExplode_;
  }

  private IEnumerator Explode()
  {
    gameObject.SetActive(false);
    bool isBoss = to_.GetShipBehaviour().IsBoss();
    // A boss target takes the boss prefab. A dodged shot takes the dodge prefab if one is set, and
    // a missing choice falls back to preExplosion.
    GameObject preExplodeObj = (isBoss) ? preBossExplosion : preExplosion;

    if(null != preDodgeExplosion)
    {
      bool isDodge = skillPlayer_.GetSkillEvent().IsDodge();
      if(isDodge)
      {
        preExplodeObj = preDodgeExplosion;
      }
    }

    if(null == preExplodeObj)
    {
      preExplodeObj = preExplosion;
    }


    GameObject explodeObj = (GameObject)GameObject.Instantiate(preExplodeObj);
    AdjustTransform(explodeObj, to_.gameObject);
    explodeObj.SetActive(true);
    
    // The explosion is placed at the shell's last position, or at the target ship's origin when
    // isExplosionAtShip is set.
    if(!isExplosionAtShip)
    {
      explodeObj.transform.position = this.transform.position;
    }else 
    {
      explodeObj.transform.position = to_.transform.position;
    }
    // Hides the shell's own renderer, or deactivates each child when the root has no renderer.
    if(gameObject.renderer != null)
    {
      gameObject.renderer.enabled = false;
    }else
    {
      for(int i = 0 ;i <this.transform.childCount ;i++)
      {
        Transform ch = this.transform.GetChild(i);
        ch.gameObject.SetActive(false);
      }
    }
    yield return new WaitForSeconds(explodeTime);
  }
  
  /// <summary>
  /// Hitting the target ship's own object ends the flight early. Other colliders and later contacts
  /// are ignored.
  /// </summary>
  public void OnTriggerEnter(Collider collision)
  {
    if(isExplode_)
    {
      return;
    }

    if(collision.gameObject == to_.GetShipBehaviour().gameObject)
    {
      isExplode_ = true;
      return;
    }
  }

  private void CreateRifle(Vector3 forward)
  {
    if(cannonRifle == null)
    {
      return;
    }
    GameObject go = (GameObject)GameObject.Instantiate(cannonRifle);
    AdjustTransform(go, fort_.gameObject);
    go.transform.forward = forward;
  }

  /// <summary>
  /// Assigning transform.parent keeps the world pose, so the prefab's local position, scale and
  /// rotation are saved and restored to keep them relative to the new parent.
  /// </summary>
  private void AdjustTransform(GameObject shaderObj, GameObject obj)
  {
    Vector3 pos = shaderObj.transform.localPosition;
    Vector3 scale = shaderObj.transform.localScale;
    Quaternion rotation = shaderObj.transform.localRotation;
    shaderObj.transform.parent = obj.transform;
    shaderObj.transform.localPosition = pos;
    shaderObj.transform.localScale = scale;
    shaderObj.transform.localRotation = rotation;
  }
}
