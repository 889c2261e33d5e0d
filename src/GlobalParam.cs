/// <summary>
/// Defines twelve integer constants numbered consecutively from 0 to 11, one per discount category;
/// since no two share a value, each one can act as a distinct key or index for a discount kind.
/// </summary>
public class GlobalParam
{
    public const int DISCOUNT_PP_BUY = 0;
    public const int DISCOUNT_STORE = 1;
    public const int DISCOUNT_SAILOR_UPGRADE = 2;
    public const int DISCOUNT_ARENA_BUY = 3;
    public const int DISCOUNT_SLOT_EXCHANGE = 4;
    public const int DISCOUNT_ADVANCE_SHIP_STEP_UP = 5;
    public const int DISCOUNT_BUDO_EXCHANGE = 6;
    public const int DISCOUNT_EQUIP_STRENGTH = 7;
    public const int DISCOUNT_UP_CABIN_COIN = 8;
    public const int DISCOUNT_GVG_SIGN_UP_COIN = 9;
    public const int DISCOUNT_STORY_ADD_EXP = 10;
    public const int DISCOUNT_SOTRY_ADD_SHOP = 11;
};
