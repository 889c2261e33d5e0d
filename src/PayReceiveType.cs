/// <summary>
/// Always is an alias of All, so both equal 0; Finish is 1.
/// </summary>
public enum PayReceiveType
{
	All,
	Finish,
	Always = All,
}
