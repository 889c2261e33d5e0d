/*
 * A localized text pair keyed by an artifact language enum. null_key counts as unset, and the key
 * string is the enum member's name.
 */
using UnityEngine;

[System.Serializable]
public class LanguageArtifactTextPair : LanguageTextPair
{
    public LanguageArtifactKey artifactKey = LanguageArtifactKey.null_key;

    public LanguageArtifactTextPair()
    {

    }

    protected override bool CheckNull()
    {
        return artifactKey == LanguageArtifactKey.null_key;
    }

    public override string GetKeyStr()
    {
        return artifactKey.ToString();
    }
}
