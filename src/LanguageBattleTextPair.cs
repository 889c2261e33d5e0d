/*
 * Language text pair whose key is a BattleLanguageKey enum value. null_key counts as no key, and
 * the key string is the enum member's name.
 */
using UnityEngine;


[System.Serializable]
public class LanguageBattleTextPair : LanguageTextPair
{
    public BattleLanguageKey battleKey_;
    protected override bool CheckNull()
    {
        return battleKey_ == BattleLanguageKey.null_key;
    }

    public override string GetKeyStr()
    {
        return battleKey_.ToString();
    }
}
