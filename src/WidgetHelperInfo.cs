/*
 * Holds one help entry parsed from JSON: its key, its title and its "content" array, with each
 * element parsed in order into a WidgetHelperSubInfo. GetData returns the list itself, not a copy.
 */
using System.Collections.Generic;
using System.Text;

public class WidgetHelperInfo
{
    private string title_;
    private string key_;

    private List<WidgetHelperSubInfo> data_ = new List<WidgetHelperSubInfo>();

    public void Init(MiniJson.JsonValue json)
    {
        key_ = json.Get("key").GetString();
        title_ = json.Get("title").GetString();

        MiniJson.JsonValue jsonValues = json.Get("content");

        for (int i = 0; i < jsonValues.GetLength(); i++)
        {
            WidgetHelperSubInfo item = new WidgetHelperSubInfo();
            item.Init(jsonValues.Get(i));
            data_.Add(item);
        }
    }

    public string GetTitle()
    {
        return title_;
    }

    public string GetKey()
    {
        return key_;
    }

    public List<WidgetHelperSubInfo> GetData()
    {
        return data_;
    }

}
