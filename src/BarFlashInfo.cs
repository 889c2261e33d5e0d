/*
 * Holds one bar entry read from JSON: a sailor id, a type and an exchange count, set by Init and
 * read through getters.
 */
using MiniJson;

public class BarFlashInfo 
{
    private int sailorId_;
    private int type_;
    private int exchangeCount_;

    public BarFlashInfo()
    {

    }

    public void Init(JsonValue json)
    {
        sailorId_ = json.Get("sailorId").GetInt();
        type_ = json.Get("type").GetInt();
        exchangeCount_ = json.Get("exchangeCount").GetInt();
    }

    public int GetSailorId()
    {
        return sailorId_;
    }

    public int GetExchangeCount()
    {
        return exchangeCount_;
    }

    /// <summary>
    /// `new` hides object.GetType only when called through a BarFlashInfo reference.
    /// </summary>
    public new int GetType()
    {
        return type_;
    }
    

}
