// The local config index (GameConfigConfigFile), the queue of 20000 sync requests built from the
// server's config list (20017), the write of synced tables, and md5 records of local save files.
using System.Collections.Generic;
using MiniJson;

public class ConfigFileManager
{
	private const string MD5_FILE_NAME = "ConfigFileMd5";
	private const int CONFIGS_PER_REQUEST = 10;

	private static ConfigFileManager instance_;

	private List<ConfigFileItem> localItems_ = new List<ConfigFileItem>();
	private Dictionary<string, ConfigFileItem> serverItems_ = new Dictionary<string, ConfigFileItem>();
	private Queue<JsonValue> serverConfigQueue_ = new Queue<JsonValue>();
	private JsonValue md5Files_;

	public static ConfigFileManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new ConfigFileManager();
			instance_.Init();
		}
		return instance_;
	}

	public void Init()
	{
		localItems_.Clear();
		JsonValue file = HTUtility.LoadJsonConfig(LanguageManager.CONFIG_FILE_NAME);
		JsonValue root = file == null ? null : file.Get(LanguageManager.CONFIG_JSON_ROOT);
		for (int i = 0; root != null && i < root.GetLength(); i++)
		{
			ConfigFileItem item = new ConfigFileItem();
			item.Init(root.Get(i));
			if (item.configId_ != string.Empty)
			{
				SetLocalItem(item);
			}
		}
		md5Files_ = HTUtility.ReadJsonFromFile(MD5_FILE_NAME);
		if (md5Files_ == null || md5Files_.IsNull())
		{
			md5Files_ = new JsonValue();
		}
	}

	private ConfigFileItem GetLocalItem(string configId)
	{
		return localItems_.Find(x => x.configId_ == configId);
	}

	private void SetLocalItem(ConfigFileItem item)
	{
		int index = localItems_.FindIndex(x => x.configId_ == item.configId_);
		if (index >= 0)
		{
			localItems_[index] = item;
		}
		else
		{
			localItems_.Add(item);
		}
	}

	/// <summary>Drops index entries whose table file is gone, so the next sync fetches them again.</summary>
	public void UpdateConfigMD5()
	{
		localItems_.RemoveAll(x => string.IsNullOrEmpty(HTUtility.GetExternalConfigMD5(x.configId_)));
	}

	/// <summary>Records a table fetched over HTTP under the server's version and md5.</summary>
	public void UpdateConfigMD5(string configId, string md5)
	{
		ConfigFileItem item = new ConfigFileItem();
		item.configId_ = configId;
		item.md5_ = md5;
		ConfigFileItem server;
		if (serverItems_.TryGetValue(configId, out server))
		{
			item.version_ = server.version_;
		}
		SetLocalItem(item);
	}

	public string GetServerConfigFileMd5(string configId)
	{
		ConfigFileItem item;
		return serverItems_.TryGetValue(configId, out item) ? item.md5_ : string.Empty;
	}

	/// <summary>
	/// Reads the 20017 reply {downloadType, configs:[{configId, version, md5}]} and queues one 20000 request
	/// root {configs:[{configId}...]} per batch of tables that are new or changed (one table per entry for
	/// HTTP download, which names its file after the entry's first table).
	/// </summary>
	public void HanldServerConfig(JsonValue json)
	{
		serverItems_.Clear();
		serverConfigQueue_.Clear();
		int perRequest = json.Get("downloadType").GetInt() > 0 ? 1 : CONFIGS_PER_REQUEST;
		JsonValue configs = json.Get("configs");
		JsonValue batch = null;
		for (int i = 0; i < configs.GetLength(); i++)
		{
			ConfigFileItem server = new ConfigFileItem();
			server.Init(configs.Get(i));
			if (server.configId_ == string.Empty)
			{
				continue;
			}
			serverItems_[server.configId_] = server;
			ConfigFileItem local = GetLocalItem(server.configId_);
			if (local != null && local.version_ == server.version_ && local.md5_ == server.md5_)
			{
				continue;
			}
			if (batch == null || batch.GetLength() >= perRequest)
			{
				batch = JsonValue.Array();
				JsonValue entry = new JsonValue();
				entry.Add("configs", batch);
				serverConfigQueue_.Enqueue(entry);
			}
			JsonValue name = new JsonValue();
			name.Add("configId", server.configId_);
			batch.Add(name);
		}
	}

	public Queue<JsonValue> GetServerConfig()
	{
		return serverConfigQueue_;
	}

	public int GetServerConfigConut()
	{
		return serverConfigQueue_.Count;
	}

	public void ClearServerConfigQueue()
	{
		serverConfigQueue_.Clear();
	}

	/// <summary>Writes one element of a 20000 reply's configs: {configId, version, md5, content}.</summary>
	public void UpdateConfig(JsonValue json)
	{
		ConfigFileItem item = new ConfigFileItem();
		item.Init(json);
		HTUtility.SaveJsonConfig(item.configId_, json.Get("content"));
		SetLocalItem(item);
		Save();
	}

	public void Save()
	{
		JsonValue root = JsonValue.Array();
		foreach (ConfigFileItem item in localItems_)
		{
			root.Add(item.ToJson());
		}
		JsonValue file = new JsonValue();
		file.Add(LanguageManager.CONFIG_JSON_ROOT, root);
		HTUtility.SaveJsonConfig(LanguageManager.CONFIG_FILE_NAME, file);
	}

	private string FileMd5(string path)
	{
		JsonValue json = HTUtility.ReadJsonFromFile(path);
		return json == null ? null : Md5Sum.Encode(JsonUtility.ToString(json) + GlobalConfig.MD5_KEY);
	}

	public void AddMd5File(string path)
	{
		string md5 = FileMd5(path);
		if (md5 == null)
		{
			return;
		}
		md5Files_.Add(path, md5);
		HTUtility.WriteJsonToFile(md5Files_, MD5_FILE_NAME);
	}

	public bool IsEqualMd5(string path)
	{
		string md5 = FileMd5(path);
		return md5 != null && md5 == md5Files_.Get(path).GetString();
	}
}
