/*
 * A text pair keyed by LanguageBudoKey that counts as empty when the key is null_key.
 */
using System;

[Serializable]
public class LanguageBudoTextPair : LanguageTextPair 
{
    public LanguageBudoKey budoKey;

    protected override bool CheckNull()
    {
        return budoKey == LanguageBudoKey.null_key;
    }

    public override string GetKeyStr()
    {
        return budoKey.ToString();
    }
}
