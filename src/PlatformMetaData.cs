/*
 * Holds platform build settings as a Unity asset: version numbers, server and host choices,
 * language options and SDK channel and platform types. Instance loads the asset named by
 * PLATFORM_METADATA_NAME from Resources once and caches it, falling back to a fresh in-memory
 * object with the field defaults when none is found, and Clear drops that cache so the next access
 * loads again. The getters pick a host or language from the stored fields, and clone copies
 * another instance's settings into this one.
 */
using UnityEngine;

public class PlatformMetaData : ScriptableObject
{
	public const string PLATFORM_METADATA_NAME = "PlatformMetaData";
	public const string ASSET_EXTENSION = ".asset";

	// for config data
	[SerializeField]
	public bool isDebugMode;

	[SerializeField]
	public int configVersion = 1;

	[SerializeField]
	public string version = "2.1";

	[SerializeField]
	public int versionCode = 22;

	[SerializeField]
	public bool isTestServer = true;

	[SerializeField]
	public SystemLanguage language = SystemLanguage.Chinese;
	// in V2.3.2
	[SerializeField]
	public bool isSimpleChinese = false;

	[SerializeField]
	public bool isFixedLanguage = true;

	/// <summary>
	/// A negative value means no local host; GetLocalHost indexes localHosts with it directly, so
	/// check IsUseLocal first.
	/// </summary>
	[SerializeField]
	public int useLocalHostIndex = -1;

	[SerializeField]
	public HostProp[] localHosts;

	[SerializeField]
	public int slbHostIndex;
	[SerializeField]
	public HostProp[] slbProps;

	[SerializeField]
	public int fixedHostIndex;
	[SerializeField]
	public HostProp[] fixedProps;

	[SerializeField]
	public int testSlbHostIndex;
	[SerializeField]
	public HostProp[] testSlbProp;
	// end

	//For SDK
	[SerializeField]
	public ChannelType channelType;

	//For SDK
	[SerializeField]
	public PlatformType platformType;
	//End

	/// <summary>
	/// Store Instance
	/// </summary>
	private static PlatformMetaData instance;

	public static PlatformMetaData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load(PLATFORM_METADATA_NAME) as PlatformMetaData;
				if (instance == null)
				{
					instance = CreateInstance<PlatformMetaData>();
				}
			}

			return instance;
		}
	}

	public static void Clear()
	{
		if (instance == null)
		{
			return;
		}

		// Destroying and then nulling the field lets the next Instance access reload the asset
		// instead of handing out a destroyed object.
		DestroyImmediate(instance);
		instance = null;
	}

	static string GetWritablePath(string fileName)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string path = Application.dataPath;
			// Strip "/Data" from path
			path = path.Replace("/Data", string.Empty);
			// Strip application name
			int i = path.LastIndexOf("/");
			// The length passed equals i, so everything before the last slash is kept:
			// "/var/app/Game.app/Data" loses "/Data" to give "/var/app/Game.app", the last slash
			// is at 8, and the result becomes "/var/app/Documents/" plus the file name. Replace
			// strips every "/Data", not only the trailing one.
			string path2 = path.Substring(0, path.Length - (path.Length - i));
			// Then add "/Documents"
			path2 += "/Documents/";
			return path2 + fileName;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			BJDebug.Log("android file is " + Application.persistentDataPath + "/" + fileName);
			return Application.persistentDataPath + "/" + fileName;
		}
		else
		{
			// Other platforms write into the folder above dataPath.
			return Application.dataPath + "/../" + fileName;
		}
	}

	public SystemLanguage GetAppLanguage()
	{
		return Application.systemLanguage;
	}

	// in V2.3.2
	public SystemLanguage GetLanguage()
	{
		// With isFixedLanguage set, the configured language wins over the device setting, whereas
		// GetAppLanguage always returns the device setting.
		if (isFixedLanguage)
		{
			return language;
		}
		else
		{
			return Application.systemLanguage;
		}
	}

	public HostProp GetSlbProp()
	{
		// isTestServer switches the array and the index together, so the chosen index must be in
		// range for the chosen array or the lookup throws.
		HostProp[] props = isTestServer ? testSlbProp : slbProps;
		int Index = isTestServer ? testSlbHostIndex : slbHostIndex;
		return props[Index];
	}

	public HostProp GetLocalHost()
	{
		return localHosts[useLocalHostIndex];
	}

	public bool IsUseLocal()
	{
		return useLocalHostIndex >= 0;
	}

	public void clone(PlatformMetaData copied)
	{
		// for config data
		this.isDebugMode = copied.isDebugMode;
		this.configVersion = copied.configVersion;
		this.version = copied.version;
		this.versionCode = copied.versionCode;
		this.isTestServer = copied.isTestServer;
		this.language = copied.language;

		// in V2.3.2
		this.isSimpleChinese = copied.isSimpleChinese;
		this.isFixedLanguage = copied.isFixedLanguage;

		this.useLocalHostIndex = copied.useLocalHostIndex;
		this.slbHostIndex = copied.slbHostIndex;
		this.fixedHostIndex = copied.fixedHostIndex;
		this.channelType = copied.channelType;
		this.platformType = copied.platformType;
		this.testSlbHostIndex = copied.testSlbHostIndex;

		// Host arrays are rebuilt element by element, so this object gets new HostProp instances
		// rather than the source's; a null array in copied makes CopyHost throw on its Length.
		this.localHosts = this.CopyHost(copied.localHosts);
		this.slbProps = this.CopyHost(copied.slbProps);
		this.fixedProps = this.CopyHost(copied.fixedProps);
		this.testSlbProp = this.CopyHost(copied.testSlbProp);

	}

	private HostProp[] CopyHost(HostProp[] copyHost)
	{
		HostProp[] tmpProp = new HostProp[copyHost.Length];
		for (int i = 0; i < copyHost.Length; i++)
		{
			HostProp tmp = new HostProp();
			tmp.host = copyHost[i].host;
			tmp.port = copyHost[i].port;
			tmpProp[i] = tmp;
		}
		return tmpProp;
	}
}
