/*
 * Fills one row of the battle-stat summary with a source name and eight stat values taken from a
 * BattleInfoCollectType. Create clones a row prefab under a parent and then calls Init, which
 * picks a display format from the type's flags and writes each label. Rate rows divide each stat
 * by ten and add a percent sign. Other rows show the raw integers, wrapped in NGUI colour markup
 * when the type is flagged for special colour.
 */
using UnityEngine;
public class BattleInfoCollectItem : MonoBehaviour {
	
	public UILabel nameLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel armorLabel;
	public UILabel motionLabel;
	public UILabel hitLabel;
	public UILabel dodgeLabel;
	public UILabel criticalLabel;
	public UILabel tenacityLabel;
	
	/// <summary>
	/// Starts as a plain pass-through format, and Init may replace it with the colour or rate
	/// format before any label is written.
	/// </summary>
	private string format_="{0}";
	private static string COLOR_FORMAT = "[e98e3a]{0}[-]";
	private static string RATE_FORMAT = "{0}%";

	public static BattleInfoCollectItem Create(GameObject preItem,GameObject parent,BattleInfoCollectType collectType)
	{
		// The prefab may be an inactive template, so the clone is switched on explicitly.
		GameObject goItem = (GameObject)Instantiate(preItem);
		goItem.SetActive(true);
		NGUIUtility.SetParent(goItem, parent);
		
		BattleInfoCollectItem item = goItem.GetComponent<BattleInfoCollectItem>();
		item.Init(collectType);
		
		return item;
	}

	public void Init(BattleInfoCollectType collectType)
	{
		nameLabel.text = collectType.GetLocalName();
		BattleInfo battleInfo = collectType.GetInfo();
		// The colour format is set first, so a row that is both coloured and a rate ends up with
		// the rate format and loses the colour.
		if(collectType.IsSpecailColor())
		{
			format_ = COLOR_FORMAT;
		}
		if(collectType.IsRate())
		{
			format_ = RATE_FORMAT;
			// Rate values are stored in tenths of a percent, so hp_ 125 becomes 12.5 and shows as
			// "12.5%".
			hpLabel.text = string.Format(format_,((battleInfo.hp_*1.0f)/10f).ToString());
			attackLabel.text = string.Format(format_,((battleInfo.attack_*1.0f)/10f).ToString());
			armorLabel.text = string.Format(format_,((battleInfo.armor_*1.0f)/10f).ToString());
			motionLabel.text = string.Format(format_,((battleInfo.motion_*1.0f)/10f).ToString());
			hitLabel.text = string.Format(format_,((battleInfo.hit_*1.0f)/10f).ToString());
			dodgeLabel.text = string.Format(format_,((battleInfo.dodge_*1.0f)/10f).ToString());
			criticalLabel.text = string.Format(format_,((battleInfo.critical_*1.0f)/10f).ToString());
			tenacityLabel.text = string.Format(format_,((battleInfo.tenacity_*1.0f)/10f).ToString());
			// Returning here keeps the integer branch below from overwriting the rate text.
			return;
		}
		// With the colour format, an hp_ of 1234 shows as "[e98e3a]1234[-]".
		hpLabel.text = string.Format(format_,battleInfo.hp_.ToString());
		attackLabel.text = string.Format(format_,battleInfo.attack_.ToString());
		armorLabel.text = string.Format(format_,battleInfo.armor_.ToString());
		motionLabel.text = string.Format(format_,battleInfo.motion_.ToString());
		hitLabel.text = string.Format(format_,battleInfo.hit_.ToString());
		dodgeLabel.text = string.Format(format_,battleInfo.dodge_.ToString());
		criticalLabel.text = string.Format(format_,battleInfo.critical_.ToString());
		tenacityLabel.text = string.Format(format_,battleInfo.tenacity_.ToString());
		
		
	}
}
