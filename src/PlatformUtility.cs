// Device helpers: unique ids and the device's network (MAC) address.
using System;
using System.Net.NetworkInformation;

public static class PlatformUtility
{
	public static string GenerateGUID()
	{
		return Guid.NewGuid().ToString("N");
	}

	// The first non-loopback interface's address; a new GUID when there is none.
	public static string GetMacAddress()
	{
		try
		{
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
				string mac = nic.GetPhysicalAddress().ToString();
				if (!string.IsNullOrEmpty(mac)) return mac;
			}
		}
		catch (Exception)
		{
		}
		return GenerateGUID();
	}
}
