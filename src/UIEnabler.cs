using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Greys out and blocks a UI object instead of hiding it. Set(obj, false) tints the object's
/// graphics grey and makes its selectables non-interactable; Set(obj, true) restores the colours
/// saved the first time. With withChildren the graphics and selectables below obj are included.
/// </summary>
public class UIEnabler : MonoBehaviour
{
	static readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

	Dictionary<Graphic, Color> dicOriginal = new Dictionary<Graphic, Color>();
	bool isEnable = true;

	public static void Set(Button btn, bool enable, bool withChildren = true)
	{
		if (btn == null)
			return;
		Set(btn.gameObject, enable, withChildren);
	}

	public static void Set(GameObject obj, bool enable, bool withChildren = true)
	{
		if (obj == null)
			return;

		UIEnabler enabler = obj.GetComponent<UIEnabler>();
		if (enabler == null)
			enabler = obj.AddComponent<UIEnabler>();

		enabler.Apply(enable, withChildren);
	}

	public void Apply(bool enable, bool withChildren)
	{
		Graphic[] graphics = withChildren ? GetComponentsInChildren<Graphic>(true) : GetComponents<Graphic>();
		foreach (Graphic g in graphics)
		{
			if (!dicOriginal.ContainsKey(g))
				dicOriginal.Add(g, g.color);

			Color org = dicOriginal[g];
			g.color = enable ? org : new Color(org.r * DISABLE_COLOR.r, org.g * DISABLE_COLOR.g, org.b * DISABLE_COLOR.b, org.a);
		}

		Selectable[] selectables = withChildren ? GetComponentsInChildren<Selectable>(true) : GetComponents<Selectable>();
		foreach (Selectable s in selectables)
			s.interactable = enable;

		isEnable = enable;
	}

	public bool IsEnable()
	{
		return isEnable;
	}
}
