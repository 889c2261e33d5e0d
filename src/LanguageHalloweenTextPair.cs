/*
 * Makes a LanguageTextPair keyed by a LanguageHalloween enum value, where null_key counts as no
 * key and the key string is the enum member's name.
 */
using System;

[Serializable]
public class LanguageHalloweenTextPair : LanguageTextPair {
	public LanguageHalloween halloweenKey;

	protected override bool CheckNull() {
		return this.halloweenKey == LanguageHalloween.null_key;
	}

	public override string GetKeyStr() {
		return this.halloweenKey.ToString();
	}
}
