/*
 * Reports one renderer's on-screen state to its owner SeeThrough and swaps that renderer's shaders
 * when the owner says a target is inside. Awake records each material slot's original shader.
 * Going inner picks one of two found shaders for each material by its render queue, and going back
 * restores the recorded ones.
 */
using UnityEngine;

public class SeeThroughElt : MonoBehaviour
{
	[HideInInspector]
	public SeeThrough owner;

	private bool inner, visible;

	private Shader[] shdOrigin;
	private Shader shdAlpha, shdAlphaTrans;
	private GameObject objDepth;
	private new Renderer renderer;

	void Awake () {
		renderer = GetComponent<Renderer>();

		if(renderer.sharedMaterials.Length > 0){			
			shdOrigin = new Shader[renderer.sharedMaterials.Length];
			for(int i=0; i< renderer.sharedMaterials.Length; i++){
				shdOrigin[i] = renderer.sharedMaterials[i].shader;
			}
		}

		shdAlpha = Shader.Find("JCR/NormalAlpha");		
		shdAlphaTrans = Shader.Find("JCR/NormalAlphaTrans");
	}

	void OnBecameVisible(){
		// The visible flag keeps repeated callbacks from counting this renderer twice in the
		// owner.
		if(visible) return;

		visible = true;
		owner.AddVisible();
	}

	void OnBecameInvisible(){
		if(!visible) return;

		visible = false;
		owner.RemoveVisible();
	}

	public void SetInner(bool innerTo){		
		if(inner == innerTo) return;

		inner = innerTo;
		_changed_inner();
	}

	void _changed_inner(){
		if(objDepth){
			objDepth.SetActive(inner);
		}			

		if(inner){
			foreach(Material mat in renderer.materials){
				if(mat.renderQueue < 2450) mat.shader = shdAlpha;
				else mat.shader = shdAlphaTrans;
			}
		}else {
			for(int i=0; i<renderer.materials.Length; i++){
				renderer.sharedMaterials[i].shader = shdOrigin[i];        
			}
		}
	}
}
