using UnityEngine;
using EffectSys;
using EventSys;

/// <summary>
/// The hit volume of the hit key being run. An effect calls Begin before it runs each event key,
/// so World.EventHit reads the shape and flags of the key it handles:
/// - centre: the element named by cmd0 (for example "hit_center"), else the effect's starter;
/// - "radius:r" (default 1) and "length:l" (a capsule of that length along the centre's forward);
/// - "range" (ranged: the push follows the contact direction), "slash", "inc_buff:i" (index of
///   the magic effect the hit carries, default none), "nor_atk_add_buff".
/// </summary>
public static class Hit
{
	public static int incBuff = -1;
	public static bool isRange;
	public static bool isSlash;
	public static bool isNorAtkAddBuff;

	static Vector3 s;
	static Vector3 e;
	static float r = 1f;

	public static void Begin(Effect effect, EventKey key)
	{
		incBuff = key.Contains("inc_buff") ? (int)key.GetValue("inc_buff") : -1;
		isRange = key.Contains("range");
		isSlash = key.Contains("slash");
		isNorAtkAddBuff = key.Contains("nor_atk_add_buff");

		Transform center = effect.transStarter != null ? effect.transStarter : effect.transform;
		if (key.cmds != null && key.cmds.Length > 0 && !string.IsNullOrEmpty(key.cmds[0]))
		{
			EffChild child = effect.GetChild(key.cmds[0]);
			if (child != null)
			{
				center = child.transform;
			}
		}
		s = center.position;
		e = s;
		if (key.Contains("length"))
		{
			e = s + center.TransformDirection(Vector3.forward) * key.GetValue("length");
		}
		r = key.Contains("radius") ? key.GetValue("radius") : 1f;
	}

	/// <summary>
	/// True when the hit volume touches the capsule. hit_pos is the touched point of the capsule's
	/// axis, hit_dir points from it toward the hit volume.
	/// </summary>
	public static bool IsHit(Capsule cap, out Vector3 hit_pos, out Vector3 hit_dir)
	{
		Vector3 onHit, onCap;
		_closest(s, e, cap.s, cap.e, out onHit, out onCap);
		Vector3 d = onHit - onCap;
		hit_pos = onCap;
		hit_dir = d.sqrMagnitude > 0f ? d.normalized : Vector3.up;
		return d.magnitude <= r + cap.r;
	}

	/// <summary>
	/// Closest points of the segments p1-q1 and p2-q2.
	/// </summary>
	static void _closest(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
	{
		Vector3 d1 = q1 - p1;
		Vector3 d2 = q2 - p2;
		Vector3 rr = p1 - p2;
		float a = Vector3.Dot(d1, d1);
		float f = Vector3.Dot(d2, d2);
		float c = Vector3.Dot(d1, rr);
		float sc, tc;
		if (a <= 1e-8f && f <= 1e-8f)
		{
			c1 = p1;
			c2 = p2;
			return;
		}
		if (a <= 1e-8f)
		{
			sc = 0f;
			tc = Mathf.Clamp01(Vector3.Dot(d2, rr) / f);
		}
		else if (f <= 1e-8f)
		{
			tc = 0f;
			sc = Mathf.Clamp01(-c / a);
		}
		else
		{
			float b = Vector3.Dot(d1, d2);
			float g = Vector3.Dot(d2, rr);
			float denom = a * f - b * b;
			sc = denom != 0f ? Mathf.Clamp01((b * g - c * f) / denom) : 0f;
			tc = (b * sc + g) / f;
			if (tc < 0f)
			{
				tc = 0f;
				sc = Mathf.Clamp01(-c / a);
			}
			else if (tc > 1f)
			{
				tc = 1f;
				sc = Mathf.Clamp01((b - c) / a);
			}
		}
		c1 = p1 + d1 * sc;
		c2 = p2 + d2 * tc;
	}
}
