/*
 * Builds a curved band mesh centred on local +z. The bottom arc has radius 1 at y 0 and the top
 * arc has radius rateOut at y 1, spanning wideAngle degrees in slices of at most MINI_ANGLE. Start
 * builds it only when no mesh is assigned.
 */
using UnityEngine;

public class HorizonBuilder : MonoBehaviour {

	public int wideAngle = 90;
	public float rateOut = 1.2f;

	static float MINI_ANGLE = 10.0f;
	public int renderQueue = -1;

	void Start() {

		MeshFilter	meshCom = GetComponent<MeshFilter>();
		if (!meshCom.sharedMesh) { 
			Refresh(); 
		} 
	}

	public void Refresh() {
		
		// Angles below 10 or a non-positive rateOut leave the existing mesh untouched.
		if (wideAngle < 10) {
			return;
		}
		if (rateOut <= 0.0f) {
			return;
		}

		// Example: wideAngle 95 gives ceil(9.5) = 10 slices, 11 vertex pairs and 60 indices.
		// Because the last pair is pinned to angMax, the final slice spans 5°.
		int NUM = Mathf.CeilToInt(wideAngle / MINI_ANGLE);
		int NUM_VERTEX = NUM + 1;

		int numVertices = NUM_VERTEX * 2;
		int numIndices = NUM * 6;

		int[]		index = new int[numIndices];
		Vector3[]	vertex = new Vector3[numVertices];
		Vector2[]	uv	= new Vector2[numVertices];

		float angMin = wideAngle * -0.5f * Mathf.Deg2Rad;
		float angMax = wideAngle * 0.5f * Mathf.Deg2Rad;
		float angMini = MINI_ANGLE * Mathf.Deg2Rad;

		for (int i = 0; i < NUM_VERTEX; i++) {
		
			int ptr = i * 2;

			float ang = (i < (NUM_VERTEX - 1)) ? angMin + i * angMini : angMax;

			float x = Mathf.Sin(ang);
			float z = Mathf.Cos(ang);

			vertex[ptr+0] = new Vector3(x, 0, z);
			vertex[ptr+1] = new Vector3(x * rateOut, 1, z * rateOut);

			// u runs from 0 to 1 across the arc, so the texture stretches over the whole span.
			float rate = (ang - angMin) / (angMax - angMin);

			uv[ptr+0] = new Vector2(rate, 0);
			uv[ptr+1] = new Vector2(rate, 1);
		}

		for (int i = 0; i < NUM; i++) {

			int r = i * 6;
			int v = i * 2;

			// Each slice is two triangles sharing the edge between vertices v + 1 and v + 2.
			index[r+0] = v + 0;
			index[r+1] = v + 1;
			index[r+2] = v + 2;

			index[r+3] = v + 2;
			index[r+4] = v + 1;
			index[r+5] = v + 3;
		}

		Mesh m = new Mesh();
		m.name = "horizon";
		m.vertices = vertex;
		m.triangles = index;
		m.uv = uv;
		m.Optimize();

		MeshFilter	mf = gameObject.GetComponent<MeshFilter>();
		mf.sharedMesh = m;

		// A value of -1 keeps the material's render queue; any other value is set on this
		// renderer's material instance.
		if (renderQueue != -1) {
			GetComponent<Renderer>().material.renderQueue = renderQueue;
		}
	}
}
