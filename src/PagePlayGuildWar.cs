/*
 * Draws the guild war HUD over the map and keeps it in step with Info.GuildWarManager. Update
 * rewrites the own unit's state line every frame, and callers push in everything else. That
 * includes the party slots and the minimap tiles and unit dots, which are made on demand as Image
 * children of rtMiniMap and kept in dictionaries by key. Pings destroy themselves, and cooldown
 * overlays are found by name under "Skills". The kill history and chat are trimmed to fixed
 * lengths, and chat rows are pooled: RefreshChatBox grows the pool to the length of
 * Info.listGuildWarAllChat and hides the extra rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

/// <summary>
/// Root page of the guild war map (GuildWar scene): the own party with HP, the own unit's state,
/// a minimap of the tiles (team colours, unit dots, pings), the skill buttons with their
/// cooldowns ("Skills/&lt;Type&gt;" with "Cool" fill and "Cool/Text"), the kill history and the
/// all-team chat (GuildWarChatElt rows). GuildWarWorld and the guild war stubs drive it.
/// </summary>
public class PagePlayGuildWar : PageMgr
{
	/// <summary>
	/// Caps the shared chat list in AddAllChatMsg; MAX_HISTORY caps the kill lines the same way.
	/// </summary>
	const int MAX_CHAT = 10;
	const int MAX_HISTORY = 5;
	/// <summary>
	/// Size of one minimap tile in UI units; unit dots are half of it and pings one and a half
	/// times it.
	/// </summary>
	const float MINIMAP_CELL = 12f;
	const float PING_TIME = 2f;

	/// <summary>
	/// A static separate from PageMgr.obj, set in Awake and cleared on destroy only while it still
	/// points here.
	/// </summary>
	public static new PagePlayGuildWar obj;

	public ToggleAuto tggAuto;
	public DynamicSlot[] slotParty;
	public RectTransform rtParentUnitNick;
	public RectTransform rtParentUnitCount;
	public RectTransform rtMiniMap;
	public RectTransform rtChat;
	public Text textState;
	public Text textHistory;
	public GameObject objUI;

	/// <summary>
	/// Tiles are keyed by x * 256 + y; the dot dictionaries are keyed by unit UID.
	/// </summary>
	Dictionary<int, Image> dicTile = new Dictionary<int, Image>();
	Dictionary<long, RectTransform> dicAllyDot = new Dictionary<long, RectTransform>();
	Dictionary<long, RectTransform> dicEnemyDot = new Dictionary<long, RectTransform>();
	List<string> listHistory = new List<string>();
	List<GuildWarChatElt> listChatElt = new List<GuildWarChatElt>();

	protected override void Awake()
	{
		obj = this;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	// ------------------------------------------------------------------ info

	public void InitInfo()
	{
		RefreshInfo();
		RefreshChatBox();
		tggAuto.SetAuto(GuildWarPathFinder.isAuto);
		foreach (GuildWarSkillButton btn in GetComponentsInChildren<GuildWarSkillButton>(true))
			btn.Refresh();
	}

	protected override void Update()
	{
		base.Update();
		RefreshState();
	}

	/// <summary>The status board of both teams (PopupGuildWarStatusBoard), asked for at once and then every 15 s.</summary>
	public void OpenStatusBoard()
	{
		PageMgr.Add("PopupGuildWarStatusBoard");
		FenviDex.JGuildClient.Obj.GWarStatusBoard_REQ();
	}

	public void RefreshInfo()
	{
		JGuildWarUser user = Info.GuildWarManager.ownUser;
		for (int i = 0; i < slotParty.Length; i++)
		{
			// A slot is shown only when the own user has a unit at that index, so a null user
			// hides all of them.
			bool has = user != null && i < user.m_listUnitInfo.Count;
			slotParty[i].gameObject.SetActive(has);
			if (!has)
				continue;
			slotParty[i].SetUnitInfo(user.m_listUnitInfo[i]);
			slotParty[i].SetUnitHP(user.m_listUnitInfo[i].m_fHP);
			// Party slots only display and cannot be pressed.
			slotParty[i].SetBtnEnable(false);
		}
		RefreshState();
	}

	/// <summary>
	/// Shows what the own unit is doing (idle, moving, dead, resting) and the seconds it waits: a
	/// piece that arrived keeps the Move state (GuildWarUnit.MovePos) and is idle once its move
	/// cooldown is over.
	/// </summary>
	public void RefreshState()
	{
		JGuildWarUser user = Info.GuildWarManager.ownUser;
		if (textState == null || user == null)
			return;
		JGuildWarManager.EUnitState state = (JGuildWarManager.EUnitState)user.m_byState;
		if (state == JGuildWarManager.EUnitState.Move && user.m_nCoolTime <= 0)
			state = JGuildWarManager.EUnitState.Idle;
		// Move with cooldown 3 shows "Move 3", and Move with cooldown 0 shows "Idle".
		string text = user.m_nCoolTime > 0 ? state + " " + user.m_nCoolTime : state.ToString();
		// Because this runs every frame, the text is only assigned when it changes.
		if (textState.text != text)
			textState.text = text;
	}

	public void HideUI()
	{
		if (objUI != null)
			objUI.SetActive(false);
	}

	// ------------------------------------------------------------------ minimap

	RectTransform _new_mark(string name, Color col, float size)
	{
		GameObject go = new GameObject(name);
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.SetParent(rtMiniMap, false);
		// Marks are anchored top-left, so _pos counts y downward with negative values.
		rt.anchorMin = rt.anchorMax = new Vector2(0f, 1f);
		rt.sizeDelta = new Vector2(size, size);
		go.layer = rtMiniMap.gameObject.layer;
		Image img = go.AddComponent<Image>();
		img.color = col;
		// Marks do not catch pointer events, so they never block input to what lies under the
		// minimap.
		img.raycastTarget = false;
		return rt;
	}

	Vector2 _pos(byte x, byte y)
	{
		// Places a mark at its cell's centre: x=2, y=1 gives (30, -18) with 12-unit cells.
		return new Vector2((x + 0.5f) * MINIMAP_CELL, -(y + 0.5f) * MINIMAP_CELL);
	}

	static Color _team_col(JDict.EGuildWarTeam team)
	{
		return team == JDict.EGuildWarTeam.eRed ? new Color(1f, 0.3f, 0.2f, 0.6f) : new Color(0.2f, 0.5f, 1f, 0.6f);
	}

	public void RefreshMiniMap(byte x, byte y, JDict.EGuildWarTeam team)
	{
		// Both coordinates are bytes below 256, so each cell gets its own key: (3, 7) gives 775.
		int key = x * 256 + y;
		Image tile;
		if (!dicTile.TryGetValue(key, out tile))
		{
			RectTransform rt = _new_mark("Tile_" + x + "_" + y, Color.clear, MINIMAP_CELL);
			rt.anchoredPosition = _pos(x, y);
			// Tiles go to the front of the child list so they draw under dots and pings.
			rt.SetAsFirstSibling();
			tile = rt.GetComponent<Image>();
			dicTile.Add(key, tile);
		}
		tile.color = _team_col(team);
	}

	void _set_dot(Dictionary<long, RectTransform> dic, long uid, byte x, byte y, Color col)
	{
		RectTransform dot;
		// A dot whose object was destroyed compares as null in Unity and is made again.
		if (!dic.TryGetValue(uid, out dot) || dot == null)
		{
			dot = _new_mark("Unit_" + uid, col, MINIMAP_CELL * 0.5f);
			dic[uid] = dot;
		}
		dot.anchoredPosition = _pos(x, y);
	}

	void _remove_dot(Dictionary<long, RectTransform> dic, long uid)
	{
		RectTransform dot;
		if (dic.TryGetValue(uid, out dot))
		{
			// The object is destroyed and the entry removed, so a later refresh of the same UID
			// makes a new dot.
			if (dot != null)
				Destroy(dot.gameObject);
			dic.Remove(uid);
		}
	}

	public void RefreshMiniMapAllyUnit(long uid, byte x, byte y)		{ _set_dot(dicAllyDot, uid, x, y, Color.green); }
	public void RefreshMiniMapEnemyUnit(long uid, byte x, byte y)		{ _set_dot(dicEnemyDot, uid, x, y, Color.red); }
	public void RemoveMiniMapAllyUnit(long uid, byte x, byte y)		{ _remove_dot(dicAllyDot, uid); }
	public void RemoveMiniMapEnemyUnit(long uid, byte x, byte y)		{ _remove_dot(dicEnemyDot, uid); }

	/// <summary>A detect skill lit the tile: a mark blinks there for a moment.</summary>
	public void StartPing(byte x, byte y)
	{
		RectTransform rt = _new_mark("Ping", Color.yellow, MINIMAP_CELL * 1.5f);
		rt.anchoredPosition = _pos(x, y);
		// Nothing keeps track of the ping; Unity destroys it after PING_TIME seconds.
		Destroy(rt.gameObject, PING_TIME);
	}

	// ------------------------------------------------------------------ skills

	Transform _skill(GuildWarSkillButton.Type type)
	{
		// Skill buttons are searched under objUI when it is set, otherwise under the page itself.
		return objUI != null ? objUI.transform.FindChild("Skills/" + type.ToString()) : transform.FindChild("Skills/" + type.ToString());
	}

	public void OnPressAtk(GuildWarSkillButton.Type type)
	{
		Transform tr = _skill(type);
		if (tr != null)
			Any3D.AddGUIEffect(tr, "btnpressround");
	}

	/// <summary>percent is the part of the cooldown run (1 ready, GuildWarWorld._update_skill_cooltime); text the seconds left.</summary>
	public void UpdateCooltime(GuildWarSkillButton.Type type, float percent, string text)
	{
		Transform tr = _skill(type);
		if (tr == null)
			return;
		Transform trCool = tr.FindChild("Cool");
		if (trCool == null)
			return;
		// With percent 0.25 the overlay stays visible and is filled to 0.75; at 1 it is hidden.
		trCool.gameObject.SetActive(percent < 1f);
		trCool.GetComponent<Image>().fillAmount = 1f - percent;
		Text txt = trCool.GetComponentInChildren<Text>();
		if (txt != null)
			txt.text = text;
	}

	public void UseSkillHaste(bool bHaste)
	{
		Transform tr = _skill(GuildWarSkillButton.Type.Haste);
		if (tr == null)
			return;
		Transform trOn = tr.FindChild("On");
		if (trOn != null)
			trOn.gameObject.SetActive(bHaste);
	}

	// ------------------------------------------------------------------ history, chat

	public void RefreshHistory(JGuildWarManager.WarHistory history)
	{
		// Each kill is shown as "killer > victim".
		listHistory.Add(history.kill_nick + " > " + history.die_nick);
		// The oldest lines are dropped so at most MAX_HISTORY remain.
		while (listHistory.Count > MAX_HISTORY)
			listHistory.RemoveAt(0);
		if (textHistory != null)
			textHistory.text = string.Join("\n", listHistory.ToArray());
	}

	public void AddAllChatMsg(byte byTeam, string strNick, string strMsg, bool isGuildChat)
	{
		// Only stores the message in the shared list; rows on screen change when RefreshChatBox
		// runs.
		Info.listGuildWarAllChat.Add(new Info.ChatSimpleInfo(byTeam, strNick, strMsg, isGuildChat));
		while (Info.listGuildWarAllChat.Count > MAX_CHAT)
			Info.listGuildWarAllChat.RemoveAt(0);
	}

	public void RefreshChatBox()
	{
		if (rtChat == null)
			return;

		List<Info.ChatSimpleInfo> list = Info.listGuildWarAllChat;
		// The pool only grows, and rows beyond the list length are hidden in the loop below.
		while (listChatElt.Count < list.Count)
		{
			GameObject go = Instantiate(UIContainer.single.Get("GuildWarChatElt")) as GameObject;
			go.name = "Chat" + listChatElt.Count;
			RectTransform rt = (RectTransform)go.transform;
			rt.SetParent(rtChat);
			UtilSys.JUtil.InitTransform(rt);
			listChatElt.Add(go.GetComponent<GuildWarChatElt>());
		}

		float y = 0f;
		for (int i = 0; i < listChatElt.Count; i++)
		{
			bool has = i < list.Count;
			listChatElt[i].gameObject.SetActive(has);
			if (!has)
				continue;
			listChatElt[i].SetInfo(list[i]);
			RectTransform rt = (RectTransform)listChatElt[i].transform;
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
			// Rows are stacked downward from the top; three rows 30 high end with y at -90.
			y -= rt.rect.height;
		}
		// The chat area's height becomes the total row height, 90 in that example.
		rtChat.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
	}

	/// <summary>A voice clip started or stopped: its row is redrawn from the guild chat.</summary>
	public void RefreshChatBox(JChatMsg.ContentType contType, long linkUID, bool play)
	{
		foreach (GuildWarChatElt elt in listChatElt)
		{
			// Only rows that match the content type and link UID are redrawn; a row with no
			// matching guild chat content keeps its text.
			if (!elt.Equals(contType, linkUID))
				continue;
			Info.ChatContent content = Info.listGuildChatContent.Find(c => c.link_uid == linkUID);
			if (content != null)
				elt.SetInfo(content);
		}
	}
}
