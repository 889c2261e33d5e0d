/// <summary>
/// Skill event kinds as TBSkillEvent.GetType reports them: CAST is an actively cast skill.
/// </summary>
public static class SkillEventType
{
	public const TBEventType CAST = TBEventType.skillCast;
}
