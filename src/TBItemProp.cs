/*
 * Base MonoBehaviour for skill props. CreateProp attaches the requested subclass to a scene object
 * by its type name and binds it to a skill player, and Init then calls RefreshSpeedRate, which
 * subclasses override to follow the battle speed.
 */
using System;
using UnityEngine;

/// <summary>
/// 道具主要都是帧动画 特效等 与body 风格相同
/// </summary>
public class TBItemProp : MonoBehaviour
{
    protected ITBSkillPlayer skillPlayer_;

    public TBItemProp()
    {
    }

    public static TBItemProp CreateProp(ITBSkillPlayer skillPlayer, Type componentType, GameObject mountObj)
    {
        // The component is added by class name, so componentType must be a TBItemProp subclass for
        // the cast to give a usable prop.
        TBItemProp ret = mountObj.AddComponent(componentType.Name) as TBItemProp;
        ret.Init(skillPlayer);
        return ret;
    }

    public virtual void Init(ITBSkillPlayer skillPlayer)
    {
        this.skillPlayer_ = skillPlayer;
        RefreshSpeedRate();
    }

    /// <summary>
    /// 这个道具必须要添加的监听，否则会出错
    /// </summary>
    /// <param name="isAdd"></param>
    protected virtual void ChangeBaseListenerState(bool isAdd) {
        if (isAdd) {
            EventNotificationCenter.GetInstance().AddListener("SPEED_CHANGE_EVENT", RefreshSpeedRate);
        } else {
            EventNotificationCenter.GetInstance().RemoveListener("SPEED_CHANGE_EVENT", RefreshSpeedRate);
        }
    }

    public virtual void RefreshSpeedRate(){
    }
}
