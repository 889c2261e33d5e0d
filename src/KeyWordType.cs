// First digit of the language keys that are random-name parts (LanguageManager): family name, boy's and girl's first name.
public enum KeyWordType
{
	KW_FN = 1,
	KW_FB = 2,
	KW_FG = 3,
}
