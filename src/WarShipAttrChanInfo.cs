/// <summary>
/// How much each stat of a warship changes from one level config to another (new minus old).
/// </summary>
public class WarShipAttrChanInfo
{
	public int hp_;
	public int attack_;
	public int armor_;
	public int motion_;
	public int hit_;
	public int dodge_;
	public int critical_;
	public int tenacity_;

	public void Init(WarShipLevelConfig oldConfig, WarShipLevelConfig newConfig)
	{
		hp_ = newConfig.GetHp() - oldConfig.GetHp();
		attack_ = newConfig.GetAttack() - oldConfig.GetAttack();
		armor_ = newConfig.GetArmor() - oldConfig.GetArmor();
		motion_ = newConfig.GetMotion() - oldConfig.GetMotion();
		hit_ = newConfig.GetHit() - oldConfig.GetHit();
		dodge_ = newConfig.GetDodge() - oldConfig.GetDodge();
		critical_ = newConfig.GetCritical() - oldConfig.GetCritical();
		tenacity_ = newConfig.GetTenacity() - oldConfig.GetTenacity();
	}
}
