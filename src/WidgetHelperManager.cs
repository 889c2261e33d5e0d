/*
 * A lazily created singleton that loads the help config for the current language suffix into a
 * key-to-entry dictionary. It also keeps the current key, which the button classes set and the
 * panel reads.
 */
using System.Collections.Generic;
using System.Text;

public class WidgetHelperManager
{
    private static WidgetHelperManager instance_;

    private static string LOAD_PATH = "GameConfigWidgetHelper";

    private string curkey_;

    private Dictionary<string, WidgetHelperInfo> data_ =
        new Dictionary<string, WidgetHelperInfo>();

    public static WidgetHelperManager GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new WidgetHelperManager();
        }
        return instance_;
    }

    public void InitConfig()
    {
        MiniJson.JsonValue json_ = HTUtility
            .LoadJsonConfig(LOAD_PATH + LanguageManager.GetInstance().GetLanguageSuffix());
        MiniJson.JsonValue jsonValues = json_.Get("root");

        for (int i = 0; i < jsonValues.GetLength(); i++)
        {
            WidgetHelperInfo item = new WidgetHelperInfo();
            string key = jsonValues.Get(i).Get("key").GetString();
            item.Init(jsonValues.Get(i));
            // Dictionary.Add throws on a duplicate key, so a repeated key in the file, or a second
            // InitConfig without Clear, raises an exception.
            data_.Add(key, item);
        }

    }

    public void Clear()
    {
        data_.Clear();
        curkey_ = string.Empty;
    }

    /// <summary>
    /// 得到当前Key对应的解
    /// </summary>
    /// <param name="strkey"></param>
    /// <returns></returns>
    public WidgetHelperInfo GetData(string strkey)
    {
        // Returns null in two cases: when no config is loaded, with a log message, and, silently,
        // when the key is missing.
        if (data_.Count == 0)
        {
            BJDebug.Log("GameConfigWidgetHelper Data is null!");
            return null;
        }

        if (data_.ContainsKey(strkey))
        {
            return data_[strkey];
        }

        return null;
    }

    #region Get and Set Method

    public void SetCurKey(string key)
    {
        curkey_ = key;
    }

    public string GetCurKey()
    {
        return curkey_;
    }
    #endregion

    public bool IsContainKey(string key)
    {
        return data_.ContainsKey(key);
    }

}
