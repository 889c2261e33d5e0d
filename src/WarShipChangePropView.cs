/// <summary>
/// Stat panel of the inheritance preview: each stat shows its value after the change and the
/// change itself, e.g. "150(+30)".
/// </summary>
public class WarShipChangePropView : WarShipPropView
{
	private const string CHANGE_FORMAT = "{0} {1}({2}{3})";

	public override void Refresh(WarShipLevelConfig olc, WarShipLevelConfig nlc)
	{
		if (olc == null || nlc == null)
		{
			return;
		}
		base.Refresh(nlc);
		hpTxt.text = Change(olc.GetHp(), nlc.GetHp());
		attackTxt.text = Change(olc.GetAttack(), nlc.GetAttack());
		armorTxt.text = Change(olc.GetArmor(), nlc.GetArmor());
		motionTxt.text = Change(olc.GetMotion(), nlc.GetMotion());
		hitTxt.text = Change(olc.GetHit(), nlc.GetHit());
		dodgeTxt.text = Change(olc.GetDodge(), nlc.GetDodge());
		critTxt.text = Change(olc.GetCritical(), nlc.GetCritical());
		tenacityTxt.text = Change(olc.GetTenacity(), nlc.GetTenacity());
	}

	private string Change(int oldValue, int newValue)
	{
		int diff = newValue - oldValue;
		return string.Format(CHANGE_FORMAT, prefix, newValue, diff >= 0 ? "+" : string.Empty, diff);
	}
}
