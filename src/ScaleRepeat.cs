using UnityEngine;

/// <summary>Pulses the object's scale between minScale and maxScale, speed cycles per second.</summary>
public class ScaleRepeat : MonoBehaviour
{
	public float minScale = 0.8f;
	public float maxScale = 1.2f;
	public float speed = 1f;

	float timer;

	void OnEnable()
	{
		timer = 0f;
	}

	void Update()
	{
		timer += Time.unscaledDeltaTime * speed;
		float rate = 0.5f - Mathf.Cos(timer * Mathf.PI * 2f) * 0.5f;
		transform.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, rate);
	}
}
