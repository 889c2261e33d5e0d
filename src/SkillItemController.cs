using UnityEngine;

/// <summary>
/// Small skill icon with its level, as shown in member rows; a click opens the skill's detail tip
/// at that level.
/// </summary>
public class SkillItemController : MonoBehaviour
{
	public UISprite icon;
	public UILabel levelLabel;

	private SkillPair skill_;

	public void Refresh(SkillPair skill)
	{
		skill_ = skill;
		NGUIUtility.SafeSetSprite(icon, GlobalConfig.GetSkillImageName(skill.id_));
		NGUIUtility.SafeSetLabelText(levelLabel, skill.level_.ToString());
	}

	/// <summary>
	/// Unknown skills (no config row) open nothing.
	/// </summary>
	public void OnClick()
	{
		if (skill_ == null)
		{
			return;
		}
		SkillInfo info = SkillManager.GetInstance().GetSkillInfo(skill_.id_, Mathf.Max(1, skill_.level_));
		if (info != null)
		{
			SkillManager.GetInstance().ShowSkill(info);
		}
	}
}
