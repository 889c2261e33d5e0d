/*
 * Text pair keyed by a sailor enum; null_key means empty, and the enum name gives the key string.
 */
using System;

[Serializable]
public class LanguageSailorKeyTextPair : LanguageTextPair 
{
	public LanguageSailorKey sailorKey;

    protected override bool CheckNull()
    {
        return sailorKey == LanguageSailorKey.null_key;
    }

    public override string GetKeyStr()
    {
        return sailorKey.ToString();
    }
}
