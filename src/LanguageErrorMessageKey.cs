/// <summary>
/// Language keys of error tips; the name is the key (ToString).
/// </summary>
[System.Serializable]
public enum LanguageErrorMessageKey
{
	null_key,
	dialog_friendship_point_not_enough,
}
