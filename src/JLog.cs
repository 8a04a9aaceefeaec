using UnityEngine;

/// <summary>
/// Log shortcuts by kind: P2P traffic, fatal data errors, plain and highlighted lines.
/// </summary>
public static class JLog
{
	public static void LOG(string msg)
	{
		Debug.Log(msg);
	}

	public static void WHITE(string msg)
	{
		Debug.Log("<color='#ffffff'>" + msg + "</color>");
	}

	public static void P2P(string msg)
	{
		Debug.Log(msg);
	}

	public static void ERR(string msg)
	{
		Debug.LogError(msg);
	}

	public static void FATAL(string msg)
	{
		Debug.LogError("[FATAL] " + msg);
	}
}
