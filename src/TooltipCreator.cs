/*
 * Gives UI objects tooltips that show while the object is held down. Each static Add finds or adds
 * the one creator on the target object and stores a prefab name and a closure that calls the
 * matching ShowTooltip with Add's arguments, so a later Add on the same object replaces an earlier
 * one. On pointer down, Show takes the single tooltip instance for that prefab name from a static
 * cache and creates it on first use. It then moves the tooltip under the pressed object's root
 * canvas, marks this creator as owner and runs the closure. Because all creators share these
 * instances, Hide and RefreshTooltip act only while this creator still owns the tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// Put on a UI object by the static Add overloads (one per Tooltip.ShowTooltip overload): while the
/// object is pressed, the shared tooltip view ("Tooltip", or "TooltipArenaEnemy" for arena
/// opponents) is shown on the object's canvas with what Add stored; releasing hides it. A
/// disabled creator shows nothing.
/// </summary>
public class TooltipCreator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	const string PREFAB_TOOLTIP = "Tooltip";
	const string PREFAB_ARENA_ENEMY = "TooltipArenaEnemy";

	/// <summary>
	/// Holds one instance per prefab name for all creators; a destroyed instance compares equal to
	/// null through Unity's overload, so _get_tooltip builds a new one.
	/// </summary>
	static Dictionary<string, TooltipBase> dicTooltip = new Dictionary<string, TooltipBase>();

	string prefabName = PREFAB_TOOLTIP;
	System.Action<TooltipBase> show;
	TooltipBase showing;

	static TooltipCreator _set(Component target, string prefab, System.Action<TooltipBase> show)
	{
		if (target == null)
			return null;

		// Any component of the same GameObject finds the same creator.
		TooltipCreator creator = target.GetComponent<TooltipCreator>();
		if (creator == null)
			creator = target.gameObject.AddComponent<TooltipCreator>();

		creator.prefabName = prefab;
		creator.show = show;
		// Re-enables a creator that Off disabled.
		creator.enabled = true;
		return creator;
	}

	static TooltipCreator _set(Component target, System.Action<Tooltip> show)
	{
		// The cast throws when shown if the "Tooltip" prefab's TooltipBase is not a Tooltip.
		return _set(target, PREFAB_TOOLTIP, t => show((Tooltip)t));
	}

	/// <summary>
	/// The arguments are captured now, but ShowTooltip runs on each press, so reference arguments
	/// are read as they are at that time.
	/// </summary>
	public static void Add(DynamicSlot slot, bool anotherInfo = false)						{ _set(slot, t => t.ShowTooltip(slot, anotherInfo)); }
	public static void Add(SkillElt elt)													{ _set(elt, t => t.ShowTooltip(elt)); }
	public static void Add(AccountSkillElt elt)												{ _set(elt, t => t.ShowTooltip(elt)); }
	public static void Add(MagicEffectElt elt, float fValRatio = 1f)						{ _set(elt, t => t.ShowTooltip(elt, fValRatio)); }
	/// <summary>
	/// These overloads attach to tran, so the press must land on tran's object.
	/// </summary>
	public static void Add(DictSkillInfo info, Transform tran, bool simpleSkill = false)	{ _set(tran, t => t.ShowTooltip(info, tran, simpleSkill)); }
	public static void Add(ChapterRewardElt elt, Transform tran)							{ _set(tran, t => t.ShowTooltip(elt, tran)); }
	public static void Add(JEventBaseInfo eventInfo, Transform tran)						{ _set(tran, t => t.ShowTooltip(eventInfo, tran)); }
	public static void Add(JDictTranscendInfo info, Transform tran)							{ _set(tran, t => t.ShowTooltip(info, tran)); }
	public static void Add(JDictQuestStepInfo questInfo, Transform tran)					{ _set(tran, t => t.ShowTooltip(questInfo, tran)); }
	public static void Add(string strName, string strDesc, Transform tran)					{ _set(tran, t => t.ShowTooltip(strName, strDesc, tran)); }
	public static void Add(JDictRelationShipInfo info, Transform tran)						{ _set(tran, t => t.ShowTooltip(info, tran)); }
	public static void Add(JDictGuildWarBuffInfo info, int guildDonate, int enemyDonate, Transform tran) { _set(tran, t => t.ShowTooltip(info, guildDonate, enemyDonate, tran)); }
	public static void Add(JDictWorldRaidBuffInfo info, long totalDonate, Transform tran)	{ _set(tran, t => t.ShowTooltip(info, totalDonate, tran)); }
	public static void Add(AchieveElt elt, short sType)										{ _set(elt, t => t.ShowTooltip(elt, sType)); }
	public static void Add(JHeltantDefAreaInfo areaInfo, JHeltantDefEnterInfo enterInfo, Transform tran) { _set(tran, t => t.ShowTooltip(areaInfo, enterInfo, tran)); }
	public static void Add(ContentsRewardElt elt, List<JRewardInfo> listRewardInfo)			{ _set(elt, t => t.ShowTooltip(elt, listRewardInfo)); }
	public static void Add(EContentType eType, List<JRewardInfo> listRewardInfo, Transform tran) { _set(tran, t => t.ShowTooltip(eType, listRewardInfo, tran)); }
	public static void Add(JArenaOtherInfo jInfo, Transform tran)
	{
		_set(tran, PREFAB_ARENA_ENEMY, t => ((TooltipArenaEnemy)t).ShowTooltip(jInfo, tran));
	}

	/// <summary>Hides the tooltip of obj and stops obj from showing one.</summary>
	public static void Off(GameObject obj)
	{
		if (obj == null)
			return;
		TooltipCreator creator = obj.GetComponent<TooltipCreator>();
		if (creator == null)
			return;
		creator.Hide();
		// Disabling an active creator also runs OnDisable, whose Hide then finds showing already
		// null.
		creator.enabled = false;
	}

	TooltipBase _get_tooltip()
	{
		TooltipBase tooltip;
		if (dicTooltip.TryGetValue(prefabName, out tooltip) && tooltip != null)
			return tooltip;

		GameObject prefab = UIContainer.single.Get(prefabName);
		if (prefab == null)
			return null;
		GameObject objTooltip = Instantiate(prefab) as GameObject;
		objTooltip.name = prefabName;
		tooltip = objTooltip.GetComponent<TooltipBase>();
		// Replaces a cached entry that was destroyed.
		dicTooltip[prefabName] = tooltip;
		return tooltip;
	}

	public void Show()
	{
		// show is null on a creator that was added without Add, and then nothing is shown.
		if (!enabled || show == null)
			return;

		TooltipBase tooltip = _get_tooltip();
		if (tooltip == null)
			return;

		// The tooltip lives on the canvas of the object it explains, so it is drawn with that page.
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas != null)
		{
			Transform root = canvas.rootCanvas.transform;
			// The tooltip is reparented only when it moves to another root canvas, then stretched
			// over it with anchors from 0 to 1 and a zero sizeDelta.
			if (tooltip.transform.parent != root)
			{
				tooltip.transform.SetParent(root, false);
				UtilSys.JUtil.InitTransform(tooltip.transform);
				RectTransform rt = tooltip.transform as RectTransform;
				if (rt != null)
				{
					rt.anchorMin = Vector2.zero;
					rt.anchorMax = Vector2.one;
					rt.sizeDelta = Vector2.zero;
				}
			}
			tooltip.gameObject.layer = canvas.gameObject.layer;
		}

		// A later creator's Show takes ownership, after which an earlier creator's Hide leaves the
		// tooltip up.
		tooltip.owner = gameObject;
		tooltip.creator = this;
		showing = tooltip;
		show(tooltip);
	}

	/// <summary>Shows the tooltip again with the stored content, if this creator's tooltip is up.</summary>
	public void RefreshTooltip()
	{
		// Redraws only while the tooltip is visible and still owned by this creator.
		if (showing != null && showing.creator == this && showing.gameObject.activeSelf)
			show(showing);
	}

	public void Hide()
	{
		if (showing != null && showing.creator == this)
			showing.gameObject.SetActive(false);
		// Cleared even when another creator owns the tooltip now.
		showing = null;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		Show();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Hide();
	}

	void OnDisable()
	{
		Hide();
	}
}
