// Server status codes of the war ship inherit/disassembly requests (values as NetStatusCode and WarShipInheritController use).
public enum GameErrorType
{
	InHeritShipHasHighestLevel = NetStatusCode.HAS_HIGHEST_LEVEL_INHERIT,
	InHeritShipNotExists = NetStatusCode.NOT_FIND_RECEIVE_SHIP,
	NotEnoughExp = NetStatusCode.NOT_ENOUGH_WARSHIP_EXP,
	NotEnoughContribute = 1053,
	LowWarshipLevel = NetStatusCode.NOT_ENOUGH_LEVEL_FOR_DISASSEMBLE,
}
