// Stand-in for Stan's Assets Android Native plugin: SA_Singleton, ImmersiveMode, AndroidToast, PermissionsManager and its AN_* types. This host is no phone: every permission is granted, toasts are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A component made on first use on its own object, kept across scenes.</summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<T>();
			}
			return s_instance;
		}
	}
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	/// <summary>Hides the phone's system bars; nothing to hide here.</summary>
	public void EnableImmersiveMode()
	{
	}
}

public static class AndroidToast
{
	public static void ShowToastNotification(string text, int duration)
	{
		Debug.Log("[Toast] " + text);
	}
}

public enum AN_ManifestPermission
{
	WRITE_EXTERNAL_STORAGE,
	GET_ACCOUNTS,
}

public enum AN_PermissionState
{
	PERMISSION_GRANTED,
	PERMISSION_DENIED,
}

public class AN_GrantPermissionsResult
{
	public Dictionary<AN_ManifestPermission, AN_PermissionState> RequestedPermissionsState = new Dictionary<AN_ManifestPermission, AN_PermissionState>();
}

public class PermissionsManager : SA_Singleton<PermissionsManager>
{
	public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

	public static bool IsPermissionGranted(AN_ManifestPermission permission)
	{
		return true;
	}

	/// <summary>Answers at once: all granted.</summary>
	public void RequestPermissions(params AN_ManifestPermission[] permissions)
	{
		AN_GrantPermissionsResult result = new AN_GrantPermissionsResult();
		foreach (AN_ManifestPermission p in permissions)
			result.RequestedPermissionsState[p] = AN_PermissionState.PERMISSION_GRANTED;
		if (ActionPermissionsRequestCompleted != null)
			ActionPermissionsRequestCompleted(result);
	}
}
