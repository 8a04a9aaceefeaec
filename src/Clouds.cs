/*
 * Moves each cloud in a straight line across its local XZ plane at a fixed height and wraps it
 * back to its start near the end. It also fades the clouds' tint alpha in or out, and deactivates
 * the object once the fade-out completes. Timing uses unscaled delta time, so a zero
 * Time.timeScale does not stop the drift or the fade.
 */
using UnityEngine;

public class Clouds : MonoBehaviour {
	public float heightDefault = 0.8f;
	public float speed = 1.0f;
	public Transform[] trClouds;
	/// <summary>
	/// x,y are the start X,Z and z,w are the end X,Z; moving and rateStart need at least as many
	/// entries as trClouds.
	/// </summary>
	public Vector4[] moving;
	public float[] rateStart;

	private Vector3[] start;
	private Vector3[] end;

	void Awake() {
		start = new Vector3[trClouds.Length];
		end = new Vector3[trClouds.Length];
		for (int i=0;i<trClouds.Length;++i) {
			start[i] = new Vector3(moving[i].x, heightDefault, moving[i].y);
			end[i] = new Vector3(moving[i].z, heightDefault, moving[i].w);
			trClouds[i].localPosition = Vector3.Lerp(start[i], end[i], rateStart[i]);
			// Written on sharedMaterial, so the queue change applies to every renderer using that
			// material.
			trClouds[i].GetComponent<Renderer>().sharedMaterial.renderQueue = 3100;
		}
	}

    bool fadeout = true;
    float alpha = 1.0f;
    public void FadeIn()
    {
        gameObject.SetActive(true);
        fadeout = false;
    }

    public void FadeOut()
    {
        fadeout = true;
    }
	void Update() {
        if (fadeout)
        {
            // Alpha drops 0.5 per second, so from the fade-in cap of 0.4 it reaches 0 in 0.8 s.
            alpha = Mathf.Max(0.0f, alpha - Time.unscaledDeltaTime * 0.5f);
            if (alpha == 0.0f)
            {
				if( gameObject.activeSelf )
					gameObject.SetActive(false);
            }
        }
        else
            alpha = Mathf.Min(0.4f, alpha + Time.unscaledDeltaTime * 0.5f);

		for (int i=0;i<trClouds.Length;++i) {
			Vector3 target = Vector3.MoveTowards(trClouds[i].localPosition, end[i], speed * Time.unscaledDeltaTime);
			// Within sqrt(0.005), about 0.07 units, of the end point, the cloud is sent back to
			// its start so the drift loops.
			if (Vector3.SqrMagnitude(target - end[i]) < 0.005f)
				target = start[i];
			trClouds[i].localPosition = target;

            trClouds[i].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1.0f, 1.0f, 1.0f, alpha));
		}
	}
}
