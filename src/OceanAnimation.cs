/*
 * Each frame sets _WaveOffset on one shared material to two opposite points on a circle of radius
 * 0.4, turning once about every 25 s, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OceanAnimation : MonoBehaviour {
	
	private new Renderer renderer;
	
	// 머터리얼 번호
	public int idxMat = -1;

	void Start () {
		renderer = GetComponent<Renderer> ();
	}
	
	void Update () {

		if (idxMat == -1) {
			return;
		}
		
		float offset = Time.time * 0.25f;
		Vector4 v	= new Vector4 (Mathf.Cos(offset), Mathf.Sin(offset), Mathf.Cos(offset + Mathf.PI), Mathf.Sin(offset + Mathf.PI)) * 0.4f;
		
		Vector4 offset1 = new Vector4 (v.x, v.y, v.z, v.w);
		
		renderer.sharedMaterials [idxMat].SetVector ("_WaveOffset", offset1);
	}
}
