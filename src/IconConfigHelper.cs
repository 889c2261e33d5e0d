/// <summary>
/// The requirement rules of a player icon: those of RequireConfigHelper, and an icon that needs a
/// sailor can only be used, or bought, by a player who has that sailor.
/// </summary>
public class IconConfigHelper : RequireConfigHelper
{
    public override bool IsPermitUse(RequireConfig config)
    {
        return HasNeededSailor(config) && base.IsPermitUse(config);
    }

    public override bool IsPermitBuy(RequireConfig config)
    {
        return HasNeededSailor(config) && base.IsPermitBuy(config);
    }

    private bool HasNeededSailor(RequireConfig config)
    {
        IconConfig iconConfig = config as IconConfig;
        return iconConfig == null || CheckNeedSailor(iconConfig);
    }

    /// <summary>
    /// True when the icon needs no sailor or the player's ship has the sailor of that icon.
    /// </summary>
    public bool CheckNeedSailor(IconConfig config)
    {
        if (!config.needSailor_)
        {
            return true;
        }
        SailorInfo sailor = SailorTokenManager.GetInstance().GetSailorByIcon(config.id_);
        return PlayerInfo.GetInstance().GetCurShip().HasSailorWithID(sailor.GetID());
    }
}
