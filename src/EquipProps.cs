/// <summary>
/// String keys naming ship equipment kinds, plus a body model prefix; DEFAULT_SHIP_TYPE joins the
/// body kind with "_1", giving "body_1".
/// </summary>
public class EquipProps
{
	public const string SHIP_KIND_BODY = "body";
	public const string BODY_MODEL_PREFIX = "ship";
	public const string SHIP_KIND_CANNON = "cannon";
	public const string SHIP_KIND_STERN = "stern";
	public const string SHIP_KIND_STATUE = "statue";
	public const string SHIP_KIND_FLAG = "flag";
	public const string SHIP_KIND_SAIL = "sail";

	public const string DEFAULT_SHIP_TYPE = SHIP_KIND_BODY + "_1";
}
