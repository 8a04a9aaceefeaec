using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Names a UI or world object for the tutorial talk boxes, which point at it (Curtain) or wait for
/// it. GetByTag finds a living object by its tag, shown or hidden.
/// </summary>
public class TutorialTag : MonoBehaviour
{
	public static class ID
	{
		public const string ExpPotion = "ExpPotion";
	}

	static List<TutorialTag> listTag = new List<TutorialTag>();

	public new string tag = string.Empty;

	// What the tutorial waits to be clicked on this object, when it is not a plain button.
	[HideInInspector] public ContentPoint contentsClick;
	[HideInInspector] public UnityEngine.UI.Toggle toggleClick;

	public void SetTag(string tagTo)
	{
		tag = tagTo;
	}

	public static TutorialTag GetByTag(string tagTo)
	{
		for (int i = listTag.Count - 1; i >= 0; i--)
		{
			TutorialTag t = listTag[i];
			if (t == null)
			{
				listTag.RemoveAt(i);
				continue;
			}
			if (t.tag == tagTo)
				return t;
		}
		return null;
	}

	void Awake()
	{
		contentsClick = GetComponent<ContentPoint>();
		toggleClick = GetComponent<UnityEngine.UI.Toggle>();
		if (!listTag.Contains(this))
			listTag.Add(this);
	}

	void OnDestroy()
	{
		listTag.Remove(this);
	}
}
