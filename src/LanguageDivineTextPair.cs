/*
 * Localized text pair whose key is a LanguageDivineKey value, with null_key counting as no key.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LanguageDivineTextPair : LanguageTextPair
{
	public LanguageDivineKey divineKey;

	protected override bool CheckNull()
	{
		return divineKey == LanguageDivineKey.null_key;
	}

	public override string GetKeyStr()
	{
		return divineKey.ToString();
	}
}
