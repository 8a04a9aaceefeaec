/*
 * If renderQueue is non-negative, applies it once to the renderer's shared material, then removes
 * this component.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue = -1;

	void Start ()
	{
        if (renderQueue >= 0 && GetComponent<Renderer>()) GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
		Destroy(this);
	}
}
