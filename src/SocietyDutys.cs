/// <summary>
/// Guild duty values; only the president (0) and vice presidents (1) may edit, a plain member is 2.
/// </summary>
public enum SocietyDutys
{
	duty_normal_member = 2,
}
