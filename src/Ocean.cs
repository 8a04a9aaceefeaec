/*
 * Animates an ocean material by rotating a wave offset around a circle each frame, in play mode
 * and in the editor. On first update it caches the shared material and overwrites the mesh UVs
 * with four fixed coordinates.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Ocean : MonoBehaviour
{
    bool init = false;

    Material mat;
    Material matAlpha;

	void Init()
	{
        if (false == init)
        {
            init = true;

            Vector2[] uv = new Vector2[4]
	        {
		        new Vector2(0, 0),
		        new Vector2(1, 1),
		        new Vector2(1, 0),
		        new Vector2(0, 1) 
	        };

            mat = ((Renderer)GetComponent("Renderer")).sharedMaterial; ;
        	
            Mesh msh = (Mesh)((MeshFilter)GetComponent("MeshFilter")).sharedMesh;
            // Assigned to sharedMesh, so every object using this mesh gets these UVs.
            msh.uv = uv;
        }
	}
	void Update()
	{
        Init();

		float a = Time.time * 0.25f;
		// The angle advances 0.25 rad per second; the second pair is the first negated. For
		// example, at t=0 the offset is (0.4, 0, -0.4, 0).
		Vector4 offset = new Vector4(Mathf.Cos(a), Mathf.Sin(a), Mathf.Cos(a + Mathf.PI), Mathf.Sin(a + Mathf.PI)) * 0.4f;
		Vector4 offset2 = new Vector4(offset.x, offset.y, offset.z, offset.w);
		mat.SetVector("_WaveOffset", offset2);
	}
}
