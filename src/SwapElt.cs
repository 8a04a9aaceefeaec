using UnityEngine;

/// <summary>
/// A placeholder in a view for another view (prefabName, "DynamicSlot" by default). Init makes
/// the instance once as a child that fills the placeholder, resizes a SwapResizable to it, and
/// returns the instance's transform.
/// </summary>
public class SwapElt : MonoBehaviour
{
	public string prefabName = "DynamicSlot";

	Transform swapped;

	public Transform Init()
	{
		if (swapped != null)
			return swapped;

		GameObject obj = Instantiate(UIContainer.single.Get(prefabName)) as GameObject;
		obj.name = prefabName;

		RectTransform rtMe = transform as RectTransform;
		RectTransform rt = obj.transform as RectTransform;
		float orgHeight = rt.rect.height;

		rt.SetParent(transform, false);
		UtilSys.JUtil.InitTransform(rt);
		obj.layer = gameObject.layer;

		SwapResizable resizable = obj.GetComponent<SwapResizable>();
		if (resizable != null && orgHeight > 0f)
		{
			resizable.resizeRate = rtMe.rect.height / orgHeight;
			DynamicSlot slot = resizable as DynamicSlot;
			if (slot != null)
				slot.ResizeElt();
		}

		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.anchoredPosition = Vector2.zero;

		swapped = rt;
		return swapped;
	}
}
