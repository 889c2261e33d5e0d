// One entry of the config index (GameConfigConfigFile) and of the server's config list (20017).
using MiniJson;

public class ConfigFileItem
{
	public string configId_ = string.Empty;
	public int version_;
	public string md5_ = string.Empty;

	public void Init(JsonValue json)
	{
		configId_ = json.Get("configId").GetString();
		version_ = json.Get("version").GetInt();
		md5_ = json.Get("md5").GetString();
	}

	public JsonValue ToJson()
	{
		JsonValue json = new JsonValue();
		json.Add("configId", configId_);
		json.Add("version", version_);
		json.Add("md5", md5_);
		return json;
	}
}
