/*
 * Plays a named effect and a sound on a UI element when it is enabled. When it is disabled, the
 * effect is removed and next_function runs once. The effect hangs under the GUIEff child.
 */
using UnityEngine;
using ContainerSys;

public class GUIEffect : MonoBehaviour
{
	public delegate void pVoidFunc();

	public pVoidFunc next_function;
	public string eff;
	public string sound;
	public float volume = 1.0f;
	
	Transform trEff;
	int uid = -1;

    void Awake()
    {
		trEff = transform.FindChild("GUIEff");
		if (trEff == null)
		{
			trEff = Any.NewGameObject("GUIEff", transform).transform;
			trEff.gameObject.layer = 14;
		}

		RectTransform trMine = (RectTransform)transform;
		// Scaled by the element's width; a 100-wide element gives (100, 100, 1).
		float scale = trMine.sizeDelta.x;
		trEff.localScale = new Vector3(scale, scale, 1.0f);
	}

    void OnEnable()
    {
		if (string.IsNullOrEmpty(eff))
			return;
		if (EffectSys.EffManager.single == null)
			return;

		EffectSys.Effect add = EffectSys.EffManager.single.Add(eff, trEff);
		if (add)
		{
			PageMgr.GetUIEffectCam();

			Any.ChangeLayer(trEff, 14);
			uid = add.uid;
			// Cleared so each plays once; the sound is also skipped when eff is empty or no
			// manager exists.
			eff = string.Empty;
		}
		if (!string.IsNullOrEmpty(sound))
		{
			SoundContainer.single.Play(sound, volume);
			sound = string.Empty;
		}
	}

    void OnDisable()
    {
		if(uid != -1)
		{
			if(EffectSys.EffManager.single)
				EffectSys.EffManager.single.RemoveEff(uid);
			uid = -1;

			if(next_function != null)
			{
				next_function();
				next_function = null;
			}
		}
    }
}
