// Stand-in for the phone's Android-only plugin bridge (VBPluginAndroid): this host is not Android.
using System;
using UnityEngine;

public class VBPluginAndroid
{
	static VBPluginAndroid s_obj;

	public static VBPluginAndroid Obj
	{
		get
		{
			if (s_obj == null)
				s_obj = new VBPluginAndroid();
			return s_obj;
		}
	}

	public static void Clear()
	{
		s_obj = null;
	}

	/// <summary>Android API level: 0, not Android.</summary>
	public int GetSDKInt()
	{
		return 0;
	}

	/// <summary>The tamper-tool check has nothing to report here.</summary>
	public string AN_PrestoCOSGet()
	{
		return string.Empty;
	}

	/// <summary>Packages cannot be installed on this host; the request is only logged.</summary>
	public void InstallAPK(string path, string fileName)
	{
		Debug.Log("[VBPluginAndroid] InstallAPK " + path + "/" + fileName + " (not installed)");
	}
}
