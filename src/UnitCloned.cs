/*
 * Fades out a cloned mesh. On start each material's shader is swapped for one looked up by its
 * name, then alpha falls linearly from 1 to 0 over timeLength seconds. The object is destroyed on
 * the frame after alpha reaches 0, and its materials and mesh are freed with it.
 */
using UnityEngine;

public class UnitCloned : MonoBehaviour
{
	void Start () 
	{
		_change_shader();
		timeToStart = Time.timeSinceLevelLoad;
		timeLengthInv = 1f / timeLength;
	}
	// @shader 교체 = 재료가 밝아진다
	protected void _change_shader()
	{
		foreach(Material mat in base.GetComponent<Renderer>().materials)
		{
			Shader replacer;
			// Shaders with no entry in the lookup are logged and left as they are.
			if(!Info.dicReplacerClone.TryGetValue(mat.shader.name, out replacer)){
				Debug.LogError("Can not replace shader '"+ mat.shader.name +"'");
				continue;
			}
			mat.shader = replacer;
		}
	}
	void Update()
	{
		if(0f == col.a) Destroy(gameObject);
		
		float dif = Time.timeSinceLevelLoad - timeToStart;
		// Example: with timeLength 2, 0.5 s in gives alpha 1 - 0.25 = 0.75; Max stops at exactly 0
		// so the equality check above can fire.
		col.a = Mathf.Max(0f, 1f - dif * timeLengthInv);
		foreach(Material mat in base.GetComponent<Renderer>().materials) mat.color = col;
	}
	void OnDestroy()
	{
		MeshRenderer rend = base.GetComponent<MeshRenderer>();
		foreach(Material mat in rend.sharedMaterials) DestroyImmediate(mat);
		rend.sharedMaterial = null;
		rend.sharedMaterials = new Material[0];

		MeshFilter meshFilter = base.GetComponent<MeshFilter>();
		DestroyImmediate(meshFilter.sharedMesh);
		meshFilter.sharedMesh = null;
	}
	// @member
	public float timeLength = 1f;
	public Color col = Color.white;
	private float timeToStart;
	private float timeLengthInv;
}
