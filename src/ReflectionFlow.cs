/*
 * Turns the material's _Reflection matrix around axis at speed degrees per second.
 */
using UnityEngine;

public class ReflectionFlow : MonoBehaviour
{
	private float elapsed;
	public Material material;
	public Vector3 axis = Vector3.up;
	public float speed = 1.0f;

	void Start()
	{
		if (material == null) material = GetComponent<Renderer>().material;
	}

	void Update()
	{
		elapsed+=Time.deltaTime * speed;
		// Subtracting keeps the angle bounded: 370 becomes 10, which is the same rotation.
		if (elapsed > 360.0f) elapsed-=360.0f;

		Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(elapsed, axis.normalized), Vector3.one);
        material.SetMatrix("_Reflection", m);
	}
}
