using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the UI views (prefabs) by name. It lives in the UI pack scene and survives scene loads;
/// Get(name) returns the view named name, loaded once from the views under Resources "UI/" and
/// cached. PageMgr.Add(name) instantiates what Get returns.
/// </summary>
public class UIContainer : MonoBehaviour
{
	public const string VIEW_PATH = "UI/";

	public static UIContainer single;

	Dictionary<string, GameObject> dicView = new Dictionary<string, GameObject>();

	void Awake()
	{
		// Only the first instance survives scene loads; later copies destroy themselves.
		if (single)
		{
			Destroy(gameObject);
			return;
		}

		single = this;
		DontDestroyOnLoad(gameObject);
	}

	public GameObject Get(string name)
	{
		GameObject view;
		if (dicView.TryGetValue(name, out view) && view != null)
			return view;

		view = Resources.Load<GameObject>(VIEW_PATH + name);
		if (view == null)
		{
			Debug.LogError("Can not found view '" + name + "'");
			return null;
		}

		dicView[name] = view;
		return view;
	}
}
