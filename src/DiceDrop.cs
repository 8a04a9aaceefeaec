/*
 * Animates a die dropping onto its spot in three phases: an eased fall and two shrinking bounces,
 * keyed by elapsed time. Position and rotation are interpolated between per-phase keys. Drop
 * resets the state with fresh random rotations and shows the object. Update advances time and
 * _physic poses the die; when it lands, _physic sets elapsed to -1, which switches Update to a
 * pulse on the die's material densities.
 */
using UnityEngine;

public class DiceDrop : MonoBehaviour {

	public int dice_number;

	public Transform			trDice;

	/// <summary>
	/// Phase lengths of 0.4, 0.3 and 0.2 s; time_key holds their running ends, 0.4, 0.7 and 0.9.
	/// </summary>
	static float[]	time_length		= new float[3]{ 0.4f, 0.3f, 0.2f };
	static float[]	time_key		= new float[3]{ time_length[0], time_length[0] + time_length[1], time_length[0] + time_length[1] + time_length[2] };

	/// <summary>
	/// ver is the height per phase: a fall from 1.5, then bounces to 0.35 and 0.1. horA holds x at
	/// each phase boundary.
	/// </summary>
	static float[]	ver				= new float[3] { 1.5f, 0.35f, 0.1f };
	static float[]	horA			= new float[4]{ -0.4f, 0.2f, 0.05f, 0.0f };

	float[]	hor				= null;
	Vector3[]	euler			= new Vector3[4];

	float	elapsed			= 0.0f;
	float	elapsedBright	= 0.0f;

	/// <summary>
	/// Expects at least 12 names. Reading materials gives this renderer its own copies, which
	/// OnDestroy destroys.
	/// </summary>
	public void		PrepareResource(string[] sprites) {
		for (int i = 0; i < 12; i ++) {
			trDice.FindChild("Dice").GetComponent<Renderer>().materials[i].SetTexture("_SubTex", ContainerSys.TexContainer.single.GetSprite(sprites[i]).texture);
		}
	}

	void	OnDestroy() {

		for (int i = 0; i < 12; i ++) {
			Object.DestroyImmediate(trDice.FindChild("Dice").GetComponent<Renderer>().materials[i]);
		}
	}

	public void	Drop() {

		hor = horA;

		// The rotation keys narrow from any angle, to ±60°, to z only, to none, so the die settles
		// flat.
		euler[0]	= new Vector3(Random.Range(-180.0f, 180.0f), Random.Range(-180.0f, 180.0f), Random.Range(-180.0f, 180.0f));
		euler[1]	= new Vector3(Random.Range(-60.0f, 60.0f), Random.Range(-60.0f, 60.0f), Random.Range(-60.0f, 60.0f));
		euler[2]	= new Vector3(0, 0, Random.Range(-60.0f, 60.0f));
		euler[3]	= Vector3.zero;

		elapsed			= 0.0f;
		elapsedBright	= 0.0f;
		eventCung		= false;

		// Poses the die at its start, 1.5 up and -0.4 across, before it first renders.
		_physic();

		transform.localEulerAngles = new Vector3(0, Random.Range(0.0f, 360.0f), 0);

		gameObject.SetActive(true);
	}

	bool	eventCung	= false;

	void Update () {
	
		if (elapsed < 0.0f) {

			elapsedBright += Time.unscaledDeltaTime;

			Renderer r = trDice.FindChild("Dice").GetComponent<Renderer>();
			// Material 0 pulses between 0.5 and 1.5 about every 0.79 s. The other materials fall
			// from 0.5 to 0.25 over the first 0.25 s.
			r.materials[0].SetFloat("_Density", 1.0f - Mathf.Cos(elapsedBright * 8.0f) * 0.5f);
			float cum = Mathf.Max(0.25f, 0.5f - elapsedBright);
			for (int i = 1; i < 12; i ++) {
				r.materials[i].SetFloat("_Density", cum);
			}

			return;
		}

		// The drop follows scaled time, while the glow above uses unscaled time.
		elapsed += Time.deltaTime;

		_physic();
	}

	void _physic() {

		if (elapsed < 0.0f) {
			return;
		}

		int		idx = 0;
		if (elapsed >= time_key[2]) {

			trDice.localPosition = Vector3.zero;
			trDice.localRotation =  Quaternion.identity;

			elapsed = -1.0f;

			return;
		} 
		else if (elapsed >= time_key[1]) {
			idx = 2;
		}
		else if (elapsed >= time_key[0]) {
			idx = 1;

			if (eventCung == false) {
				eventCung	= true;
				ContainerSys.SoundContainer.single.Play("Cung", 1.0f, false);
			}
		}

		float	tmpCum = 0.0f;
		if (idx > 0) {
			// Example: elapsed 0.55 falls in phase 1, so rate = (0.55 - 0.4) / 0.3 = 0.5, the top
			// of the 0.35 bounce.
			tmpCum = time_key[idx - 1];
		}

		float	rate  = (elapsed - tmpCum) / time_length[idx];

		Vector3	pos = Vector3.zero;
		if (idx == 0) {
		
			// Ease-in, so the fall speeds up until it touches down.
			float lerpVer = 1.0f - Mathf.Cos(rate * Mathf.PI * 0.5f);
			pos.y = Mathf.Lerp(ver[0], 0.0f, lerpVer);
		}
		else {
			float lerpVer = Mathf.Sin(rate * Mathf.PI);
			pos.y = Mathf.Lerp(0.0f, ver[idx], lerpVer);
		}
		pos.x += Mathf.Lerp(hor[idx], hor[idx + 1], rate);

		trDice.localPosition = pos;
		trDice.localRotation = Quaternion.Lerp(Quaternion.Euler(euler[idx]), Quaternion.Euler(euler[idx + 1]), rate);
	}
}
