/*
 * Applies per-level shadow settings. Start registers the component with PageMgr.obj when one
 * exists and then calls Adjust, and OnDestroy unregisters only if that registration happened. Each
 * array is indexed by the shadow quality level clamped to 0–2, so it needs three entries.
 */
using UnityEngine;

public abstract class Quality : MonoBehaviour
{
	public bool[] castShadow = { true, true, true };

	bool registered;

	void Start()
	{
		if (PageMgr.obj)
		{
			PageMgr.obj.RegisterQuality(this);
			registered = true;
		}

		Adjust();
	}

	void OnDestroy()
	{
		if (registered && PageMgr.obj)
			PageMgr.obj.UnregisterQuality(this);
	}

	public abstract void Adjust();
}

public class QualityRenderer : Quality
{
	public bool adjust_children;
	public bool[] recvShadow = { true, true, true };

	public override void Adjust()
	{
		_adjust_renderer(GetComponent<Renderer>());
		if (adjust_children)
		{
			// The returned array also holds this object's own renderer, so that renderer is set
			// again with the same values.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renderers)
				_adjust_renderer(r);
		}
	}

	void _adjust_renderer(Renderer r)
	{
		if (!r)
			return;

		// A level of 5 becomes 2, and -1 becomes 0.
		int quality = Mathf.Clamp(Info.quality_shadow, 0, 2);
		r.castShadows = castShadow[quality];
		r.receiveShadows = recvShadow[quality];
	}
}

public class QualityTerrain : Quality
{
	public int[] detail = { 1000, 1000, 1000 };

	public override void Adjust()
	{
		Terrain terrain = GetComponent<Terrain>();
		if (!terrain)
			return;

		int quality = Mathf.Clamp(Info.quality_shadow, 0, 2);
		terrain.basemapDistance = detail[quality];
		terrain.castShadows = castShadow[quality];
	}
}
