using System.Globalization;
using UnityEngine;

/// <summary>
/// Hierarchy helpers. CHILD follows a slash-separated path of child names from a transform, one
/// level at a time, as Smart.CHILD does, and returns the component of the type asked for (null
/// when a name along the path is missing). CHILD, InitTransform and GetR also work as extension
/// methods.
/// </summary>
public static class Any
{
	public static Transform CHILD(this Component comp, string path)
	{
		return _child(comp.transform, path);
	}

	public static T CHILD<T>(this Component comp, string path) where T : Component
	{
		Transform child = _child(comp.transform, path);
		if (child == null)
			return null;
		return child.GetComponent<T>();
	}

	public static Transform CHILD(GameObject obj, string path)
	{
		return _child(obj.transform, path);
	}

	public static T CHILD<T>(GameObject obj, string path) where T : Component
	{
		return CHILD<T>(obj.transform, path);
	}

	static Transform _child(Transform tr, string path)
	{
		foreach (string name in path.Split('/'))
		{
			tr = tr.FindChild(name);
			if (tr == null)
				return null;
		}
		return tr;
	}

	/// <summary>
	/// The transform as the RectTransform a UI object has.
	/// </summary>
	public static RectTransform GetR(this Transform tr)
	{
		return (RectTransform)tr;
	}

	public static void InitTransform(this Transform tr)
	{
		UtilSys.JUtil.InitTransform(tr);
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void ChangeLayer(Transform tr, int layer)
	{
		tr.gameObject.layer = layer;
		foreach (Transform child in tr)
			ChangeLayer(child, layer);
	}

	/// <summary>
	/// Reads "x,y,z" (the form the XML data uses); missing parts stay 0.
	/// </summary>
	public static Vector3 ReadStrVec3(string str)
	{
		float[] val = _readFloats(str, 3);
		return new Vector3(val[0], val[1], val[2]);
	}

	/// <summary>
	/// Reads "x,y"; missing parts stay 0.
	/// </summary>
	public static Vector2 ReadStrVec2(string str)
	{
		float[] val = _readFloats(str, 2);
		return new Vector2(val[0], val[1]);
	}

	static float[] _readFloats(string str, int count)
	{
		float[] val = new float[count];
		string[] parts = str.Split(',');
		for (int i = 0; i < count && i < parts.Length; ++i)
		{
			if (parts[i].Trim().Length > 0)
				val[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
		}
		return val;
	}

	/// <summary>
	/// A new empty object, placed under parent (if given) with a reset local transform.
	/// </summary>
	public static GameObject NewGameObject(string name, Transform parent = null)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
		{
			obj.transform.SetParent(parent, false);
			obj.layer = parent.gameObject.layer;
		}
		UtilSys.JUtil.InitTransform(obj.transform);
		return obj;
	}

	/// <summary>
	/// The first descendant (depth first) with the name, or null.
	/// </summary>
	public static Transform FindDeep(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child;
			Transform found = FindDeep(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
