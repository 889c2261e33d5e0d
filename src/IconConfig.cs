/*
 * Parses the base requirement fields first, then reads an id and a sailor flag from the same JSON.
 */
using MiniJson;
public class IconConfig : RequireConfig
{
    public bool needSailor_;
    public int iconId_;
    public override void Init(JsonValue requireJson)
    {
        base.Init(requireJson);

        // Only positive values count as true; zero or negative gives false.
        needSailor_ = (requireJson.Get("needSailor").GetInt() > 0 ? true : false);
        iconId_ = requireJson.Get("id").GetInt();
    }
};
