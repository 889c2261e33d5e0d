/*
 * Abstract singleton builder for ship objects: subclasses create friend, player and configured
 * ships and cloth-ship previews, and apply new looks to an existing ShipBehaviour. Callers reach
 * the single instance through GetInstance.
 */
using UnityEngine;

/// <summary>
/// 船工厂
/// </summary>
public abstract class ShipFactory : MonoBehaviour {
    private static ShipFactory instance_;

    public abstract void Init(MiniJson.JsonValue json);

    public abstract ShipBehaviour BuildFriendShip();

    public abstract ShipBehaviour BuildPlayerShip();

    public abstract ShipBehaviour BuildShip(MiniJson.JsonValue shipJson);
    /// <summary>
    /// 进战斗界面使用 (除了entertain)
    /// </summary>
    /// <param name="warshipInfo"></param>
    /// <param name="badgeId">未激活值为0</param>
    /// <param name="level">玩家船只的等级</param>
    /// <returns></returns>
    public abstract ShipBehaviour BuildShip(WarShipInfo warshipInfo, int badgeId = 0, int level = 0, int clothId = 0);

    public abstract ShipBehaviour BuildShipCloth(int clothId, int badgeId);

    /// <summary>
    /// 修改船只外观
    /// </summary>
    /// <param name="shipBeh">更换前的船</param>
    /// <param name="warshipInfo">新的配置</param>
    /// <param name="badgeId"></param>
    public abstract void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int badgeId = 0);

    public abstract void UpdateShipLook(ShipBehaviour shipBeh, WarShipInfo warshipInfo, int logoId, int logoColor, int meshId = 0, int meshColor = 0);

    protected virtual void Awake()
    {
        // A second factory logs an error but still replaces the stored instance, so GetInstance
        // returns the most recently awakened one; subclasses overriding Awake must call this base
        // to register.
        if (instance_)
        {
            BJDebug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public static ShipFactory GetInstance()
    {
        return instance_;
    }
}
