using UnityEngine;

/// <summary>
/// A small bar over a unit in the world (World/GuildWarWorld prefab_gauge): it is parented to its
/// owner at the given height, and its "Bar" child is scaled along x to the rate (0..1).
/// </summary>
public class Gauge : MonoBehaviour
{
	Transform owner;
	float height;
	Transform trBar;

	public void SetOwner(Transform ownerTo, float heightTo)
	{
		owner = ownerTo;
		height = heightTo;
		transform.SetParent(owner, false);
		transform.localPosition = Vector3.up * height;
	}

	public void SetRate(float rate)
	{
		if (trBar == null)
			trBar = transform.FindChild("Bar");
		if (trBar == null)
			return;

		Vector3 scale = trBar.localScale;
		scale.x = Mathf.Clamp01(rate);
		trBar.localScale = scale;
	}

}
