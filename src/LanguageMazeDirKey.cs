/// <summary>
/// Direction keys valued 0 to 3; with no null_key, the default value 0 is dialog_dir_forward.
/// </summary>
[System.Serializable]
public enum LanguageMazeDirKey
{
	dialog_dir_forward,
	dialog_dir_back,
	dialog_dir_right,
	dialog_dir_left,
}
