/*
 * Spawns the WorldGUI prefab for the nearest ancestor Page and wires up its owner, its creator and
 * the rect it follows. While it lives, global shadow distance, ambient light and rim colour are
 * changed. Enabling and disabling are mirrored onto the spawned object; OnDestroy restores shadow
 * distance and ambient light and destroys it.
 */
using UnityEngine;

public class WorldGUICreator: MonoBehaviour
{
	public GameObject prefab_world = null;
	[HideInInspector]
	public WorldGUI worldGUI = null;
	private float origin_shadow_distance = 8f;
	private Color origin_ambient = Color.black;

	void Awake()
	{
		PageMgr.using_extern_camera = true;

		Page page = null;
		Transform trParent = transform.parent;
		// Walks up from the parent until some ancestor has a Page.
		while (page == null)
		{
			page = trParent.GetComponent<Page>();
			trParent = trParent.parent;
		}
		GameObject clone = GameObject.Instantiate(prefab_world) as GameObject;
		clone.name = "WorldGUI";
		worldGUI = clone.GetComponent<WorldGUI>();
		worldGUI.owner = page;
		worldGUI.creator = this;
		worldGUI.canvas.sortingOrder = 0;
		worldGUI.rtOwner = (RectTransform)transform;

		// The originals are saved before being overridden so OnDestroy can put them back.
		origin_shadow_distance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance = 8f;
		origin_ambient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = new Color(0.47f, 0.26f, 0.39f, 0f);
		UnitBase.colRim = new Color32(199, 123, 79, 0);
	}

	void OnEnable()
	{
		worldGUI.gameObject.SetActive(true);
	}

	void OnDisable()
	{
		if (worldGUI)
		{
			worldGUI.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		PageMgr.using_extern_camera = false;

		QualitySettings.shadowDistance = origin_shadow_distance;
		RenderSettings.ambientLight = origin_ambient;

		if (worldGUI)
		{
			// The link is cleared before destroying, so WorldGUI.OnDestroy does not write back to
			// this creator.
			worldGUI.creator = null;
			Destroy(worldGUI.gameObject);
		}
	}
}
