/*
 * Maps an equip type id and a sail model type string to a logo id, filled from JSON by Init.
 */
using System.Text;
using MiniJson;

public class SailLogoConfig
{
    public string equipTypeId_;
    public int logoId_;
    public string sailModelType_;

    public SailLogoConfig(){ }

    public void Init(JsonValue json){
        equipTypeId_ = json.Get("equipType").GetString();
        logoId_ = json.Get("logoId").GetInt();
        sailModelType_ = json.Get("sailModelType").GetString();
    }
}
