using UnityEngine;

/// <summary>
/// The one object that outlives every scene load. PageHome makes it the first time Home opens;
/// later Home scenes find it through single and make no other.
/// </summary>
public class Phoenix : MonoBehaviour
{
	public static Phoenix single;

	void Awake()
	{
		if (single != null && single != this)
		{
			Destroy(gameObject);
			return;
		}
		single = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (single == this)
			single = null;
	}
}
