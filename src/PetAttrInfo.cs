/*
 * Wraps one integer read from a JSON object under a caller-chosen key, either at construction or
 * later through Init.
 */
using MiniJson;

public class PetAttrInfo
{
    public int value;

    public PetAttrInfo(JsonValue json, string key)
    {
        this.value = json.Get(key).GetInt();
    }

    public PetAttrInfo()
    {

    }

    public void Init(JsonValue json, string key)
    {
        this.value = json.Get(key).GetInt();
    }
}
