/*
 * Builds and runs the client-side board scene of a guild war: once the dictionaries finish
 * loading, it spawns one tile object per map cell, one unit object per non-Permanent user, and
 * places the camera over the player's own position. Shared state lives mostly in
 * Info.GuildWarManager (map, teams, own user, selected tile, cooldowns), and this component
 * mirrors it into tiles, units and effects. Refresh calls then keep that mirror in step: unit
 * visibility per tile, the four direction arrows around the selected tile, skill effects, and
 * detect ("freezing") markers stored per tile position. Update only redraws skill cooldowns, and
 * pausing the application leaves the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EffectSys;
using ContainerSys;
using JDict;
using JDictSys;
using GuildWarSkillType = GuildWarSkillButton.Type;

public class GuildWarWorld : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable; several methods reach unit lists and prefabs through this static rather
	/// than through this, so it must point at the live instance.
	/// </summary>
	public static GuildWarWorld obj = null;

	public enum EHero
	{
		HuchieNedbal = 1,
		KarlHeltant,
		SansonPercival,
		Neria,
		IrurilSereniel,
		JereintChimber,
		Aphnaidel,
		AxelhandEindelf,
		Unchai,
		Warrior,
		Jacques,
		Richmond,
		Pelail,
		Samanda,
		Thief,
		Agsh,
		Hellmaid,
		Knight,
		Hunter,
		Mage,
		Cyletix,
		ByForceHero,
	}

	/// <summary>
	/// One of the four direction arrows. bActive holds whether the arrow may be shown at all, so
	/// ShowDirEff(true) cannot reveal an arrow that SetPosDirEff judged blocked.
	/// </summary>
	private class EffectDir
	{
		public EffectSys.Effect eff = null;
		public bool bActive = true;
		public EffectDir()
		{
		}
	}
	/// <summary>
	/// Slots are filled in tile-list order by SetPosDirEff, one per orthogonal neighbour of the
	/// selected tile, so at most four are used.
	/// </summary>
	private EffectDir[] eff_dir = new EffectDir[4];

	/// <summary>
	/// Detect state of one tile: the teams that cast on it, the units caught there, and the marker
	/// effect. eff_detect being non-null is what isFreezing tests.
	/// </summary>
	private class FreezingInfo
	{
		public Effect eff_detect = null;
		public HashSet<byte> setTeam = new HashSet<byte>();
		public List<GuildWarUnit> listUnit = new List<GuildWarUnit>();
		public FreezingInfo() { }
		/// <summary>
		/// Resets the entry in place; the outer dictionaries keep the key, so a cleared tile counts
		/// as not freezing because eff_detect is null.
		/// </summary>
		public void Clear()
		{
			setTeam.Clear();
			listUnit.Clear();
			eff_detect = null;
		}
	}
	/// <summary>
	/// Keyed by tile X, then tile Y. Entries are created on demand by createDetectEffect and
	/// UpdateFreezing.
	/// </summary>
	private Dictionary<byte, Dictionary<byte, FreezingInfo>> dicFreezingLocation = new Dictionary<byte, Dictionary<byte, FreezingInfo>>();

	public bool show_smog = true;
	public Camera camSmog = null;
	public CameraGuildWar cam = null;

	public GameObject prefab_gauge = null;
	public GameObject prefab_light = null;
	public GameObject prefab_horse_war = null;
	public GameObject prefab_horse_obs = null;
	[HideInInspector] public Transform transParentUnit = null;
	private Transform transParentMap = null;
	/// <summary>
	/// Filled once by _init_map. Every position lookup in this class scans this list linearly.
	/// </summary>
	private List<GuildWarTile> listGuildWarTile = new List<GuildWarTile>();

	public List<GuildWarUnit> listGuildWarUnit = new List<GuildWarUnit>();
	public List<GuildWarUnit> listGuildWarEnemyUnit = new List<GuildWarUnit>();
	public Dictionary<byte, List<int>> dictGuildWarDieUnit = new Dictionary<byte, List<int>>();

	public JGuildWarManagerLocalServer server = new JGuildWarManagerLocalServer();

	public EHero preset_red_hero = EHero.HuchieNedbal;
	public EHero preset_blue_hero = EHero.HuchieNedbal;

	public int start_ping_pos_x = 5;
	public int start_ping_pos_y = 5;

	public int test_map_size_idx = 1;

	public EffectSys.Effect eff_select = null;
	/// <summary>
	/// Tile spacing factor. It goes to each tile as its offset and also sets the camera bounds in
	/// _set_camera.
	/// </summary>
	public static float MOVE_RATE = 0.92f;
	private Saturation saturation = null;

	public string eff_name_A = string.Empty;
	public string eff_name_B = string.Empty;
	public string eff_name_C = string.Empty;
	public string eff_name_D = string.Empty;
	public string eff_name_Array = string.Empty;

	private GuildWarUnit testUnit = null;

	private Transform scanLight = null;

	/// <summary>
	/// Registers this instance as the static handle before Awake and Start run.
	/// </summary>
	private void OnEnable()
	{
		obj = this;
	}

	private void Awake()
	{
		show_smog = true;

		// Tiles are parented under "Map" and units under "Unit", so both children must exist in
		// the scene object.
		transParentMap = transform.FindChild("Map");
		transParentUnit = transform.FindChild("Unit");

		saturation = cam.GetComponent<Saturation>();
	}

	/// <summary>
	/// Runs as a coroutine. It waits until DictMgrUnity exists and reports a complete load, because
	/// CreateUnit and the map build read dictionary data.
	/// </summary>
	private IEnumerator Start()
	{
		while (DictMgrUnity.single == null)
			yield return null;
		while (DictMgrUnity.single.IsCompleteLoad() == false)
			yield return null;

		// With no account info, the map is refreshed through the local server object before _init
		// reads Info.GuildWarManager.
		if (Info.jAccountInfo == null) 
			server.UpdateMap();

		_init();
		_set_camera();

		MusicContainer.single.Play("Annihilation");
		gameObject.AddComponent<P2PConnectionChecker>().SetClient(FenviDex.JGuildClient.Obj);

		if (PageLoading.obj)
			PageLoading.obj.CompleteLoading();

		// Waits until the loading page has gone, so the reserve-match popup and the result popup
		// open on top of the finished scene.
		while (PageLoading.obj)
			yield return null;

		_check_reserve_match();

		// If the war already ended when the scene opens, the result popup is filled from the
		// stored finish info and the end-of-war visuals start at once.
		if (Info.GuildWarManager.isFinish && PageBattleTitle.obj == null)
		{
			JGuildWarManager.WarFinishInfo guildWarFinishInfo = Info.GuildWarManager.GetFinishInfo();
			if (guildWarFinishInfo != null)
			{
				PageBattleTitle page = PageMgr.Add("PopupBattleTitle") as PageBattleTitle;
				page.SetGuildWarReward(guildWarFinishInfo.byResult, guildWarFinishInfo.listContributeInfo1, guildWarFinishInfo.listContributeInfo2);

				FinishGuildWar();
			}
		}
	}

	/// <summary>
	/// Order matters: the manager is initialised first, and _init_map sets the own user and
	/// selected tile that unit creation, tile refresh and the direction arrows later read.
	/// </summary>
	private void _init()
	{
		Info.GuildWarManager.Init();

		_init_map();
		_init_skill_cool();

		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.InitInfo();
		}

		_init_guildwar_info();
		_init_history_info();
	}

	/// <summary>
	/// Clears every effect left over, then resolves the own user and the selected tile before
	/// spawning tiles. Coordinates run from 1 to the map width and height inclusive.
	/// </summary>
	private void _init_map()
	{
		EffectSys.EffManager.single.RemoveAll();

		_set_own_unit();
		_set_select_tile();

		bool colorOffset = false;

		for (byte y = 1; y <= Info.GuildWarManager.m_byMapHeight; y++)
		{
			bool tileSpawnType = false;
			for (byte x = 1; x <= Info.GuildWarManager.m_byMapWidth; x++)
			{
				GameObject prefab = UIContainer.single.Get("ChessNor");
				// Each cell value picks its prefab; any value not listed keeps the normal prefab.
				switch (Info.GuildWarManager.m_dicMap[x][y].m_sValue)
				{
				case -3: case -2: prefab = UIContainer.single.Get("ChessBarrier"); break;
				case 7: prefab = UIContainer.single.Get("ChessX7"); break;
				case 14: prefab = UIContainer.single.Get("ChessX14"); break;
				case 10: prefab = UIContainer.single.Get("ChessX10"); break;
				case 20: prefab = UIContainer.single.Get("ChessX20"); break;
				case 15: prefab = UIContainer.single.Get("ChessX15"); break;
				case 30: prefab = UIContainer.single.Get("ChessX30"); break;
				}

				GameObject tilePrefab = Instantiate(prefab) as GameObject;

				// x and y start at 1, so both offsets are always MOVE_RATE here.
				float x_offset = x > 0 ? MOVE_RATE : 0.0f;
				float y_offset = y > 0 ? MOVE_RATE : 0.0f;

				// Tile Type
				if (x == 1)
				{
					// Each row starts from colorOffset, the flag flips after every tile, and
					// colorOffset flips at the end of each row. This gives a checkerboard: on a
					// 3-wide map, row 1 gets false,true,false and row 2 gets true,false,true.
					tileSpawnType = colorOffset;
				}

				// The collider is flattened to zero depth on z and centred on the tile.
				BoxCollider collider = tilePrefab.AddComponent<BoxCollider>();
				collider.center = Vector3.zero;
				Vector3 size = collider.size;
				size.z = 0.0f;
				collider.size = size;

				GuildWarTile component = tilePrefab.AddComponent<GuildWarTile>();
				component.SetTile(transParentMap, Info.GuildWarManager.m_dicMap[x][y], x_offset, y_offset, tileSpawnType);
				listGuildWarTile.Add(component);

				tileSpawnType = !tileSpawnType;

				if (x == Info.GuildWarManager.m_byMapWidth)
				{
					colorOffset = !colorOffset;
				}
			}
		}
	}
	/// <summary>
	/// Sets every cooldown start to now, so _update_skill_cooltime measures elapsed time from scene
	/// start.
	/// </summary>
	private void _init_skill_cool()
	{
		for (int i = 0; i < Info.GuildWarManager.cool_start.Length; i++)
		{
			// UI 최초구동 안해도 됨.
			Info.GuildWarManager.cool_start[i] = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Creates a unit only for users with a unit id other than -1 and a job other than Permanent.
	/// It then refreshes every map tile without a selection highlight and showing enemies, and
	/// afterwards re-applies the selection highlight on the selected tile.
	/// </summary>
	private void _init_guildwar_info()
	{
		foreach (var team in Info.GuildWarManager.m_dicTeam)
		{
			foreach (var user in team.Value.m_dicUsers)
			{
				if (user.Value.m_sUnitID == -1)
					continue;
				if (user.Value.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
					continue;
				GuildWarUnit unit = CreateUnit(user.Value.m_sUnitID);
				unit.SetUnit(user.Value);
				listGuildWarUnit.Add(unit);
			}
		}

		foreach (var mapx in Info.GuildWarManager.m_dicMap)
		{
			foreach (var mapy in mapx.Value)
			{
				RefreshTile(mapy.Value, false, true);
			}
		}

		RefreshTile(Info.GuildWarManager.selectTile);

		// Unit visibility is resolved before the freezing pass, and RefreshFreezing() uses team 0
		// for any new detect marker it creates.
		RefeshAllUnitCheckActive();

		RefreshFreezing();

		// A resting own user starts with the select marker and the direction arrows hidden.
		if (Info.GuildWarManager.ownUser.m_byState == (byte)JGuildWarManager.EUnitState.Rest)
		{
			ShowSelectEff(false);
			ShowDirEff(false);
		}
	}

	/// <summary>
	/// Replays the stored history list into the play page, oldest first, in list order.
	/// </summary>
	private void _init_history_info()
	{
		if (PagePlayGuildWar.obj == null)
			return;

		for (int i = 0; i < Info.GuildWarManager.listHistory.Count; ++i)
		{
			PagePlayGuildWar.obj.RefreshHistory(Info.GuildWarManager.listHistory[i]);
		}
	}

	/// <summary>
	/// Finds the user whose UID matches the account. Without account info myuid stays -1, so a user
	/// only matches if its UID is also -1.
	/// </summary>
	private void _set_own_unit()
	{
		foreach (var team in Info.GuildWarManager.m_dicTeam)
		{
			foreach (var user in team.Value.m_dicUsers)
			{
				int myuid = -1;

				if (Info.jAccountInfo != null)
					myuid = Info.jAccountInfo.m_nAccountUID;

				if (user.Value.m_nUID == myuid)
				{
					Info.GuildWarManager.ownUser = user.Value;
					// A non-Permanent own user with no units and an unfinished war gets the
					// user-info popup.
					if (user.Value.m_listUnitInfo.Count == 0
						&& user.Value.m_byJob != (byte)JGuildWarManager.ETroop.Permanent
						&& !Info.GuildWarManager.isFinish
						&& Info.jAccountInfo != null)
					{
						PageGuildWarPVPUserInfo page = PageMgr.Add("PopupGuildWarPVPUserInfo") as PageGuildWarPVPUserInfo;
						page.SetUserInfo();
					}
					else if (Info.GuildWarManager.listHP.Count > 0)
					{
						// Saved HP values are copied by index onto the unit infos, so listHP needs
						// at least as many entries as m_listUnitInfo. It is then cleared so the
						// values are applied only once.
						for (int i = 0; i < user.Value.m_listUnitInfo.Count; ++i)
						{
							user.Value.m_listUnitInfo[i].m_fHP = Info.GuildWarManager.listHP[i];
						}
						Info.GuildWarManager.listHP.Clear();
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans the whole map and keeps the tile at the own user's position. Requires ownUser to be
	/// set first; with no match, selectTile keeps its earlier value.
	/// </summary>
	private void _set_select_tile()
	{
		foreach (var mapx in Info.GuildWarManager.m_dicMap)
		{
			foreach (var mapy in mapx.Value)
			{
				if (Info.GuildWarManager.ownUser.m_byPosX == mapy.Value.m_byPosX
					&& Info.GuildWarManager.ownUser.m_byPosY == mapy.Value.m_byPosY)
				{
					Info.GuildWarManager.selectTile = mapy.Value;
				}
			}
		}
	}

	/// <summary>
	/// Bounds scale with the map size through (1 + MOVE_RATE). For example, start.z =
	/// -RoundToInt(1.92) - 3 = -5. A 10-wide map gives far.x = RoundToInt(19.2) + 3.5 = 22.5, and
	/// an 8-high map gives far.z = -RoundToInt(15.36) - 7 = -22.
	/// </summary>
	private void _set_camera()
	{
		EffManager.single.SetCamera(cam.transform);

		Vector3 start = Vector3.one;
		start.x = -2;
		start.y = cam.transform.localPosition.y;
		start.z = -1 * Mathf.RoundToInt(1 * (1 + MOVE_RATE)) - 3;
		cam.posStart = start;

		Vector3 far = Vector3.one;
		far.x = Mathf.RoundToInt(Info.GuildWarManager.m_byMapWidth * (1 + MOVE_RATE)) + 3.5f;
		far.y = cam.transform.localPosition.y;
		far.z = -1 * Mathf.RoundToInt(Info.GuildWarManager.m_byMapHeight * (1 + MOVE_RATE)) - 7;
		cam.posEnd = far;

		cam.StartPos(Info.GuildWarManager.ownUser.m_byPosX, Info.GuildWarManager.ownUser.m_byPosY);
	}

	/// <summary>
	/// Returns null and logs if the unit id has no dictionary entry; callers use the result without
	/// checking for null.
	/// </summary>
	public GuildWarUnit CreateUnit(short id)
	{
		DictUnitInfo info = Info.Unit.Get(id);

		if (info == null)
		{
			Debug.LogError("CreateUnit -> DictUnitInfo is null");
			return null;
		}

		GameObject prefab = UnitContainer.single.Get(info.m_strResource, 1, -1);

		GameObject unit = GameObject.Instantiate(prefab) as GameObject;

		// The new object is named after the action id, and its JUnitInfo carries only the unit id
		// until SetUnit fills the user data.
		unit.name = info.m_strActionID;

		JClass.JUnitInfo unitInfo = new JClass.JUnitInfo();
		unitInfo.m_sUnitID = id;

		GuildWarUnit component = unit.AddComponent<GuildWarUnit>();
		component.info = info;
		component.unitInfo = unitInfo;

		// Only logs a layer mismatch; the unit is still returned.
		if (component.gameObject.layer != 8)
		{
			Debug.LogError(info.m_strResource + " is not at layer Unit");
		}

		return component;
	}

	/// <summary>
	/// Updates only the first tile at that position. bShowEnemyUnit shows units on the tile only
	/// when it is not in battle.
	/// </summary>
	public void RefreshTile(JClass.JGuildWarMapTile tileInfo, bool bSelect = true, bool bShowEnemyUnit = false)
	{
		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			if (false == listGuildWarTile[i].IsComparePos(tileInfo.m_byPosX, tileInfo.m_byPosY))
				continue;

			listGuildWarTile[i].RefreshTile(tileInfo);

			if (bSelect)
				listGuildWarTile[i].RefreshSelectTile();

			if (bShowEnemyUnit)
			{
				if (tileInfo.m_bBattle == false)
					listGuildWarTile[i].ShowUnit(tileInfo);
			}

			break;
		}
	}

	/// <summary>
	/// Refreshes every unit with the matching UID, then recounts units on every tile, because a
	/// move changes counts on both the old and the new tile.
	/// </summary>
	public void RefreshUnit(JClass.JGuildWarUser userInfo, bool bMove = true)
	{
		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			if (false == listGuildWarUnit[i].IsCompareUID(userInfo.m_nUID))
				continue;

			listGuildWarUnit[i].RefreshUnit(userInfo, bMove);
		}

		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			byte x = listGuildWarTile[i].map_tile.m_byPosX;
			byte y = listGuildWarTile[i].map_tile.m_byPosY;

			listGuildWarTile[i].RefreshUnitCount(x, y);
		}
	}

	/// <summary>
	/// listHP is indexed in step with the enemy's m_listUnitInfo, so it must be at least as long.
	/// The display is refreshed without movement.
	/// </summary>
	public void RefreshEnemyUnit(int nUID, List<float> listHP)
	{
		for (int i = 0; i < obj.listGuildWarEnemyUnit.Count; ++i)
		{
			if (false == obj.listGuildWarEnemyUnit[i].IsCompareUID(nUID))
				continue;

			JClass.JGuildWarUser info = obj.listGuildWarEnemyUnit[i].user;
			for (int j = 0; j < info.m_listUnitInfo.Count; ++j)
			{
				info.m_listUnitInfo[j].m_fHP = listHP[j];
			}

			obj.listGuildWarEnemyUnit[i].RefreshUnit(info, false);
		}
	}

	/// <summary>
	/// For each enemy entry the tile reports, a known enemy standing one step away is moved onto
	/// the tile, and its HP is overwritten from that entry's list by index.
	/// </summary>
	public void RefreshExistEnemyUnit(JClass.JGuildWarMapTile tile)
	{
		for (int i = 0; i < tile.m_listEnemyInfo.Count; ++i)
		{
			int uid = tile.m_listEnemyInfo[i].m_nEnemyUID;

			for (int j = 0; j < obj.listGuildWarEnemyUnit.Count; ++j)
			{
				if (obj.listGuildWarEnemyUnit[j].IsCompareUID(uid))
				{
					int x = Math.Abs(obj.listGuildWarEnemyUnit[j].user.m_byPosX - tile.m_byPosX);
					int y = Math.Abs(obj.listGuildWarEnemyUnit[j].user.m_byPosY - tile.m_byPosY);

					// Only a move to one of the 4 orthogonal neighbours is applied. Diagonal or
					// longer jumps skip this enemy, and enemies later in the list are still
					// processed.
					if (x > 1 || y > 1 || x+y > 1)
					{
						continue;
					}

					// Being on the same tile also skips this enemy only.
					if (x + y == 0)
						continue;

					JClass.JGuildWarUser user = obj.listGuildWarEnemyUnit[j].user;
					user.m_byPosX = tile.m_byPosX;
					user.m_byPosY = tile.m_byPosY;
					for (int k = 0; k < user.m_listUnitInfo.Count; ++k)
					{
						user.m_listUnitInfo[k].m_fHP = tile.m_listEnemyInfo[i].m_listHP[k];
					}

					obj.listGuildWarEnemyUnit[j].Move(user);

					if (PagePlayGuildWar.obj)
					{
						// Keeps the minimap marker at the enemy's new position.
						PagePlayGuildWar.obj.RefreshMiniMapEnemyUnit(user.m_nUID, tile.m_byPosX, tile.m_byPosY);
					}


				}
			}
		}
	}

	/// <summary>
	/// Does nothing until the static instance exists. Allies and enemies are grouped and resolved
	/// separately, so each side picks its own visible unit per tile.
	/// </summary>
	public void RefeshAllUnitCheckActive()
	{
		if (obj == null)
			return;

		_refresh_all_ally_unit_active();
		_refresh_all_enemy_unit_active();
	}
	/// <summary>
	/// Units on battle tiles are excluded from grouping. Units still in Move state are marked not
	/// to show when they arrive, and other units are hidden at once. The rest are grouped by X and
	/// then Y for _check_first_show_unit.
	/// </summary>
	private void _refresh_all_ally_unit_active()
	{
		Dictionary<byte, Dictionary<byte, List<GuildWarUnit>>> dicUnit = new Dictionary<byte, Dictionary<byte, List<GuildWarUnit>>>();
		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			byte x = listGuildWarUnit[i].user.m_byPosX;
			byte y = listGuildWarUnit[i].user.m_byPosY;

			if (obj.IsBattleTile(x, y))
			{
				// 자의로 도착하고 함정에 걸린 유닛
				if (listGuildWarUnit[i].user.m_byState == (byte)JGuildWarManager.EUnitState.Move)
					listGuildWarUnit[i].move_arrive_active = false;
				else
					listGuildWarUnit[i].ShowUnit(false);
				continue;
			}

			if (dicUnit.ContainsKey(x))
			{
				if (dicUnit[x].ContainsKey(y))
					dicUnit[x][y].Add(listGuildWarUnit[i]);
				else
				{
					List<GuildWarUnit> list = new List<GuildWarUnit>();
					list.Add(listGuildWarUnit[i]);
					dicUnit[x].Add(y, list);
				}
			}
			else
			{
				List<GuildWarUnit> newListGuildWarUnit = new List<GuildWarUnit>();
				newListGuildWarUnit.Add(listGuildWarUnit[i]);

				Dictionary<byte, List<GuildWarUnit>> newTileDic = new Dictionary<byte, List<GuildWarUnit>>();
				newTileDic.Add(y, newListGuildWarUnit);

				dicUnit.Add(x, newTileDic);
			}
		}

		_check_first_show_unit(dicUnit);
	}
	/// <summary>
	/// Same grouping as the ally version, applied to the enemy list.
	/// </summary>
	private void _refresh_all_enemy_unit_active()
	{
		Dictionary<byte, Dictionary<byte, List<GuildWarUnit>>> dicUnit = new Dictionary<byte, Dictionary<byte, List<GuildWarUnit>>>();
		for (int i = 0; i < listGuildWarEnemyUnit.Count; ++i)
		{
			byte x = listGuildWarEnemyUnit[i].user.m_byPosX;
			byte y = listGuildWarEnemyUnit[i].user.m_byPosY;

			if (obj.IsBattleTile(x, y))
			{
				// 자의로 도착하고 함정에 걸린 유닛
				if (listGuildWarEnemyUnit[i].user.m_byState == (byte)JGuildWarManager.EUnitState.Move)
					listGuildWarEnemyUnit[i].move_arrive_active = false;
				else
					listGuildWarEnemyUnit[i].ShowUnit(false);
				continue;
			}

			if (dicUnit.ContainsKey(x))
			{
				if (dicUnit[x].ContainsKey(y))
					dicUnit[x][y].Add(listGuildWarEnemyUnit[i]);
				else
				{
					List<GuildWarUnit> list = new List<GuildWarUnit>();
					list.Add(listGuildWarEnemyUnit[i]);
					dicUnit[x].Add(y, list);
				}
			}
			else
			{
				List<GuildWarUnit> newListGuildWarUnit = new List<GuildWarUnit>();
				newListGuildWarUnit.Add(listGuildWarEnemyUnit[i]);

				Dictionary<byte, List<GuildWarUnit>> newTileDic = new Dictionary<byte, List<GuildWarUnit>>();
				newTileDic.Add(y, newListGuildWarUnit);

				dicUnit.Add(x, newTileDic);
			}
		}

		_check_first_show_unit(dicUnit);
	}
	/// <summary>
	/// On each tile group, the own user's non-Permanent unit is the one shown. If it was hidden
	/// while Idle, the state UI and the direction arrows are refreshed first. Other units in the
	/// group are hidden, or flagged not to show on arrival if still moving.
	/// </summary>
	private void _check_first_show_unit(Dictionary<byte, Dictionary<byte, List<GuildWarUnit>>> dicUnit)
	{
		if (dicUnit.Count <= 0)
			return;

		foreach (var x in dicUnit)
		{
			foreach (var y in x.Value)
			{
				bool bFind = false;
				for (int i = 0; i < y.Value.Count; ++i)
				{
					if (y.Value[i].user.m_byTeam == Info.GuildWarManager.ownUser.m_byTeam
						&& y.Value[i].user.m_nUID == Info.GuildWarManager.ownUser.m_nUID
						&& y.Value[i].user.m_byJob != (byte)JGuildWarManager.ETroop.Permanent)
					{
						if (y.Value[i].IsShowUnit() == false && y.Value[i].user.m_byState == (byte)JGuildWarManager.EUnitState.Idle)
						{
							if (PagePlayGuildWar.obj)
							{
								PagePlayGuildWar.obj.RefreshState();
							}

							SetPosDirEff(Info.GuildWarManager.selectTile);
						}

						y.Value[i].ShowUnit(true);
						bFind = true;
					}
					else if (y.Value[i].user.m_byState == (byte)JGuildWarManager.EUnitState.Move)
						y.Value[i].move_arrive_active = false;
					else
						y.Value[i].ShowUnit(false);
				}

				// With no own unit on the tile, the first unit in list order is shown and the rest
				// hidden. If that first unit is from another team, a detect marker on the tile
				// freezes it.
				if (bFind == false)
				{
					bool bFindFirst = false;
					for (int i = 0; i < y.Value.Count; ++i)
					{
						if (false == bFindFirst)
						{
							bFindFirst = true;
							y.Value[i].move_arrive_active = true;
							y.Value[i].ShowUnit(true);

							if (y.Value[i].user.m_byTeam != Info.GuildWarManager.ownUser.m_byTeam)
								RefreshFreezing(y.Value[i]);
						}
						else
							y.Value[i].ShowUnit(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Ignores Permanent users and UIDs that already have a unit, so repeated calls do not
	/// duplicate units.
	/// </summary>
	public void AddUnit(JClass.JGuildWarUser userInfo)
	{
		bool bAdd = true;

		if (userInfo.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
			bAdd = false;

		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			if (false == listGuildWarUnit[i].IsCompareUID(userInfo.m_nUID))
				continue;

			bAdd = false;
		}

		if (bAdd == true)
		{
			GuildWarUnit unit = CreateUnit(userInfo.m_sUnitID);
			unit.SetUnit(userInfo);
			listGuildWarUnit.Add(unit);
		}
	}

	/// <summary>
	/// The minimap marker is removed before the object is destroyed. The loop stops after RemoveAt,
	/// so removing inside the loop does not skip entries.
	/// </summary>
	public void RemoveUnit(int nUID)
	{
		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			if (false == listGuildWarUnit[i].IsCompareUID(nUID))
				continue;

			if (PagePlayGuildWar.obj)
			{
				PagePlayGuildWar.obj.RemoveMiniMapAllyUnit(nUID, listGuildWarUnit[i].user.m_byPosX, listGuildWarUnit[i].user.m_byPosY);
			}

			Destroy(listGuildWarUnit[i].gameObject);

			listGuildWarUnit.RemoveAt(i);
			break;
		}
	}

	/// <summary>
	/// Forwards the move to every ally unit with the same UID.
	/// </summary>
	public void Move(JClass.JGuildWarUser userInfo)
	{
		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			if (listGuildWarUnit[i].IsCompareUID(userInfo.m_nUID))
				listGuildWarUnit[i].Move(userInfo);
		}
	}

	/// <summary>
	/// Counts ally units with user data at the position, skipping resting ones. The result is a
	/// byte.
	/// </summary>
	public byte FindAllyUnit(byte byPosX, byte byPosY)
	{
		byte byCount = 0;

		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			if (listGuildWarUnit[i].user == null)
				continue;
			if (listGuildWarUnit[i].IsComparePos(byPosX, byPosY) == false)
				continue;
			if (listGuildWarUnit[i].user.m_byState == (byte)JGuildWarManager.EUnitState.Rest)
				continue;
			
			byCount++;
		}

		return byCount;
	}

	/// <summary>
	/// Only Detect is handled here. The skill button feedback plays only when the caster team is
	/// ours and the own user is Permanent.
	/// </summary>
	public void UseSkillRange(GuildWarSkillType type, JClass.JGWarPosInfo skill_pos, byte byTeam)
	{
		if (type != GuildWarSkillType.Detect)
			return;

		bool ownSkill = Info.GuildWarManager.ownUser.m_byTeam == byTeam && Info.GuildWarManager.ownUser.m_byJob == (byte)JGuildWarManager.ETroop.Permanent;

		if (PagePlayGuildWar.obj && ownSkill)
			PagePlayGuildWar.obj.OnPressAtk(type);

		// 유닛의 시야 확장.
		bool itemEquiped = byTeam == Info.GuildWarManager.ownUser.m_byTeam;

		// With smog on and the caster on our team, a new scan light replaces the previous one at
		// the target tile. Its scale of 11 is divided by the parent's x scale so the light's size
		// does not depend on the tile's scale.
		if (show_smog && itemEquiped)
		{
			Transform target = GetTileTransform(skill_pos);

			if (target != null)
			{
				if (scanLight != null)
					Destroy(scanLight.gameObject);

				scanLight = AddLight(target);
				scanLight.localScale = new Vector3(11, 11, 1) / scanLight.parent.localScale.x;
			}
		}
	}

	/// <summary>
	/// Instantiates the light prefab under the parent and re-applies the prefab's local position
	/// and scale after parenting, so they become relative to the parent. The rotation is set in
	/// world space, facing down the y axis.
	/// </summary>
	public Transform AddLight(Transform parent)
	{
		Transform trans = obj.prefab_light.transform;
		Vector3 localPos = trans.localPosition;
		Vector3 localScale = trans.localScale;

		GameObject eff = GameObject.Instantiate(obj.prefab_light) as GameObject;
		eff.name = "Light";

		Transform trans_eff = eff.transform;
		trans_eff.parent = parent;
		trans_eff.localPosition = localPos;
		trans_eff.localScale = localScale;

		trans_eff.eulerAngles = new Vector3(90, 0, 0);

		return trans_eff;
	}

	/// <summary>
	/// Returns the first tile at the position, or null if none matches.
	/// </summary>
	private Transform GetTileTransform(JClass.JGWarPosInfo pos)
	{
		Transform trans = null;

		for (int i=0; i < listGuildWarTile.Count; ++i)
		{
			if (listGuildWarTile[i].map_tile.m_byPosX == pos.m_byPosX && listGuildWarTile[i].map_tile.m_byPosY == pos.m_byPosY)
			{
				trans = listGuildWarTile[i].transform;
				break;
			}
		}

		return trans;
	}

	/// <summary>
	/// Ping puts effect 0 on the tile if one exists and always starts the minimap ping. Meteo
	/// starts its coroutine only when the tile exists. Other types only get the button feedback.
	/// </summary>
	public void UseSkillPoint(GuildWarSkillType type, JClass.JGWarPosInfo skill_pos, bool bCastOwnUser)
	{
		if (PagePlayGuildWar.obj && bCastOwnUser)
			PagePlayGuildWar.obj.OnPressAtk(type);

		Transform target = null;

		switch (type)
		{
		case GuildWarSkillType.Ping:
			{
				target = this.GetTileTransform(skill_pos);
				if (target != null)
				{
					int eff_index = 0;
					EffManager.single.Add(Info.GuildWarManager.eff[eff_index], target);
				}

				if (PagePlayGuildWar.obj)
					PagePlayGuildWar.obj.StartPing(skill_pos.m_byPosX, skill_pos.m_byPosY);
			}
			break;
		case GuildWarSkillType.Meteo:
		{
			target = this.GetTileTransform(skill_pos);
			if (target != null)
			{
				StartCoroutine(_show_meteo_eff(target));
			}
		}
		break;
		}
	}
	/// <summary>
	/// Adds one effect at once, then two more 0.4 s apart, each with an explosion sound. The inner
	/// pivot of the second effect is tilted 0 on x and the third -30, both 25 on z. idx reaching 2
	/// ends the coroutine, so three effects are spawned in total.
	/// </summary>
	private IEnumerator _show_meteo_eff(Transform trans)
	{
		int eff_idx = 2;
		EffManager.single.Add(Info.GuildWarManager.eff[eff_idx], trans);

		int idx = 0;
		float delay = 0.4f;
		float TimeToReset = Time.realtimeSinceStartup + delay;
		while (true)
		{
			float elapsed = Time.realtimeSinceStartup;
			if (elapsed > TimeToReset)
			{
				TimeToReset = elapsed + delay;

				Effect eff = EffManager.single.Add(Info.GuildWarManager.eff[eff_idx], trans);

				SoundContainer.single.Play("explosion", 1.4f);

				Transform pivot = eff.transStarter.FindChild("center");
				if (pivot)
				{
					pivot = pivot.FindChild("center_meteo");
					if (pivot)
					{
						Vector3 lot = pivot.localEulerAngles;
						lot.x = (idx == 0) ? 0 : -30;
						lot.z = 25;
						pivot.localEulerAngles = lot;
					}
				}

				idx++;
				if (idx == 2)
					break;

			}
			yield return null;
		}
	}

	/// <summary>
	/// Same-team casts use the ally list and play the button feedback when we are the caster. Other
	/// teams use the enemy list. Every unit with that UID gets the effect.
	/// </summary>
	public void UseSkillRecovery(byte byTeam, int nUID)
	{
		if (Info.GuildWarManager.ownUser.m_byTeam == byTeam)
		{
			if (Info.GuildWarManager.ownUser.m_nUID == nUID)
			{
				if (PagePlayGuildWar.obj)
					PagePlayGuildWar.obj.OnPressAtk(GuildWarSkillType.Recovery);
			}

			for (int i = 0; i < listGuildWarUnit.Count; i++)
			{
				if (!listGuildWarUnit[i].IsCompareUID(nUID))
					continue;

				{
					int eff_index = 13;
					EffManager.single.Add(Info.GuildWarManager.eff[eff_index], listGuildWarUnit[i].transform);
				}
			}
		}
		else
		{
			for (int i = 0; i < listGuildWarEnemyUnit.Count; i++)
			{
				if (!listGuildWarEnemyUnit[i].IsCompareUID(nUID))
					continue;

				{
					int eff_index = 13;
					EffManager.single.Add(Info.GuildWarManager.eff[eff_index], listGuildWarEnemyUnit[i].transform);
				}
			}
		}
	}

	/// <summary>
	/// Registers the team on the tile, then spawns a marker that is visible if our team is among
	/// the casters or isSeenEffect is set. Any older marker is removed, so each tile holds one
	/// marker, and every unit on the tile is frozen.
	/// </summary>
	private void createDetectEffect(byte byTileX, byte byTileY, byte byTeam, Vector3 pos, bool isSeenEffect = false)
	{
		if (false == dicFreezingLocation.ContainsKey(byTileX))
		{
			dicFreezingLocation.Add(byTileX, new Dictionary<byte, FreezingInfo>());
		}

		if (false == dicFreezingLocation[byTileX].ContainsKey(byTileY))
		{
			dicFreezingLocation[byTileX].Add(byTileY, new FreezingInfo());
		}

		FreezingInfo info = dicFreezingLocation[byTileX][byTileY];
		info.setTeam.Add(byTeam);

		bool isOwnSee = info.setTeam.Contains(Info.GuildWarManager.ownUser.m_byTeam);

		EffectSys.Effect eff = EffManager.single.Add(Info.GuildWarManager.eff[1], pos);
		eff.gameObject.SetActive(isOwnSee || isSeenEffect);

		if (null != info.eff_detect)
		{
			EffManager.single.RemoveEff(info.eff_detect.uid);
		}
		info.eff_detect = eff;

		List<GuildWarUnit> listUnit = new List<GuildWarUnit>();
		GuildWarTileExtension.GetUnitOnTile(byTileX, byTileY, ref listUnit);
		for (int i = 0; i < listUnit.Count; ++i)
		{
			listUnit[i].ActiveFreezing();
		}
	}

	/// <summary>
	/// Does nothing unless a marker exists. Our own non-resting unit on the tile gets its direction
	/// arrows back. The entry is cleared but kept, so isFreezing then reports false.
	/// </summary>
	public void RemoveEffDetect(byte posX, byte posY)
	{
		if (!isFreezing(posX, posY))
			return;

		Effect eff = dicFreezingLocation[posX][posY].eff_detect;
		EffManager.single.RemoveEff(eff.uid);

		List<GuildWarUnit> listUnit = new List<GuildWarUnit>();
		GuildWarTileExtension.GetUnitOnTile(posX, posY, ref listUnit);

		for (int i = 0; i < listUnit.Count; ++i)
		{
			if (listUnit[i].IsCompareUID(Info.GuildWarManager.ownUser.m_nUID) && listUnit[i].user.m_byState != (byte)JGuildWarManager.EUnitState.Rest)
				ShowDirEff(true);

			listUnit[i].InactiveFreezing();
		}
		listUnit.Clear();

		dicFreezingLocation[posX][posY].Clear();
	}

	/// <summary>
	/// Only our own team's scan light is removed, since UseSkillRange creates one only for our
	/// team.
	/// </summary>
	public void RemoveScanLight(byte byTeam)
	{
		if (scanLight != null && byTeam == Info.GuildWarManager.ownUser.m_byTeam)
		{
			Destroy(scanLight.gameObject);
			scanLight = null;
		}
	}

	/// <summary>
	/// The select marker is created once and moved on later calls.
	/// </summary>
	public void SetPosSelectEff(Vector3 pos)
	{
		if (null != this.eff_select)
		{
			this.eff_select.transStarter.localPosition = pos;
		}
		else
		{
			this.eff_select = EffManager.single.Add(Info.GuildWarManager.eff[12], pos);
			this.eff_select.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Permanent own users never toggle the select marker.
	/// </summary>
	public void ShowSelectEff(bool bShow)
	{
		if (Info.GuildWarManager.ownUser.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
		{
			return;
		}

		if (this.eff_select != null)
		{
			this.eff_select.gameObject.SetActive(bShow);
		}
	}

	/// <summary>
	/// Places an arrow on each orthogonal neighbour of the tile, using eff_dir slots in tile-list
	/// order. Diagonal tiles and the tile itself are skipped, so at most four slots are used.
	/// </summary>
	public void SetPosDirEff(JClass.JGuildWarMapTile jTile)
	{
		if (Info.GuildWarManager.ownUser.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
		{
			return;
		}

		byte x = jTile.m_byPosX;
		byte y = jTile.m_byPosY;

		int iIdx = 0;
		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			int xOffset = System.Math.Abs(listGuildWarTile[i].map_tile.m_byPosX - x);
			int yOffset = System.Math.Abs(listGuildWarTile[i].map_tile.m_byPosY - y);

			if (xOffset > 1 || yOffset > 1 || xOffset + yOffset > 1)
			{
				continue;
			}

			if (xOffset + yOffset == 0)
				continue;

			xOffset = listGuildWarTile[i].map_tile.m_byPosX - x;
			yOffset = listGuildWarTile[i].map_tile.m_byPosY - y;

			float angle = 0.0f;
			float posX = 0.0f;
			float posZ = 0.0f;
			// The arrow is turned toward the neighbour and pulled 0.4 back toward the centre. For
			// example, the tile at x-1 gets angle -90 and +0.4 on x.
			if (xOffset == -1)
			{
				angle = -90.0f; posX = 0.4f;
			}
			else if (xOffset == 1)
			{
				angle = 90.0f; posX = -0.4f;
			}
			else if (yOffset == -1)
			{
				angle = 0.0f; posZ = -0.4f;
			}
			else if (yOffset == 1)
			{
				angle = 180.0f; posZ = 0.4f;
			}

			// Negative-value neighbours block the arrow, except -9 and -8, which block it for only
			// one team each. From a battle tile, only neighbours of our own team keep it.
			bool isActive = true;
			if (listGuildWarTile[i].map_tile.m_sValue < 0)
			{
				if(listGuildWarTile[i].map_tile.m_sValue == -9)
				{
					if (Info.GuildWarManager.ownUser.m_byTeam == (byte)JGuildWarManager.ETeam.Vanargand)
					{
						isActive = false;
					}
				}
				else if (listGuildWarTile[i].map_tile.m_sValue == -8)
				{
					if (Info.GuildWarManager.ownUser.m_byTeam == (byte)JGuildWarManager.ETeam.Heinetzhof)
					{
						isActive = false;
					}
				}
				else
				{
					isActive = false;
				}
			}
			else if (jTile.m_bBattle)
			{
				if (Info.GuildWarManager.ownUser != null)
				{
					if (listGuildWarTile[i].map_tile.m_byTeam != Info.GuildWarManager.ownUser.m_byTeam)
						isActive = false;
				}
			}

			// The first call creates the arrow on the tile itself. Later calls reuse the slot and
			// copy the tile's local position, so the arrow and the tile must share a parent space.
			if (eff_dir[iIdx] == null)
			{
				int effIndex = Info.GuildWarManager.ownUser.m_byTeam == (byte)JGuildWarManager.ETeam.Heinetzhof ? 6 : 7;
				Effect eff = EffManager.single.Add(Info.GuildWarManager.eff[effIndex], listGuildWarTile[i].transform);

				eff.transStarter.localRotation = Quaternion.Euler(0.0f, angle, 0.0f);
				Vector3 pos = eff.transStarter.localPosition;
				pos.x += posX;
				pos.z += posZ;
				eff.transStarter.localPosition = pos;

				eff_dir[iIdx] = new EffectDir();
				eff_dir[iIdx].bActive = isActive;
				eff_dir[iIdx].eff = eff;
			}
			else
			{
				eff_dir[iIdx].bActive = isActive;
				eff_dir[iIdx].eff.transStarter.localPosition = listGuildWarTile[i].transform.localPosition;

				Vector3 pos = eff_dir[iIdx].eff.transStarter.localPosition;
				pos.x += posX;
				pos.z += posZ;
				eff_dir[iIdx].eff.transStarter.localPosition = pos;
			}
			eff_dir[iIdx].eff.transStarter.gameObject.SetActive(isActive);

			++iIdx;
		}
	}

	/// <summary>
	/// The arrow shows only when bShow and its own bActive are both true.
	/// </summary>
	public void ShowDirEff(bool bShow)
	{
		if (Info.GuildWarManager.ownUser.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
		{
			return;
		}

		for (int i = 0; i < eff_dir.Length; ++i)
		{
			if (null != eff_dir[i] && null != eff_dir[i].eff)
			{
				eff_dir[i].eff.transStarter.gameObject.SetActive(bShow && eff_dir[i].bActive);
			}
		}
	}

	private void Update()
	{
		_update_cooltime();
	}

	/// <summary>
	/// Skipped while the own user rests. Slot i maps to the i-th declared value of
	/// GuildWarSkillType, so cool_start must not be longer than that enum.
	/// </summary>
	private void _update_cooltime()
	{
		if (Info.GuildWarManager.cool_start != null)
		{
			if (Info.GuildWarManager.ownUser != null && Info.GuildWarManager.ownUser.m_byState == (byte)JGuildWarManager.EUnitState.Rest)
				return;

			for (int i = 0; i < Info.GuildWarManager.cool_start.Length; ++i)
			{
				int index = (int)System.Enum.GetValues(typeof(GuildWarSkillType)).GetValue(i);
				_update_skill_cooltime((GuildWarSkillType)index, Info.GuildWarManager.cool_start[i], Info.GuildWarManager.GetSkillCoolTime((byte)index), Info.GuildWarManager.GetSkillCoolTimeMax((byte)index));
			}
		}
	}

	/// <summary>
	/// percent is 1 when cooltime is 0. Otherwise, with cooltime 10, max 10 and 4 s elapsed, it is
	/// 1 - 6/10 = 0.4 and the label reads "6". Under one second the label keeps one decimal,
	/// rounded up: 0.43 becomes 0.5.
	/// </summary>
	private void _update_skill_cooltime(GuildWarSkillType type, float start, float cooltime, float cooltimeMax)
	{
		if (PagePlayGuildWar.obj == null)
			return;

		float elapsed = Time.realtimeSinceStartup - start;
		float percent = cooltime == 0 ? 1 : Mathf.Clamp(1 - (cooltime - elapsed) / cooltimeMax, 0, 1);
		float remainCoolTime = cooltime - elapsed;
		if (remainCoolTime < 1)
		{
			float result = Mathf.CeilToInt(remainCoolTime * 10) / 10f;
			PagePlayGuildWar.obj.UpdateCooltime(type, percent, result.ToString());
		}
		else
		{
			PagePlayGuildWar.obj.UpdateCooltime(type, percent, Mathf.CeilToInt(remainCoolTime).ToString());
		}
	}

	/// <summary>
	/// Opens the enemy-info popup once, then clears the flag.
	/// </summary>
	private void _check_reserve_match()
	{
		if (Info.GuildWarManager.isReserveMatchPVP == false)
			return;

		PageMgr.Add("PopupGuildWarPVPEnemyInfo");
		Info.GuildWarManager.isReserveMatchPVP = false;
	}

	/// <summary>
	/// Applies the saturation effect, hides the play UI, closes both PVP popups if open, and fades
	/// the smog camera out.
	/// </summary>
	public void FinishGuildWar()
	{
		saturation.StartSaturation(6000.0f, true, 1.0f);
		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.HideUI();
		}

		if (PageGuildWarPVPUserInfo.obj)
		{
			PageMgr.RemoveTop(PageGuildWarPVPUserInfo.obj);
		}

		if (PageGuildWarPVPEnemyInfo.obj)
		{
			PageMgr.RemoveTop(PageGuildWarPVPEnemyInfo.obj);
		}

		StartCoroutine(_hide_smog());
	}
	/// <summary>
	/// The step grows each frame because it is measured from the start: 1 s in, each frame adds
	/// 0.05 to every channel. The camera is disabled once all three channels reach 1.
	/// </summary>
	private IEnumerator _hide_smog()
	{
		float rec = Time.realtimeSinceStartup;

		while (true)
		{
			float elapsed = (Time.realtimeSinceStartup - rec) * 0.05f;
			camSmog.backgroundColor += new Color(elapsed, elapsed, elapsed);
			if (camSmog.backgroundColor.r >= 1
				&& camSmog.backgroundColor.g >= 1
				&& camSmog.backgroundColor.b >= 1)
				break;
			yield return null;
		}
		camSmog.enabled = false;
	}

	/// <summary>
	/// Starts the death countdown. A non-Permanent own user in an unfinished war gets the user-info
	/// popup unless it is already open.
	/// </summary>
	public void StartDieView(float delay)
	{
		saturation.StartSaturation(6000.0f, true, 1.0f);

		StartCoroutine(_start_die_delay(delay));

		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.RefreshInfo();
		}

		if (Info.GuildWarManager.ownUser != null
			&& Info.GuildWarManager.ownUser.m_byJob != (byte)JGuildWarManager.ETroop.Permanent
			&& !Info.GuildWarManager.isFinish
			&& PageGuildWarPVPUserInfo.obj == null)
		{
			PageGuildWarPVPUserInfo page = PageMgr.Add("PopupGuildWarPVPUserInfo") as PageGuildWarPVPUserInfo;
			page.SetUserInfo();
		}
	}
	/// <summary>
	/// Writes the whole seconds left into the own user's cooldown every frame. For example, a 5 s
	/// delay started at 100 reads 4 at time 101.3.
	/// </summary>
	private IEnumerator _start_die_delay(float delay)
	{
		float rec = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup < rec + delay)
		{
			Info.GuildWarManager.ownUser.m_nCoolTime = Mathf.CeilToInt(rec + delay - Time.realtimeSinceStartup);

			if (PagePlayGuildWar.obj)
			{
				PagePlayGuildWar.obj.RefreshState();
			}
			yield return null;
		}

		// The saturation is kept after a finished war, so the end-of-war look stays.
		if(!Info.GuildWarManager.isFinish)
			saturation.enabled = false;
		cam.StartPos(Info.GuildWarManager.ownUser.m_byPosX, Info.GuildWarManager.ownUser.m_byPosY);

		if (Info.GuildWarManager.ownUser.m_nCoolTime > 0)
		{
			Info.GuildWarManager.ownUser.m_nCoolTime = 0;
		}

		// The Idle copy refreshes the unit display without moving it, and it leaves ownUser's own
		// state untouched. The unit info list is shared by reference, not copied.
		JClass.JGuildWarUser user = new global::JClass.JGuildWarUser();
		user.m_byJob = Info.GuildWarManager.ownUser.m_byJob;
		user.m_byPosX = Info.GuildWarManager.ownUser.m_byPosX;
		user.m_byPosY = Info.GuildWarManager.ownUser.m_byPosY;
		user.m_byScoutSkillMoveCnt = Info.GuildWarManager.ownUser.m_byScoutSkillMoveCnt;
		user.m_byState = (byte)JGuildWarManager.EUnitState.Idle;
		user.m_byTeam = Info.GuildWarManager.ownUser.m_byTeam;
		user.m_listUnitInfo = Info.GuildWarManager.ownUser.m_listUnitInfo;
		user.m_nCoolTime = 0;
		user.m_nRemainSkillCoolTime1 = Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime1;
		user.m_nRemainSkillCoolTime2 = Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime2;
		user.m_nRemainSkillCoolTime3 = Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime3;
		user.m_nUID = Info.GuildWarManager.ownUser.m_nUID;
		user.m_sLv = Info.GuildWarManager.ownUser.m_sLv;
		user.m_strNick = Info.GuildWarManager.ownUser.m_strNick;
		user.m_sUnitID = Info.GuildWarManager.ownUser.m_sUnitID;

		RefreshUnit(user, false);

		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.RefreshInfo();
		}

		yield break;
	}

	/// <summary>
	/// Removes all effects and empties the freezing dictionaries, so nothing from this board is
	/// left behind.
	/// </summary>
	private void OnDestroy()
	{
		EffectSys.EffManager.single.RemoveAll();

		foreach (KeyValuePair<byte, Dictionary<byte, FreezingInfo>> kvpInner in dicFreezingLocation)
		{
			foreach (KeyValuePair<byte, FreezingInfo> kvp in kvpInner.Value)
			{
				kvp.Value.Clear();
			}

			kvpInner.Value.Clear();
		}

		dicFreezingLocation.Clear();
	}

	/// <summary>
	/// There is no break, so if several tiles matched, the last one would decide. An unknown
	/// position gives false.
	/// </summary>
	public bool IsBattleTile(byte byPosX, byte byPosY)
	{
		bool bIsBattle = false;
		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			if (listGuildWarTile[i].IsComparePos(byPosX, byPosY) == false)
				continue;

			bIsBattle = listGuildWarTile[i].map_tile.m_bBattle;
		}

		return bIsBattle;
	}

	/// <summary>
	/// Pausing the app ends the war scene: coroutines stop, Update is disabled, the guild client
	/// shuts down, and the gate scene loads.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			StopAllCoroutines();

			enabled = false;

			if (FenviDex.JGuildClient.Obj != null)
				FenviDex.JGuildClient.Obj.Shutdown();

			global::PageMgr.LoadScene("ContentsGate");
		}
	}

	/// <summary>
	/// Toggles the static auto flag shared with the path finder and mirrors it on the toggle
	/// button.
	/// </summary>
	public void SetAutoFromButton()
	{
		if (PagePlayGuildWar.obj == null)
			return;

		Any3D.AddGUIEffect(PagePlayGuildWar.obj.tggAuto.transform, "btnpressround");

		GuildWarPathFinder.isAuto = !GuildWarPathFinder.isAuto;
		global::PagePlayGuildWar.obj.tggAuto.SetAuto(GuildWarPathFinder.isAuto);
	}

	public GuildWarTile GetGuildWarTile(byte posX, byte posY)
	{
		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			if (listGuildWarTile[i].IsComparePos(posX, posY))
			{
				return listGuildWarTile[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True only while a detect marker exists on the tile, whatever its visibility.
	/// </summary>
	public bool isFreezing(byte posX, byte posY)
	{
		if (false == dicFreezingLocation.ContainsKey(posX))
		{
			return false;
		}

		if (false == dicFreezingLocation[posX].ContainsKey(posY))
		{
			return false;
		}

		return (null != dicFreezingLocation[posX][posY].eff_detect);
	}

	/// <summary>
	/// Like isFreezing, but also requires the marker object to be active, that is, visible to us.
	/// </summary>
	public bool isActiveFreezing(byte posX, byte posY)
	{
		if (false == dicFreezingLocation.ContainsKey(posX))
		{
			return false;
		}

		if (false == dicFreezingLocation[posX].ContainsKey(posY))
		{
			return false;
		}

		EffectSys.Effect eff = dicFreezingLocation[posX][posY].eff_detect;
		return (null != eff && eff.gameObject.activeSelf);
	}

	/// <summary>
	/// True if the team has at least one tile with a live marker.
	/// </summary>
	public bool isCastedDetect(byte byTeam)
	{
		List<KeyValuePair<byte, byte>> list;
		bool isSuccess = getFreezingLocationByTeam(byTeam, out list);
		list = null;
		return isSuccess;
	}

	/// <summary>
	/// Re-evaluates every tile with team 0, creating markers for detect tiles that have none yet.
	/// </summary>
	public void RefreshFreezing()
	{
		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			refreshFreezing(listGuildWarTile[i], 0);
		}
	}

	/// <summary>
	/// Adds the team to each listed tile's caster set, or removes it when isFinish is set, then
	/// re-evaluates the tile. Removing a team only changes visibility; the marker stays until the
	/// tile loses its detect flag.
	/// </summary>
	public void UpdateFreezing(List<JClass.JGuildWarMapTile> listTile, byte byTeam, bool isFinish)
	{
		List<KeyValuePair<byte, byte>> listKeyValue = new List<KeyValuePair<byte, byte>>();
		for (int i = 0; i < listTile.Count; ++i)
		{
			byte byPosX = listTile[i].m_byPosX;
			byte byPosY = listTile[i].m_byPosY;
			listKeyValue.Add(new KeyValuePair<byte, byte>(byPosX, byPosY));
		}

		for (int i = 0; i < listGuildWarTile.Count; ++i)
		{
			byte byPosX = listGuildWarTile[i].map_tile.m_byPosX;
			byte byPosY = listGuildWarTile[i].map_tile.m_byPosY;
			if (listKeyValue.Contains(new KeyValuePair<byte, byte>(byPosX, byPosY)))
			{
				if (false == dicFreezingLocation.ContainsKey(byPosX))
				{
					dicFreezingLocation.Add(byPosX, new Dictionary<byte, FreezingInfo>());
				}

				if (false == dicFreezingLocation[byPosX].ContainsKey(byPosY))
				{
					dicFreezingLocation[byPosX].Add(byPosY, new FreezingInfo());
				}

				if (isFinish)
				{
					dicFreezingLocation[byPosX][byPosY].setTeam.Remove(byTeam);
				}
				else
				{
					dicFreezingLocation[byPosX][byPosY].setTeam.Add(byTeam);
				}
				refreshFreezing(listGuildWarTile[i], byTeam);
			}
		}
	}
	/// <summary>
	/// Four cases: no marker and no detect flag does nothing; a marker on a tile that lost its flag
	/// is removed; a marker on a flagged tile is shown if an ally can reach it or our team cast it;
	/// a flagged tile without a marker gets one at height 0.5.
	/// </summary>
	private void refreshFreezing(GuildWarTile tile, byte byTeam)
	{
		byte byPosX = tile.map_tile.m_byPosX;
		byte byPosY = tile.map_tile.m_byPosY;
		bool isAlreadyCast = isFreezing(byPosX, byPosY);

		// Tile을 이미 밟아서 MagicEyeing 값이 사라졌는지 체크.
		if (false == isAlreadyCast && false == tile.map_tile.m_bMagiceye)
		{
			return;
		}

		bool isBeenSight = isBeenSightMagicEye(byPosX, byPosY);

		if (isAlreadyCast)
		{
			FreezingInfo info = dicFreezingLocation[byPosX][byPosY];

			// 이미 밟은 Tile인지?
			if (false == tile.map_tile.m_bMagiceye)
			{
				RemoveEffDetect(byPosX, byPosY);
			}
			else
			{
				bool isOwnSee = false;
				if (info.setTeam.Contains(Info.GuildWarManager.ownUser.m_byTeam))
				{
					isOwnSee = true;
				}

				bool isSeen = isBeenSight || isOwnSee;
				info.eff_detect.gameObject.SetActive(isSeen);
			}
		}
		else
		{
			Vector3 pos = tile.transform.localPosition;
			pos.y = 0.5f;

			createDetectEffect(byPosX, byPosY, byTeam, pos, isBeenSight);
		}
	}
	/// <summary>
	/// Freezes the unit only if its tile has the detect flag and a marker. For our own unit, the
	/// arrows are repositioned but hidden. The unit is recorded on the tile's entry.
	/// </summary>
	public void RefreshFreezing(GuildWarUnit unit)
	{
		byte byPosX = unit.user.m_byPosX;
		byte byPosY = unit.user.m_byPosY;

		// 탐지 타일에 정찰병이 도착했을 경우.
		if (!Info.GuildWarManager.m_dicMap[byPosX][byPosY].m_bMagiceye)
		{
			return;
		}

		// 탐지 타일에 탐지버프가 있는가?
		if (false == isFreezing(byPosX, byPosY))
		{
			return;
		}

		unit.ActiveFreezing();

		if (unit.IsCompareUID(Info.GuildWarManager.ownUser.m_nUID))
		{
			SetPosDirEff(Info.GuildWarManager.selectTile);
			ShowDirEff(false);
		}

		dicFreezingLocation[byPosX][byPosY].listUnit.Add(unit);
	}

	/// <summary>
	/// Collects every tile the team cast on that still has a marker. An empty result comes back as
	/// null with false.
	/// </summary>
	private bool getFreezingLocationByTeam(byte byTeam, out List<KeyValuePair<byte, byte>> outList)
	{
		outList = new List<KeyValuePair<byte, byte>>();

		foreach (KeyValuePair<byte, Dictionary<byte, FreezingInfo>> kvpInner in dicFreezingLocation)
		{
			foreach (KeyValuePair<byte, FreezingInfo> kvp in kvpInner.Value)
			{
				if (kvp.Value.setTeam.Contains(byTeam))
				{
					if (null != kvp.Value.eff_detect)
					{
						outList.Add(new KeyValuePair<byte, byte>(kvpInner.Key, kvp.Key));
					}
				}
			}
		}

		if (outList.Count == 0)
		{
			outList = null;
			return false;
		}

		return true;
	}

	/// <summary>
	/// An ally that is not Permanent and not resting sees the tile within Manhattan distance 1, or
	/// 2 for a Scouter. For example, a Scouter at (3,3) sees tile (4,4), distance 2.
	/// </summary>
	private bool isBeenSightMagicEye(byte posX, byte posY)
	{
		bool isBeenSight = false;

		for (int i = 0; i < listGuildWarUnit.Count; ++i)
		{
			GuildWarUnit unit = listGuildWarUnit[i];

			// 영웅은 탐지이속 버프 스킬이 없음.
			if (unit.user.m_byJob == (byte)JGuildWarManager.ETroop.Permanent)
			{
				continue;
			}

			int posXOffset = Math.Abs(posX - unit.user.m_byPosX);
			int posYOffset = Math.Abs(posY - unit.user.m_byPosY);
			int movablePosOffset = unit.user.m_byJob == (byte)JGuildWarManager.ETroop.Scouter ? 2 : 1;

			isBeenSight = (posXOffset + posYOffset) <= movablePosOffset && unit.user.m_byState != (byte)JGuildWarManager.EUnitState.Rest;
			if (isBeenSight)
			{
				break;
			}
		}

		return isBeenSight;
	}
}
