// Server status codes of the holiday (Halloween/Christmas) events (the same values as NetStatusCode).
public enum ErrorCode
{
	HalloweenNoKnife = NetStatusCode.HALLOWEEN_HAD_NO_KNIFE,
	HalloweenNoPumpkin = NetStatusCode.HALLOWEEN_HAD_NO_PUMPKIN,
	HalloweenMax = NetStatusCode.HALLOWEEN_HAD_ENOUGTH,
	HolidayIncorrectDate = NetStatusCode.HALLOWEEN_NOT_IN_TIME,
	HalloweenNoEnoughPumpkin = NetStatusCode.CHRISTMAS_MAKE_TREE,
}
