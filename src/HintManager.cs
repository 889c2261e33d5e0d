/*
 * Loads a language-specific list of hint strings and hands out a random one. Init reads
 * GameConfigHint plus the current language suffix, for example GameConfigHint_es, and unescapes
 * each entry's content; Clear drops the list.
 */
using UnityEngine;
using MiniJson;
public class HintManager : RootManager {

    private const string CONFIG_PREFIX_NAME = "GameConfigHint";
    public const string JSON_CONTENT = "content";
    private const string CONFIG_JSON_ROOT = "root";

    private string[] data_;

	private static HintManager instance_;

    public static HintManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new HintManager ();

		}
        
		return instance_;
	}
	
	public override void Clear()
	{
        data_ = null;
	}

	public override void Init()
	{
        JsonValue json = HTUtility.LoadJsonConfig(CONFIG_PREFIX_NAME + LanguageManager.GetInstance().GetLanguageSuffix());
        JsonValue item = json.Get(CONFIG_JSON_ROOT);
        data_ = new string[item.GetLength()];
        for (int i = 0; i < item.GetLength(); ++i)
        {
            this.data_[i] = JsonUtility.UnEscapeJavascriptString(item.Get(i).Get(JSON_CONTENT).GetString());
        }
	}

    //随机生成提示
    public string GetRandomHint()
    {
        // Random.Range with int bounds excludes the upper bound, so with 5 hints the index is 0 to
        // 4; an empty list gives an empty string.
        if (data_.Length < 1)
        {
            return string.Empty;
        }
        return data_[Random.Range(0, data_.Length)];
    }
}
