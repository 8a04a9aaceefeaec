/*
 * Keeps the client-side state of a guild war board: a grid of tiles keyed by x and then y, two
 * teams of users keyed by UID, the local user, skill cooldown start times, a short kill history
 * and the finish result. Server-driven calls such as SetMapInfo, AddUser, UpdateUnitInfo,
 * AllUpdateTileInfo and the skill activations first change these dictionaries and then forward the
 * change to GuildWarWorld.obj or PagePlayGuildWar.obj. Each of those forwards is skipped when its
 * object is absent. SetMapInfo or TestInit must run before any tile or user update, because those
 * updates index m_dicMap and m_dicTeam directly. ownUser and selectTile must be assigned before
 * moves, skills or scores are processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Inherits m_dicMap (x → y → tile) and m_dicTeam (team byte → team holding m_dicUsers) from
/// JClass.JGuildWarMapInfo, and every board method here reads these two dictionaries.
/// </summary>
public class JGuildWarManager : JClass.JGuildWarMapInfo
{
	public JGuildWarManager.WarBasicInfo own_guild;

	public JGuildWarManager.WarBasicInfo enemy_guild;

	/// <summary>
	/// Width is the number of x columns. Height is taken from the first column only, so the grid is
	/// treated as rectangular, and height keeps its previous value when the map has no columns.
	/// </summary>
	public byte m_byMapWidth;

	public byte m_byMapHeight;

	public bool isReserveMatchPVP;

	/// <summary>
	/// Consumed by CheckPVPFinish, which resets this flag and isMatchPVPalreadyResult once the
	/// reward popup has been shown.
	/// </summary>
	public bool isMatchPVPalreadyFinish;

	public bool isMatchPVPalreadyResult;

	/// <summary>
	/// Cleared by Init and again whenever an update for the local user arrives in
	/// _update_own_unit_info.
	/// </summary>
	public bool isSendMove;

	public bool isFinish;

	/// <summary>
	/// Last seen m_byScoutSkillMoveCnt of the local user. A change from a positive count to 0
	/// starts the haste cooldown.
	/// </summary>
	public int nUseSkillHasteCnt;

	/// <summary>
	/// For most jobs this is the tile the local user stands on; for job 3 it is whatever tile Click
	/// last picked. CheckMove measures adjacency from this tile.
	/// </summary>
	public JClass.JGuildWarMapTile selectTile;

	public JClass.JGuildWarUser ownUser;

	public JGuildWarManager.WarFinishInfo warFinishInfo;

	public static bool isDoubleConnect;

	/// <summary>
	/// Scores from the previous SetScore call. When both are 0 there is no baseline, and no
	/// threshold message is checked.
	/// </summary>
	private int prev_red_score;

	private int prev_blue_score;

	/// <summary>
	/// Has 15 entries, one for each Effect member, in the same order.
	/// </summary>
	public string[] eff = new string[]
	{
		"IndicationSpot",
		"EyeOfMagic",
		"GuildWarMeteo",
		"Start",
		"SymbolScout",
		"Range",
		"IndicationArrowR",
		"IndicationArrowB",
		"Selection",
		"Battle",
		"Conquer",
		"Location",
		"Location_C",
		"magic_hand",
		"DustDash"
	};

	/// <summary>
	/// One realtimeSinceStartup timestamp per skill slot, six slots in all. UseSkillPoint and
	/// UseSkillRange index it by (int)type - 1; haste and recovery index it by the position of the
	/// type in the enum's value list.
	/// </summary>
	public float[] cool_start = new float[6];

	public float[] skill_cool = new float[]
	{
		0f,
		0f,
		0f,
		0f,
		0f,
		0f
	};

	public float[] increase_time = new float[]
	{
		10f,
		20f
	};

	/// <summary>
	/// Message ID held back until CheckPVPFinish shows it; an empty string means nothing is
	/// pending.
	/// </summary>
	public string finishMeteoMsg = string.Empty;

	/// <summary>
	/// Capped at 4 entries by UpdateHistoryInfo, which drops the oldest entry first.
	/// </summary>
	public List<JGuildWarManager.WarHistory> listHistory = new List<JGuildWarManager.WarHistory>();

	public List<float> listHP = new List<float>();

	/// <summary>
	/// One flag per score threshold; once a flag is set, that threshold is not announced again.
	/// </summary>
	private bool[] bShowMsg_CheckPointStep = new bool[2];

	public static readonly int DISTANCE_FOR_DETECT = 1;

	/// <summary>
	/// Builds the board from the static map dictionary selected by
	/// GuildWarWorld.obj.test_map_size_idx instead of from server data. One tile is created per (x,
	/// y) from the stored short value, and two empty teams keyed 1 and 2 are added. Keys 1..width
	/// and 1..height must all exist in the map data, otherwise the lookup throws.
	/// </summary>
	public void TestInit()
	{
		m_dicMap.Clear();
		m_dicTeam.Clear();
		listHistory.Clear();
		byte byMapSizeIdx = (byte)GuildWarWorld.obj.test_map_size_idx;
		JDict.JDictGuildWarMap jDictGuildWarMap = Info.Guild.m_dictGuildWarMap[byMapSizeIdx];
		m_byMapWidth = (byte)jDictGuildWarMap.m_dictMapData.Count;
		List<Dictionary<byte, short>> list = jDictGuildWarMap.m_dictMapData.Values.ToList<Dictionary<byte, short>>();
		if (list.Count > 0)
		{
			m_byMapHeight = (byte)list[0].Count;
		}
		// Tile keys are 1-based on both axes, matching the keys read from m_dictMapData.
		for (byte b = 1; b <= m_byMapWidth; b += 1)
		{
			m_dicMap.Add(b, new Dictionary<byte, JClass.JGuildWarMapTile>());
			for (byte b2 = 1; b2 <= m_byMapHeight; b2 += 1)
			{
				m_dicMap[b].Add(b2, new JClass.JGuildWarMapTile(b, b2, jDictGuildWarMap.m_dictMapData[b][b2]));
			}
		}
		m_dicTeam.Add(1, new JClass.JGuildWarTeam());
		m_dicTeam.Add(2, new JClass.JGuildWarTeam());
	}

	/// <summary>
	/// Resets only the per-session flags and counters; the board, teams, ownUser and history are
	/// left as they are.
	/// </summary>
	public void Init()
	{
		isSendMove = false;
		isMatchPVPalreadyFinish = false;
		isMatchPVPalreadyResult = false;
		finishMeteoMsg = string.Empty;
		nUseSkillHasteCnt = 0;
	}

	/// <summary>
	/// Clears the current state and then adopts info's dictionaries by reference, so later edits
	/// made here change the same objects that info holds.
	/// </summary>
	public void SetMapInfo(JClass.JGuildWarMapInfo info)
	{
		isFinish = false;
		warFinishInfo = null;
		m_dicMap.Clear();
		m_dicTeam.Clear();
		listHistory.Clear();
		m_byMapWidth = (byte)info.m_dicMap.Count;
		List<Dictionary<byte, JClass.JGuildWarMapTile>> list = info.m_dicMap.Values.ToList<Dictionary<byte, JClass.JGuildWarMapTile>>();
		if (list.Count > 0)
		{
			m_byMapHeight = (byte)list[0].Count;
		}
		m_dicMap = info.m_dicMap;
		m_dicTeam = info.m_dicTeam;
	}

	public void SetBasicInfo(JClass.JGWarResultInfo own, JClass.JGWarResultInfo enemy)
	{
		own_guild = new JGuildWarManager.WarBasicInfo(own);
		enemy_guild = new JGuildWarManager.WarBasicInfo(enemy);
	}

	/// <summary>
	/// A UID of -1 means no user. An unknown team or a duplicate UID is ignored without touching
	/// the UI; otherwise the user is stored and a unit is spawned through GuildWarWorld.
	/// </summary>
	public void AddUser(JClass.JGuildWarUser jUser)
	{
		if (jUser.m_nUID == -1)
		{
			return;
		}
		if (!m_dicTeam.ContainsKey(jUser.m_byTeam))
		{
			return;
		}
		if (m_dicTeam[jUser.m_byTeam].m_dicUsers.ContainsKey(jUser.m_nUID))
		{
			return;
		}
		m_dicTeam[jUser.m_byTeam].m_dicUsers.Add(jUser.m_nUID, jUser);
		_add_user_ui(jUser);
	}

	/// <summary>
	/// The unit's visual is removed even when the UID was not stored, but nothing happens at all
	/// when the team key is missing.
	/// </summary>
	public void RemoveUser(byte byTeam, int nUID)
	{
		if (!m_dicTeam.ContainsKey(byTeam))
		{
			return;
		}
		if (m_dicTeam[byTeam].m_dicUsers.ContainsKey(nUID))
		{
			m_dicTeam[byTeam].m_dicUsers.Remove(nUID);
		}
		_remove_user_ui(nUID);
	}

	/// <summary>
	/// Replaces the stored user object only when that user is already registered. For the local
	/// user it also refreshes ownUser, selectTile and the cooldowns before the unit redraw. The
	/// refresh of all units runs even when the UID is -1.
	/// </summary>
	public void UpdateUnitInfo(JClass.JGuildWarUser jUser, bool bMove = true)
	{
		if (jUser.m_nUID != -1)
		{
			if (!m_dicTeam.ContainsKey(jUser.m_byTeam))
			{
				return;
			}
			if (!m_dicTeam[jUser.m_byTeam].m_dicUsers.ContainsKey(jUser.m_nUID))
			{
				return;
			}
			m_dicTeam[jUser.m_byTeam].m_dicUsers[jUser.m_nUID] = jUser;
			_update_own_unit_info(jUser, bMove);
			_update_user_ui(jUser, bMove);
		}
		_all_update_user_ui();
	}

	/// <summary>
	/// Only acts on the local user. The cooldown comparison must run before ownUser is replaced,
	/// because it compares the old object with the incoming one.
	/// </summary>
	private void _update_own_unit_info(JClass.JGuildWarUser jUser, bool bMove)
	{
		if (jUser.m_nUID != this.ownUser.m_nUID)
		{
			return;
		}
		_update_own_skill_cool(jUser);
		this.ownUser = jUser;
		isSendMove = false;
		if (!m_dicMap.ContainsKey(jUser.m_byPosX))
		{
			return;
		}
		if (!m_dicMap[jUser.m_byPosX].ContainsKey(jUser.m_byPosY))
		{
			return;
		}
		// The previous selection is redrawn first so its highlight clears, then the tile the user
		// now stands on is redrawn.
		JClass.JGuildWarMapTile tileInfo = this.selectTile;
		this.selectTile = m_dicMap[jUser.m_byPosX][jUser.m_byPosY];
		UpdateTileInfo(tileInfo);
		UpdateTileInfo(m_dicMap[jUser.m_byPosX][jUser.m_byPosY]);
		// Example: counts 0→3 only record 3; 3→2 records 2; 2→0 starts the haste cooldown, sets
		// the remaining time from buff 11, turns off the haste UI and records 0.
		if (nUseSkillHasteCnt != jUser.m_byScoutSkillMoveCnt)
		{
			if (nUseSkillHasteCnt > 0 && jUser.m_byScoutSkillMoveCnt == 0)
			{
				int num = 0;
				// Enum.GetValues returns values sorted by value, so num ends as the position of
				// Type value 11 in that order, and that position is used as the cool_start slot.
				foreach (int num2 in Enum.GetValues(typeof(GuildWarSkillButton.Type)))
				{
					if (num2 == 11)
					{
						break;
					}
					num++;
				}
				cool_start[num] = Time.realtimeSinceStartup;
				JDict.JDictGuildWarBuffInfo guildWarBuff = Info.Guild.GetGuildWarBuff(11);
				if (guildWarBuff != null)
				{
					ownUser.m_nRemainSkillCoolTime1 = guildWarBuff.m_nCoolTime;
				}
				_use_skill_ui_haste(false);
			}
			nUseSkillHasteCnt = (int)jUser.m_byScoutSkillMoveCnt;
		}
	}

	/// <summary>
	/// For job 2 any change in m_nRemainSkillCoolTime1, up or down, restarts the slot of Type 11;
	/// for job 1 it restarts the slot of Type 21. Other jobs leave the cooldowns alone.
	/// </summary>
	private void _update_own_skill_cool(JClass.JGuildWarUser jUser)
	{
		if (ownUser.m_byJob == 2)
		{
			if (ownUser.m_nRemainSkillCoolTime1 != jUser.m_nRemainSkillCoolTime1)
			{
				int num = 0;
				foreach (int num2 in Enum.GetValues(typeof(GuildWarSkillButton.Type)))
				{
					if (num2 == 11)
					{
						break;
					}
					num++;
				}
				cool_start[num] = Time.realtimeSinceStartup;
			}
		}
		else if (ownUser.m_byJob == 1 && ownUser.m_nRemainSkillCoolTime1 != jUser.m_nRemainSkillCoolTime1)
		{
			int num3 = 0;
			foreach (int num4 in Enum.GetValues(typeof(GuildWarSkillButton.Type)))
			{
				if (num4 == 21)
				{
					break;
				}
				num3++;
			}
			cool_start[num3] = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// When the team is known, HP values are written by index into the stored user's units, so
	/// listHP must not be longer than m_listUnitInfo. A known team with an unknown UID returns
	/// silently. An unknown team is treated as the enemy side, and its HP goes only to the enemy
	/// unit visuals, not to stored data.
	/// </summary>
	public void UpdateUnitInfo(byte byTeam, int nUID, List<float> listHP)
	{
		if (nUID == -1)
		{
			return;
		}
		if (m_dicTeam.ContainsKey(byTeam))
		{
			if (!m_dicTeam[byTeam].m_dicUsers.ContainsKey(nUID))
			{
				return;
			}
			for (int i = 0; i < listHP.Count; i++)
			{
				m_dicTeam[byTeam].m_dicUsers[nUID].m_listUnitInfo[i].m_fHP = listHP[i];
			}
			_update_user_ui(m_dicTeam[byTeam].m_dicUsers[nUID], false);
		}
		else
		{
			_update_enemy_user_ui(nUID, listHP);
		}
	}

	public void UpdateOwnUnitInfo()
	{
		_update_user_ui(this.ownUser, false);
	}

	/// <summary>
	/// Writes the tile back at its own coordinates and redraws it with bSelect true and
	/// bShowEnemyUser false; the x column must already exist.
	/// </summary>
	public void UpdateTileInfo(JClass.JGuildWarMapTile jTile)
	{
		m_dicMap[jTile.m_byPosX][jTile.m_byPosY] = jTile;
		_update_tile_ui(jTile);
	}

	/// <summary>
	/// Wipes every enemy from the tile and resets the battle flag and both counts; ActivateMeteo
	/// uses this after a meteor lands.
	/// </summary>
	public void UpdateTileDieEnemy(JClass.JGWarPosInfo pos)
	{
		JClass.JGuildWarMapTile jGuildWarMapTile = m_dicMap[pos.m_byPosX][pos.m_byPosY];
		jGuildWarMapTile.m_listEnemyInfo.Clear();
		jGuildWarMapTile.m_bBattle = false;
		jGuildWarMapTile.m_byAllyCount = 0;
		jGuildWarMapTile.m_byEnemyCount = 0;
		_update_tile_ui(jGuildWarMapTile, false, true);
	}

	/// <summary>
	/// Removes only the first enemy entry with this UID; the counts and the battle flag are left
	/// unchanged.
	/// </summary>
	public void UpdateTileDieEnemy(int nUID, JClass.JGWarPosInfo pos)
	{
		JClass.JGuildWarMapTile jGuildWarMapTile = m_dicMap[pos.m_byPosX][pos.m_byPosY];
		int i = 0;
		while (i < jGuildWarMapTile.m_listEnemyInfo.Count)
		{
			if (jGuildWarMapTile.m_listEnemyInfo[i].m_nEnemyUID == nUID)
			{
				jGuildWarMapTile.m_listEnemyInfo.RemoveAt(i);
				break;
			}
			else
			{
				i++;
			}
		}
		_update_tile_ui(jGuildWarMapTile, false, true);
	}

	/// <summary>
	/// Runs two passes. The first pass stores every regular tile and refreshes enemy units for it,
	/// so all enemy-unit refreshes happen before any tile is redrawn. Tiles valued -3 or -2 are
	/// skipped in the first pass; in the second pass only their m_bMagiceye flag is copied onto the
	/// stored tile.
	/// </summary>
	public void AllUpdateTileInfo(List<JClass.JGuildWarMapTile> listTile)
	{
		for (int i = 0; i < listTile.Count; i++)
		{
			if (listTile[i].m_sValue != -3 && listTile[i].m_sValue != -2)
			{
				byte m_byPosX = listTile[i].m_byPosX;
				byte m_byPosY = listTile[i].m_byPosY;
				if (m_dicMap.ContainsKey(m_byPosX))
				{
					if (m_dicMap[m_byPosX].ContainsKey(m_byPosY))
					{
						m_dicMap[m_byPosX][m_byPosY] = listTile[i];
						_all_update_enemy_user_ui(listTile[i]);
					}
				}
			}
		}
		for (int j = 0; j < listTile.Count; j++)
		{
			byte m_byPosX2 = listTile[j].m_byPosX;
			byte m_byPosY2 = listTile[j].m_byPosY;
			if (listTile[j].m_sValue == -3 || listTile[j].m_sValue == -2)
			{
				m_dicMap[m_byPosX2][m_byPosY2].m_bMagiceye = listTile[j].m_bMagiceye;
			}
			else if (m_dicMap.ContainsKey(m_byPosX2))
			{
				if (m_dicMap[m_byPosX2].ContainsKey(m_byPosY2))
				{
					m_dicMap[m_byPosX2][m_byPosY2] = listTile[j];
					// Re-points selectTile at the incoming object, so CheckMove does not keep
					// reading the replaced tile.
					if (this.selectTile.m_byPosX == m_byPosX2 && this.selectTile.m_byPosY == m_byPosY2)
					{
						this.selectTile = listTile[j];
					}
					_update_tile_ui(listTile[j], false, true);
				}
			}
		}
	}

	/// <summary>
	/// A batch for the local user's own team replaces whole tiles. A batch for the other team only
	/// merges the magic-eye flags, and coordinates missing from the map are logged instead of
	/// thrown.
	/// </summary>
	public void AllUpdateTileInfo(List<JClass.JGuildWarMapTile> listTile, byte byTeam)
	{
		if (this.ownUser.m_byTeam == byTeam)
		{
			AllUpdateTileInfo(listTile);
		}
		else
		{
			for (int i = 0; i < listTile.Count; i++)
			{
				JClass.JGuildWarMapTile jGuildWarMapTile = listTile[i];
				if (!m_dicMap.ContainsKey(jGuildWarMapTile.m_byPosX) || !m_dicMap[jGuildWarMapTile.m_byPosX].ContainsKey(jGuildWarMapTile.m_byPosY))
				{
					UnityEngine.Debug.LogError("m_dicMap not contain, x : " + jGuildWarMapTile.m_byPosX + ", y : " + jGuildWarMapTile.m_byPosY);
				}
				else
				{
					m_dicMap[jGuildWarMapTile.m_byPosX][jGuildWarMapTile.m_byPosY].m_bMagiceye = listTile[i].m_bMagiceye;
					if (this.selectTile.m_byPosX == jGuildWarMapTile.m_byPosX && this.selectTile.m_byPosY == jGuildWarMapTile.m_byPosY)
					{
						this.selectTile = m_dicMap[jGuildWarMapTile.m_byPosX][jGuildWarMapTile.m_byPosY];
					}
					_update_tile_ui(m_dicMap[jGuildWarMapTile.m_byPosX][jGuildWarMapTile.m_byPosY], false, true);
				}
			}
		}
	}

	/// <summary>
	/// Writes through Info.GuildWarManager rather than this instance. Example: with 4 entries
	/// stored, the oldest is removed before the new one is added, so the count stays 4.
	/// </summary>
	public void UpdateHistoryInfo(string strKillNick, byte byKillTeam, JClass.JGuildWarUser jDieUser, bool bPVP)
	{
		JGuildWarManager.WarHistory warHistory = new JGuildWarManager.WarHistory(byKillTeam, jDieUser.m_byTeam, strKillNick, jDieUser.m_strNick, bPVP);
		if (Info.GuildWarManager.listHistory.Count >= 4)
		{
			Info.GuildWarManager.listHistory.RemoveAt(0);
		}
		Info.GuildWarManager.listHistory.Add(warHistory);
		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.RefreshHistory(warHistory);
		}
	}

	/// <summary>
	/// Starts from the adjacency and terrain result of _check_move, then applies blocks in order.
	/// State 4 blocks with UI0819 and state 1 with UI0818. A positive m_nCoolTime blocks without
	/// changing the message. A user other than job 3, on a battle tile, moving to a tile of another
	/// team is blocked with UI0816. A freezing position also blocks.
	/// </summary>
	public bool CheckMove(JClass.JGuildWarMapTile tileInfo)
	{
		string text = string.Empty;
		bool flag = this._check_move(this.selectTile, tileInfo.m_byPosX, tileInfo.m_byPosY, ref text);
		if (this.ownUser != null)
		{
			if (this.ownUser.m_byState == 4)
			{
				text = "UI0819";
				flag = false;
			}
			else if (this.ownUser.m_byState == 1)
			{
				text = "UI0818";
				flag = false;
			}
			if (this.ownUser.m_nCoolTime > 0)
			{
				flag = false;
			}
			if (this.ownUser.m_byJob != 3 && this.selectTile.m_bBattle && this.ownUser.m_byTeam != tileInfo.m_byTeam)
			{
				text = "UI0816";
				flag = false;
			}
			if (null != GuildWarWorld.obj && GuildWarWorld.obj.isFreezing(this.ownUser.m_byPosX, this.ownUser.m_byPosY))
			{
				flag = false;
			}
		}
		return flag;
	}

	/// <summary>
	/// Moving onto the same tile fails with no message. Only one orthogonal step is allowed:
	/// (3,4)→(3,5) gives dx+dy = 1 and passes, while (3,4)→(4,5) gives 2 and fails with UI0817.
	/// Coordinates outside the map fail with no message. Negative tile values block the move,
	/// except -9 for team 1 and -8 for team 2; non-negative values are passable.
	/// </summary>
	private bool _check_move(JClass.JGuildWarMapTile curPos, byte targetPosX, byte targetPosY, ref string errorMsgID)
	{
		if (curPos.m_byPosX == targetPosX && curPos.m_byPosY == targetPosY)
		{
			return false;
		}
		int num = Math.Abs((int)(curPos.m_byPosX - targetPosX));
		int num2 = Math.Abs((int)(curPos.m_byPosY - targetPosY));
		if (num > 1 || num2 > 1 || num + num2 > 1)
		{
			errorMsgID = "UI0817";
			return false;
		}
		if (!m_dicMap.ContainsKey(targetPosX))
		{
			return false;
		}
		if (!m_dicMap[targetPosX].ContainsKey(targetPosY))
		{
			return false;
		}
		JClass.JGuildWarMapTile jGuildWarMapTile = m_dicMap[targetPosX][targetPosY];
		if (jGuildWarMapTile.m_sValue < 0)
		{
			if (jGuildWarMapTile.m_sValue == -9)
			{
				if (this.ownUser.m_byTeam == 1)
				{
					return true;
				}
			}
			else if (jGuildWarMapTile.m_sValue == -8 && this.ownUser.m_byTeam == 2)
			{
				return true;
			}
			errorMsgID = "UI0816";
			return false;
		}
		return true;
	}

	/// <summary>
	/// Acts once per finished match. It opens the reward popup with the stored result, resets both
	/// flags, and then shows and clears any deferred meteor message.
	/// </summary>
	public void CheckPVPFinish()
	{
		if (!isMatchPVPalreadyFinish)
		{
			return;
		}
		PageBattleTitle pageBattleTitle = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
		pageBattleTitle.SetGuildWarPVPReward(isMatchPVPalreadyResult);
		isMatchPVPalreadyFinish = false;
		isMatchPVPalreadyResult = false;
		if (finishMeteoMsg.Length > 0)
		{
			ShowSystemMsg(finishMeteoMsg);
			finishMeteoMsg = string.Empty;
		}
	}

	/// <summary>
	/// Only job 3 users select tiles freely. A click outside the map keeps the old selection, but
	/// both tiles are still redrawn.
	/// </summary>
	public void Click(JClass.JGuildWarMapTile tileInfo)
	{
		if (this.ownUser.m_byJob != 3)
		{
			return;
		}
		JClass.JGuildWarMapTile tileInfo2 = this.selectTile;
		byte m_byPosX = tileInfo.m_byPosX;
		byte m_byPosY = tileInfo.m_byPosY;
		if (m_dicMap.ContainsKey(m_byPosX) && m_dicMap[m_byPosX].ContainsKey(m_byPosY))
		{
			this.selectTile = tileInfo;
		}
		UpdateTileInfo(tileInfo2);
		UpdateTileInfo(tileInfo);
	}

	/// <summary>
	/// Any positive value makes CheckMove refuse moves.
	/// </summary>
	public void SetOwnUserCoolTime(int nTime)
	{
		if (this.ownUser == null)
		{
			return;
		}
		this.ownUser.m_nCoolTime = nTime;
	}

	/// <summary>
	/// The slot is (int)type - 1, so a Type value of 3 writes cool_start[2]; only values 1 to 6 fit
	/// the array.
	/// </summary>
	public void UseSkillPoint(GuildWarSkillButton.Type type, byte byPosX, byte byPosY, bool bRefreshCoolTime)
	{
		if (bRefreshCoolTime)
		{
			cool_start[(int)type - 1] = Time.realtimeSinceStartup;
		}
		JClass.JGWarPosInfo jGWarPosInfo = new JClass.JGWarPosInfo();
		jGWarPosInfo.m_byPosX = byPosX;
		jGWarPosInfo.m_byPosY = byPosY;
		_use_skill_ui_point(type, jGWarPosInfo, bRefreshCoolTime);
	}

	public void UseSkillRange(GuildWarSkillButton.Type type, byte byPosX, byte byPosY, byte byTeam)
	{
		// Only a job 3 user on the casting team restarts the cooldown; everyone else just sees the
		// effect.
		bool flag = Info.GuildWarManager.ownUser.m_byTeam == byTeam && Info.GuildWarManager.ownUser.m_byJob == 3;
		if (flag)
		{
			cool_start[(int)type - 1] = Time.realtimeSinceStartup;
		}
		JClass.JGWarPosInfo jGWarPosInfo = new JClass.JGWarPosInfo();
		jGWarPosInfo.m_byPosX = byPosX;
		jGWarPosInfo.m_byPosY = byPosY;
		_use_skill_ui_range(type, jGWarPosInfo, byTeam);
	}

	/// <summary>
	/// When the local user is the target, the Type 21 slot is restarted, the remaining cooldown is
	/// set from buff 21 and its description is shown. HP is then updated and the effect played for
	/// any target.
	/// </summary>
	public void UseSkillRecovery(byte byTeam, int nUID, List<float> listHP)
	{
		if (this.ownUser.m_byTeam == byTeam && this.ownUser.m_nUID == nUID)
		{
			int num = 0;
			foreach (int num2 in Enum.GetValues(typeof(GuildWarSkillButton.Type)))
			{
				if (num2 == 21)
				{
					break;
				}
				num++;
			}
			cool_start[num] = Time.realtimeSinceStartup;
			JDict.JDictGuildWarBuffInfo guildWarBuff = Info.Guild.GetGuildWarBuff(21);
			if (guildWarBuff != null)
			{
				ownUser.m_nRemainSkillCoolTime1 = guildWarBuff.m_nCoolTime;
				ShowSystemMsg(guildWarBuff.m_strDesc);
			}
		}
		UpdateUnitInfo(byTeam, nUID, listHP);
		_use_skill_ui_recovery(byTeam, nUID);
	}

	/// <summary>
	/// Ignored unless the local user is job 2. The buff 11 description is shown whether haste is
	/// being turned on or off.
	/// </summary>
	public void UseSkillHaste(bool bHaste)
	{
		if (this.ownUser.m_byJob != 2)
		{
			return;
		}
		_use_skill_ui_haste(bHaste);
		JDict.JDictGuildWarBuffInfo guildWarBuff = Info.Guild.GetGuildWarBuff(11);
		if (guildWarBuff != null)
		{
			ShowSystemMsg(guildWarBuff.m_strDesc);
		}
	}

	/// <summary>
	/// A job 3 user on the casting team gets the cooldown restart. Any other job standing on the
	/// struck tile sees the meteor screen effect. The tile's enemies are then cleared.
	/// </summary>
	public void ActivateMeteo(byte byTeam, byte byPosX, byte byPosY)
	{
		bool bRefreshCoolTime = false;
		if (Info.GuildWarManager.ownUser.m_byTeam == byTeam && Info.GuildWarManager.ownUser.m_byJob == 3)
		{
			bRefreshCoolTime = true;
		}
		else if (Info.GuildWarManager.ownUser.m_byJob != 3 && Info.GuildWarManager.ownUser.m_byPosX == byPosX && Info.GuildWarManager.ownUser.m_byPosY == byPosY && World.single)
		{
			World.single.ShowGuildWarMeteo();
		}
		UseSkillPoint(GuildWarSkillButton.Type.Meteo, byPosX, byPosY, bRefreshCoolTime);
		JClass.JGWarPosInfo jGWarPosInfo = new JClass.JGWarPosInfo();
		jGWarPosInfo.m_byPosX = byPosX;
		jGWarPosInfo.m_byPosY = byPosY;
		UpdateTileDieEnemy(jGWarPosInfo);
	}

	/// <summary>
	/// The knock back is applied only when exactly one unit is on the tile and that unit is not
	/// freezing.
	/// </summary>
	public void ActivateKnockBack(byte byTeam, byte byPosX, byte byPosY)
	{
		bool bRefreshCoolTime = false;
		if (Info.GuildWarManager.ownUser.m_byTeam == byTeam && Info.GuildWarManager.ownUser.m_byJob == 3)
		{
			bRefreshCoolTime = true;
		}
		UseSkillPoint(GuildWarSkillButton.Type.KnockBack, byPosX, byPosY, bRefreshCoolTime);
		List<GuildWarUnit> list = new List<GuildWarUnit>();
		if (GuildWarTileExtension.GetUnitOnTile(byPosX, byPosY, ref list))
		{
			if (list.Count > 1 || list.Count == 0 || list[0].isFreezing)
			{
				return;
			}
			list[0].ActiveKnockBack(byTeam);
		}
		list = null;
	}

	/// <summary>
	/// Maps red to the local user's side when they are on team 1, and blue otherwise.
	/// </summary>
	public void SetScore(int red_score, int blue_score)
	{
		if (this.own_guild == null || this.enemy_guild == null)
		{
			return;
		}
		this.own_guild.score = ((this.ownUser.m_byTeam != 1) ? blue_score : red_score);
		this.enemy_guild.score = ((this.ownUser.m_byTeam != 1) ? red_score : blue_score);
		// The first call with a zero baseline only records scores. Example with steps 100 and 200:
		// red going from 90 to 120 announces step 1. Step 2 is checked only when step 1 was not
		// crossed in this call, so a jump from 90 to 250 announces step 1 only, and the next call
		// starts from 250.
		if (this.prev_red_score > 0 || this.prev_blue_score > 0)
		{
			float[] array = new float[]
			{
				(float)Info.Statics.m_fGuildWarPointStep1,
				(float)Info.Statics.m_fGuildWarPointStep2
			};
			bool flag = false;
			if (!this.bShowMsg_CheckPointStep[0] && ((red_score >= array[0] && this.prev_red_score < array[0]) || (blue_score >= array[0] && this.prev_blue_score < array[0])))
			{
				flag = true;
				this.bShowMsg_CheckPointStep[0] = true;
			}
			else if (!this.bShowMsg_CheckPointStep[1])
			{
				if ((red_score >= array[1] && this.prev_red_score < array[1]) || (blue_score >= array[1] && this.prev_blue_score < array[1]))
				{
					flag = true;
					this.bShowMsg_CheckPointStep[1] = true;
				}
			}
			if (flag)
			{
				Info.AddSystemMsg(STR.Get("UI0244"), STR.Get("UI0842"), false, false, true);
			}
		}
		this.prev_red_score = red_score;
		this.prev_blue_score = blue_score;
	}

	/// <summary>
	/// Marks the war finished and stores the result. The other overload stores without setting
	/// isFinish.
	/// </summary>
	public void SetFinishInfo(byte byResult, List<JClass.JContributeExtend> listContribute1, List<JClass.JContributeExtend> listContribute2)
	{
		isFinish = true;
		SetFinishInfo(new JGuildWarManager.WarFinishInfo(byResult, listContribute1, listContribute2));
	}

	public void SetFinishInfo(JGuildWarManager.WarFinishInfo warInfo)
	{
		warFinishInfo = warInfo;
	}

	public JGuildWarManager.WarFinishInfo GetFinishInfo()
	{
		return this.warFinishInfo;
	}

	/// <summary>
	/// Reads the remaining cooldown from ownUser for the skill. Ping is fixed at 0.2. Detect, Haste
	/// and Recovery all share m_nRemainSkillCoolTime1, and any other type returns 0.
	/// </summary>
	public float GetSkillCoolTime(byte byBuffType)
	{
		if (this.ownUser == null)
		{
			return 0f;
		}
		float result = 0f;
		switch ((GuildWarSkillButton.Type)byBuffType)
		{
		case GuildWarSkillButton.Type.Ping:
			result = 0.2f;
			break;
		case GuildWarSkillButton.Type.Detect:
			result = (float)this.ownUser.m_nRemainSkillCoolTime1;
			break;
		case GuildWarSkillButton.Type.Meteo:
			result = (float)this.ownUser.m_nRemainSkillCoolTime2;
			break;
		case GuildWarSkillButton.Type.KnockBack:
			result = (float)this.ownUser.m_nRemainSkillCoolTime3;
			break;
		case GuildWarSkillButton.Type.Haste:
		case GuildWarSkillButton.Type.Recovery:
			result = (float)this.ownUser.m_nRemainSkillCoolTime1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Buff type 1 is fixed at 0.2; other types use the buff table's m_nCoolTime, or 0 when the
	/// entry is missing.
	/// </summary>
	public float GetSkillCoolTimeMax(byte byBuffType)
	{
		if (this.ownUser == null)
		{
			return 0f;
		}
		if (byBuffType == 1)
		{
			return 0.2f;
		}
		JDict.JDictGuildWarBuffInfo guildWarBuff = Info.Guild.GetGuildWarBuff(byBuffType);
		if (guildWarBuff != null)
		{
			return (float)guildWarBuff.m_nCoolTime;
		}
		return 0f;
	}

	/// <summary>
	/// Example: a calculated buff value of 15 gives 1 + 15/100 = 1.15.
	/// </summary>
	public float GetAbilityRatio(int donate_buff)
	{
		float num = 1f;
		float num3 = Info.Guild.GetGuildWarBuffCalcVal(1, donate_buff);
		num3 /= 100f;
		num += num3;
		return num;
	}

	/// <summary>
	/// Each UI helper below forwards only when its Unity object tests true, which is false when the
	/// object is missing or destroyed.
	/// </summary>
	private void _add_user_ui(JClass.JGuildWarUser jUser)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.AddUnit(jUser);
		}
	}

	private void _remove_user_ui(int nUID)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RemoveUnit(nUID);
		}
	}

	private void _all_update_user_ui()
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefeshAllUnitCheckActive();
		}
	}

	private void _all_update_enemy_user_ui(JClass.JGuildWarMapTile jTile)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefreshExistEnemyUnit(jTile);
		}
	}

	private void _update_user_ui(JClass.JGuildWarUser jUser, bool bMove)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefreshUnit(jUser, bMove);
		}
	}

	private void _update_enemy_user_ui(int nUID, List<float> listHP)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefreshEnemyUnit(nUID, listHP);
		}
	}

	private void _update_tile_ui(JClass.JGuildWarMapTile jTile)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefreshTile(jTile, true, false);
		}
	}

	private void _update_tile_ui(JClass.JGuildWarMapTile jTile, bool bSelect, bool bShowEnemyUser)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.RefreshTile(jTile, bSelect, bShowEnemyUser);
		}
	}

	private void _use_skill_ui_point(GuildWarSkillButton.Type type, JClass.JGWarPosInfo pos, bool bRefreshCoolTime)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.UseSkillPoint(type, pos, bRefreshCoolTime);
		}
	}

	private void _use_skill_ui_range(GuildWarSkillButton.Type type, JClass.JGWarPosInfo pos, byte byTeam)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.UseSkillRange(type, pos, byTeam);
		}
	}

	private void _use_skill_ui_haste(bool bHaste)
	{
		if (PagePlayGuildWar.obj)
		{
			PagePlayGuildWar.obj.UseSkillHaste(bHaste);
		}
	}

	private void _use_skill_ui_recovery(byte byTeam, int nUID)
	{
		if (GuildWarWorld.obj)
		{
			GuildWarWorld.obj.UseSkillRecovery(byTeam, nUID);
		}
	}

	public void ShowSystemMsg(string strID)
	{
		PageMgr.AddSystemMessage(strID, string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// The order matches the entries of eff.
	/// </summary>
	public enum Effect
	{
		Ping,
		Detect,
		Meteo,
		Add_User,
		Scout,
		ScoutRange,
		NextDirR,
		NextDirB,
		SelectTile,
		Battle,
		Occupy,
		Location,
		Location_C,
		Recovery,
		KnockBack
	}

	/// <summary>
	/// Troop of a user (JGuildWarUser.m_byJob).
	/// </summary>
	public enum ETroop
	{
		Soldier = 1,
		Scouter = 2,
		Permanent = 3,
	}

	/// <summary>
	/// State of a user on the board (JGuildWarUser.m_byState); 0 is the idle state.
	/// </summary>
	public enum EUnitState
	{
		Idle = 0,
		PreMove = 1,
		Move = 2,
		Die = 3,
		Rest = 4,
	}

	/// <summary>
	/// The two sides (JGuildWarUser.m_byTeam; 0 = no team on a tile): team 1 (red, camp tile -9)
	/// and team 2 (blue, camp -8), as _check_move and TestInit use them.
	/// </summary>
	public enum ETeam
	{
		Vanargand = 2,
		Heinetzhof = 1,
	}

	/// <summary>
	/// The constructor leaves score at 0; SetScore fills it in later.
	/// </summary>
	public class WarBasicInfo
	{
		public int uid;

		public byte lv;

		public int score;

		public short server;

		public string name = string.Empty;

		public WarBasicInfo(JClass.JGWarResultInfo info)
		{
			uid = info.m_nGuildUID;
			lv = info.m_byGuildLv;
			server = info.m_sDBIdx;
			name = info.m_strGuildName;
		}
	}

	public class WarHistory
	{
		public byte kill_team;

		public byte die_team;

		public string kill_nick = string.Empty;

		public string die_nick = string.Empty;

		public bool pvp = true;

		public WarHistory(byte killteamTo, byte dieteamTo, string killTo, string dieTo, bool pvpTo)
		{
			kill_team = killteamTo;
			die_team = dieteamTo;
			kill_nick = killTo;
			die_nick = dieTo;
			pvp = pvpTo;
		}
	}

	/// <summary>
	/// Stores both contribution lists by reference, without copying them.
	/// </summary>
	public class WarFinishInfo
	{
		public byte byResult;

		public List<JClass.JContributeExtend> listContributeInfo1;

		public List<JClass.JContributeExtend> listContributeInfo2;

		public WarFinishInfo(byte result, List<JClass.JContributeExtend> contri_1, List<JClass.JContributeExtend> contri_2)
		{
			byResult = result;
			listContributeInfo1 = contri_1;
			listContributeInfo2 = contri_2;
		}
	}
}
