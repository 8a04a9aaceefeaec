using UnityEngine;

/// <summary>
/// Base of the popups that show a unit or spirit in 3D beside the panel (PageUnitInfo,
/// PageSpiritInfo, PageAnotherUnitInfo). The view holds a WorldGUICreator (world) that makes the
/// 3D view; while the page is open the UI is drawn by the extra UI camera, which is given back
/// when the page hides (offExtraUICam then stays true). The model turns by drag only while the
/// page has focus (canUpdateRoll).
/// </summary>
public class PageWorldGUI : PageTiny
{
	[HideInInspector] public WorldGUICreator world;

	protected bool offExtraUICam = false;

	public bool canUpdateRoll
	{
		get { return PageMgr.focused == this && !isAnimation; }
	}

	protected override void Awake()
	{
		PageMgr.UseExtraUICam(true);
		base.Awake();
		world = GetComponentInChildren<WorldGUICreator>(true);
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Hide(bool destroy)
	{
		if (!offExtraUICam)
		{
			PageMgr.UseExtraUICam(false);
			offExtraUICam = true;
		}
		base.Hide(destroy);
	}

	/// <summary>Plays a GUI effect with its sound over the 3D view; with quake the page shakes too.</summary>
	public void ShowEffect(string eff, string sound, bool quake)
	{
		Transform tr = world != null ? world.transform : transform;
		Any3D.AddGUIEffect(tr, eff, sound, 1f);
		if (quake)
			Any3D.AddGUIQuake(gameObject, 16, 0);
	}
}
