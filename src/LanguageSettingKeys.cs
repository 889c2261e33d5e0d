/// <summary>
/// The default value 0 selects zh_cn.
/// </summary>
[System.Serializable]
public enum LanguageSettingKeys
{
	zh_cn,		 // cn
	tw,		// taiwan
	en,		// english
}
