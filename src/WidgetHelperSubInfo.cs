/*
 * Parses one help section. The title is wrapped in an NGUI color tag. The content is either an
 * array, whose elements are each wrapped in a color tag, ended with a newline and joined, or a
 * single string formatted the same way.
 */
using System.Text;

public class WidgetHelperSubInfo
{
    private static string TITLE_FORMAT = "[eea642]{0}[-]";
    private static string CONTENT_ITEM_FORMAT = "[d1c1b8]{0}[-]\n";

    private string title_;
    private string content_;

    public void Init(MiniJson.JsonValue jsonValue)
    {
        title_ = jsonValue.Get("title").GetString();
        title_ = string.Format(TITLE_FORMAT, title_);

        MiniJson.JsonValue jsonContent = jsonValue.Get("content");

        //假如为list类型
        if (jsonContent.IsArray())
        {
            for (int i = 0; i < jsonContent.GetLength(); i++)
            {
                // content_ starts as null, and C# joins a null string as empty, so the first
                // element starts clean; an empty array leaves content_ null.
                content_ = content_ + string.Format(CONTENT_ITEM_FORMAT, jsonContent.Get(i).GetString());
            }
        }
        else
        {
            content_ = jsonContent.GetString();
            content_ = string.Format(CONTENT_ITEM_FORMAT, content_);
        }

    }

    public string GetTitle()
    {
        return title_;
    }

    public string GetContent()
    {
        return content_;
    }
}
