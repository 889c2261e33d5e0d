/*
 * Abstract contract for a ship in the scene: sail recoloring through ShiftTag, an ID string, the
 * sail objects and the left and right cannon objects, a failure animation clip, a settable
 * Animator and a boss check.
 */
using UnityEngine;

/// <summary>
/// 船行为接口
/// </summary>
public abstract class ShipBehaviour : MonoBehaviour {

    /// <summary>
    /// 船身染色
    /// </summary>
    /// <param name="baseTex"></param>
    /// <param name="tex">tex为0时表示换回原色</param>
    public abstract void ShiftTag(Texture baseTex, Texture tex);
    public abstract void SetShipId(string shipId);
    public abstract string GetShipId();
    public abstract SailBehavior[] GetSailObjs();
    public abstract GameObject[] GetLeftCannons();
    public abstract GameObject[] GetRightCannons();
    public abstract AnimationClip GetFailAnim();
    public abstract Animator GetAnimator();
    public abstract void SetAnimator(Animator shipAnimator);
    public abstract bool IsBoss();
}
