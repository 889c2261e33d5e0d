// The project's general helpers: the writable folder and the files kept there (save files, config tables, battle logs),
// client settings, prefab building, child/layer/collider helpers, text and time helpers.
// Storage (all plain UTF-8 JSON text): save files at GetWritablePath(name + ".json") in DEVELOP_MODE, else name + ".bjs";
// config tables at GetWritablePath("Config/" + name + ".json"); battle logs are save files named "BattleLog/<time>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using MiniJson;

public static class HTUtility
{
	public static string CRYPT_KEY = string.Empty;
	public static string CRYPT_IV = string.Empty;

	private const string CONFIG_DIR = "Config/";
	private const string BATTLE_LOG_DIR = "BattleLog/";

	// The same rule as PlatformMetaData.GetWritablePath.
	public static string GetWritablePath(string fileName)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string path = Application.dataPath.Replace("/Data", string.Empty);
			path = path.Substring(0, path.LastIndexOf("/"));
			return path + "/Documents/" + fileName;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			return Application.persistentDataPath + "/" + fileName;
		}
		return Application.dataPath + "/../" + fileName;
	}

	private static string SaveFilePath(string name)
	{
		return GetWritablePath(name + (SystemConstant.DEVELOP_MODE ? ".json" : ".bjs"));
	}

	private static string ConfigPath(string name)
	{
		return GetWritablePath(CONFIG_DIR + name + ".json");
	}

	// A missing file gives null.
	public static string ReadFile(string path)
	{
		if (!Path.IsPathRooted(path)) path = GetWritablePath(path);
		return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
	}

	public static void WriteFile(string path, string content)
	{
		if (!Path.IsPathRooted(path)) path = GetWritablePath(path);
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllText(path, content ?? string.Empty, new UTF8Encoding(false));
	}

	public static string WriteBytesToFile(byte[] data, string fileName)
	{
		string path = GetWritablePath(fileName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data ?? new byte[0]);
		return path;
	}

	// Null for a missing or unreadable file.
	public static JsonValue ReadJsonFromFile(string name)
	{
		return ToJsonValue(ReadFile(SaveFilePath(name)));
	}

	public static void WriteJsonToFile(JsonValue json, string name)
	{
		WriteFile(SaveFilePath(name), JsonUtility.ToString(json));
	}

	public static JsonValue ToJsonValue(string content)
	{
		return content == null ? null : JsonUtility.ToObject(content);
	}

	// Config tables are written by the config sync (ConfigFileManager); a missing or broken table gives the null value.
	public static JsonValue LoadJsonConfig(string name)
	{
		JsonValue json = ToJsonValue(ReadFile(ConfigPath(name)));
		if (json == null)
		{
			BJDebug.LogError("[HTUtility] no config " + name);
			return JsonNull.GetInstance();
		}
		return json;
	}

	public static void SaveJsonConfig(string name, JsonValue json)
	{
		WriteFile(ConfigPath(name), JsonUtility.ToString(json));
	}

	public static void SaveByteConfig(string name, byte[] data)
	{
		string path = ConfigPath(name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data ?? new byte[0]);
	}

	// MD5 (lower-case hex) of a stored config table's bytes; empty when it is not stored.
	public static string GetExternalConfigMD5(string name)
	{
		string path = ConfigPath(name);
		if (!File.Exists(path)) return string.Empty;
		using (MD5 md5 = MD5.Create())
		{
			return Convert.ToHexString(md5.ComputeHash(File.ReadAllBytes(path))).ToLowerInvariant();
		}
	}

	public static void RemoveConfig(string name)
	{
		string path = ConfigPath(name);
		if (File.Exists(path)) File.Delete(path);
	}

	public static void RemoveConfigs()
	{
		string dir = GetWritablePath(CONFIG_DIR);
		if (!Directory.Exists(dir)) return;
		foreach (string file in Directory.GetFiles(dir)) File.Delete(file);
	}

	// Settings ship with the client: <streamingAssetsPath>/<name>.json. A missing one gives the null value.
	public static JsonValue LoadJsonSetting(string name)
	{
		string path = Application.streamingAssetsPath + "/" + name + ".json";
		JsonValue json = File.Exists(path) ? JsonUtility.ToObject(File.ReadAllText(path, Encoding.UTF8)) : null;
		if (json == null)
		{
			BJDebug.LogError("[HTUtility] no setting " + name);
			return JsonNull.GetInstance();
		}
		return json;
	}

	// Stores a battle log under a name made from the time and returns that name.
	public static string SaveBattleLogToLocal(JsonValue log, long time)
	{
		string name = BATTLE_LOG_DIR + time;
		for (int i = 1; File.Exists(SaveFilePath(name)); i++) name = BATTLE_LOG_DIR + time + "_" + i;
		WriteJsonToFile(log, name);
		return name;
	}

	public static JsonValue LoadBattleLog(string name)
	{
		return ReadJsonFromFile(name);
	}

	public static void RemoveBattleLog(string name)
	{
		string path = SaveFilePath(name);
		if (File.Exists(path)) File.Delete(path);
	}

	public static List<T> ArrayToList<T>(T[] array)
	{
		return array == null ? new List<T>() : new List<T>(array);
	}

	public static GameObject BuildPrefab(string path, Transform parent)
	{
		return BuildPrefab(Resources.Load(path) as GameObject, parent);
	}

	// An instance of the prefab under parent, keeping the prefab's local position, rotation and scale.
	public static GameObject BuildPrefab(GameObject prefab, Transform parent)
	{
		if (prefab == null) return null;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localRotation = prefab.transform.localRotation;
			go.transform.localScale = prefab.transform.localScale;
			go.layer = parent.gameObject.layer;
		}
		return go;
	}

	// The new object takes the old one's place (parent, local position, rotation, scale); the old one is destroyed.
	public static void UIReplace(Transform oldTrans, Transform newTrans)
	{
		if (oldTrans == null || newTrans == null) return;
		newTrans.parent = oldTrans.parent;
		newTrans.localPosition = oldTrans.localPosition;
		newTrans.localRotation = oldTrans.localRotation;
		newTrans.localScale = oldTrans.localScale;
		oldTrans.parent = null;
		UnityEngine.Object.Destroy(oldTrans.gameObject);
	}

	// Re-parents, keeping the world position.
	public static void WorldAssignParent(Transform child, Transform parent)
	{
		child.parent = parent;
	}

	public static void ChangeLayer(GameObject go, string layerName, bool recursive)
	{
		if (go == null) return;
		int layer = LayerMask.NameToLayer(layerName);
		if (layer < 0) return;
		go.layer = layer;
		if (!recursive) return;
		foreach (Transform child in go.transform) ChangeLayer(child.gameObject, layerName, true);
	}

	public static void ClearChildren(GameObject go)
	{
		PurgeChildren(go, false, true);
	}

	// Destroys every child (at once when immediate); detach takes them off the parent first, so it counts none at once.
	public static void PurgeChildren(GameObject go, bool immediate = false, bool detach = true)
	{
		if (go == null) return;
		List<Transform> children = new List<Transform>();
		foreach (Transform child in go.transform) children.Add(child);
		foreach (Transform child in children)
		{
			if (detach) child.parent = null;
			if (immediate) UnityEngine.Object.DestroyImmediate(child.gameObject);
			else UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void EnableCollider(Transform trans)
	{
		SetCollider(trans, true);
	}

	public static void DisEnableCollider(Transform trans)
	{
		SetCollider(trans, false);
	}

	private static void SetCollider(Transform trans, bool enabled)
	{
		if (trans == null) return;
		Collider collider = trans.GetComponent<Collider>();
		if (collider != null) collider.enabled = enabled;
	}

	// A value in [0, max) as an index: truncated and kept below max.
	public static int DoubleToInt(double value, int max)
	{
		int i = (int)Math.Floor(value);
		if (i >= max) i = max - 1;
		return i < 0 ? 0 : i;
	}

	// Length counting a non-ASCII (wide) character as 2.
	public static int GetNameLength(string name)
	{
		if (string.IsNullOrEmpty(name)) return 0;
		int length = 0;
		foreach (char c in name) length += c > 0x7f ? 2 : 1;
		return length;
	}

	public static int CalStandardLength(string text)
	{
		return GetNameLength(text);
	}

	// Only ASCII letters and digits.
	public static bool IsOnlyChar(string text)
	{
		if (string.IsNullOrEmpty(text)) return false;
		foreach (char c in text)
		{
			if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))) return false;
		}
		return true;
	}

	// Drops control characters, emoji (surrogate pairs), quotes and backslashes, and trims.
	public static string EscapeSpecialString(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		StringBuilder sb = new StringBuilder();
		foreach (char c in text)
		{
			if (char.IsControl(c) || char.IsSurrogate(c) || c == '"' || c == '\'' || c == '\\') continue;
			sb.Append(c);
		}
		return sb.ToString().Trim();
	}

	public static string UrlEncode(string text)
	{
		return Uri.EscapeDataString(text ?? string.Empty);
	}

	// Seconds since 1970 (UTC).
	public static long GetStandardFileTime()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// Milliseconds since 1970 as a UTC time.
	public static DateTime ToDataTime(long milliseconds)
	{
		return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
	}
}
