/*
 * Walks a transform and all its descendants depth-first, passing each asset it finds to
 * Pool.InScene: an Image sprite, a RawImage texture, a MeshFilter shared mesh, and the _MainTex
 * and _BumpMap textures of each shared material on a Renderer. Used as a component, it does this
 * once in Awake for its own hierarchy. It then destroys its game object, which takes the children
 * with it.
 */
using UnityEngine;

public class AutoPooler : MonoBehaviour {
	void Awake () {
        SearchAndCache(transform);
		Destroy (this.gameObject);
	}
    public static void SearchAndCache(Transform tr)
    {
        // image sprite
        UnityEngine.UI.Image image = tr.GetComponent<UnityEngine.UI.Image>();
        if (image && image.sprite)
        {
            Pool.InScene(image.sprite);
        }
        // rawimage texture
        UnityEngine.UI.RawImage rawImage = tr.GetComponent<UnityEngine.UI.RawImage>();
        if (rawImage && rawImage.texture)
        {
            Pool.InScene(rawImage.texture);
        }
        // meshfilter sharedmesh
        MeshFilter mf = tr.GetComponent<MeshFilter>();
        if (mf && mf.sharedMesh)
        {
            Pool.InScene(mf.sharedMesh);
        }
        // material mainText
        if (tr.GetComponent<Renderer>())
        {
            foreach (Material m in tr.GetComponent<Renderer>().sharedMaterials)
                _pool(m);
        }        

        foreach (Transform cur in tr)
            SearchAndCache(cur);
    }
    static void _pool(Material m)
    {
        string[] keyReserved =
        {
            "_MainTex"
            , "_BumpMap"
        };
        foreach (string key in keyReserved)
        {
            // Shaders without the property are skipped rather than queried for a texture.
            if (!m.HasProperty(key))
                continue;
            Texture tex = m.GetTexture(key);
            if (tex)
                Pool.InScene(tex);
        }
    }
}
