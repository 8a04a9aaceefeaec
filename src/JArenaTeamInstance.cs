/*
 * Holds the arena team lineups as one array of unit UIDs per team, where -1 marks an empty slot.
 * Lineups are filled either from the party list for attack (LoadTeam_ATK, which then blanks UIDs
 * the account cannot use) or from stored defence info on whichever arena or guild war page is open
 * (LoadTeam_DEF). After loading, InsertUIDToTeam and RemoveUIDFromTeam edit them slot by slot.
 * Method team indices are zero-based, while GetAllTeam and the defence lookups use keys one
 * higher.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;

public class JArenaTeamInstance
{
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public JArenaTeamInstance()
	{
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			// Every slot starts at -1, the empty marker that the count, insert and remove methods
			// test for or write back.
			m_data[i] = new long[] { -1, -1, -1 };
		}
	}

	/// <summary>
	/// The properties and GetTeam return these arrays themselves, so a caller writing into one
	/// changes this instance.
	/// </summary>
	private long[][] m_data = new long[ClientCommon.BasisType.MAX_ARENA_TEAM_CNT][];

	public long[] team_uid1
	{
		get { return m_data[0]; }
	}

	public long[] team_uid2
	{
		get { return m_data[1]; }
	}

	public long[] team_uid3
	{
		get { return m_data[2]; }
	}

	public long[] GetTeam(int idx)
	{
		return m_data[idx];
	}

	public Dictionary<byte, long[]> GetAllTeam()
	{
		Dictionary<byte, long[]> result = new Dictionary<byte, long[]>();

		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			// Keys start at 1, so team index 0 is stored under key 1; the values are the live
			// arrays.
			result.Add((byte)(i + 1), m_data[i]);
		}

		return result;
	}

	public bool IsEmptyTeam(int idx)
	{
		bool isEmpty = true;

		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			if (m_data[idx][i] != -1)
			{
				isEmpty = false;
				break;
			}

		}

		return isEmpty;
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public int GetTeamIdx(long uid)
	{
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			for (int j = 0; j < ClientCommon.BasisType.MAX_ARENA_TEAM_UNIT_CNT; ++j)
			{
				if (m_data[i][j] == uid)
				{
					return i;
				}
			}
		}

		return -1;
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public int GetTeamHeroCount(int idx)
	{
		return GetHeroCount(m_data[idx]);
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public int GetHeroCount(long[] team)
	{
		// A null or wrongly sized array counts as zero; otherwise each slot other than -1 counts
		// once, so {5, -1, 9} gives 2.
		if (team == null || team.Length != ClientCommon.BasisType.MAX_ARENA_TEAM_UNIT_CNT)
		{
			return 0;
		}

		int ret = 0;
		for (int i = 0; i < team.Length; ++i)
		{
			ret += team[i] != -1 ? 1 : 0;
		}

		return ret;
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public void InsertUIDToTeam(long uid, int teamIdx)
	{
		if (teamIdx < 0 || teamIdx >= ClientCommon.BasisType.MAX_ARENA_TEAM_CNT) return;

		// Only the first empty slot is filled; on a full team the UID is silently not placed.
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_UNIT_CNT; ++i)
		{
			if (m_data[teamIdx][i] == -1)
			{
				m_data[teamIdx][i] = uid;
				break;
			}
		}
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public void RemoveUIDFromTeam(long uid, int teamIdx)
	{
		if (teamIdx < 0 || teamIdx >= ClientCommon.BasisType.MAX_ARENA_TEAM_CNT) return;

		// Matching slots are cleared in place without shifting, so removing 9 from {5, 9, 7}
		// leaves {5, -1, 7} and the next insert fills the middle.
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_UNIT_CNT; ++i)
		{
			if (m_data[teamIdx][i] == uid)
			{
				m_data[teamIdx][i] = -1;
			}
		}
	}

	public void SetTeam(long[] uids, byte teamIdx)
	{
		if (uids.Length != ClientCommon.BasisType.MAX_ARENA_TEAM_UNIT_CNT)
		{
			Debug.LogError("Invalid Length! " + uids.Length);
			return;
		}

		// The caller's array is kept by reference, so later changes to it show up here.
		m_data[teamIdx] = uids;
	}

	public void LoadTeam_ATK(PartyType basePType)
	{
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			// GetUnitUIDArray takes no party argument, so the current party type is switched
			// first; the party list is left on the last type.
			PartyType pType = basePType + i;
			Info.partyList.SetCurPartyType(pType);
			m_data[i] = Info.partyList.GetUnitUIDArray();
		}

		_check_invalid_uid();
	}

	private void _check_invalid_uid()
	{
		for (int i = 0; i < m_data.Length; ++i)
		{
			for (int j = 0; j < m_data[i].Length; ++j)
			{
				// A UID is kept only if the account's unit dictionary holds it or it is a tower
				// helper UID.
				if (!Info.jAccountInfo.m_dictUnit.ContainsKey(m_data[i][j])
				&& !PageTower.IsHelperUID(m_data[i][j]))
				{
					m_data[i][j] = -1;
				}
			}
		}
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public bool IsChanged_DEF()
	{
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			JArenaTeamInfo def = null;

			// A team with no stored entry on an open page is skipped, not counted as changed; with
			// both pages open, the guild war entry is compared.
			if (PageArena.obj && !PageArena.jMyInfo.m_dictArenaTeam.TryGetValue((byte)(i + 1), out def))
			{
				continue;
			}

			if (PageGuildWar.obj && !PageGuildWar.obj.GetSkirmishDefenceInfo().TryGetValue((byte)(i + 1), out def))
			{
				continue;
			}

			if (def.isDiff(m_data[i]))
			{
				return true;
			}
		}

		return false;
	}

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public void LoadTeam_DEF()
	{
		for (int i = 0; i < ClientCommon.BasisType.MAX_ARENA_TEAM_CNT; ++i)
		{
			JArenaTeamInfo def = null;

			// Uses the same source choice as IsChanged_DEF; a team with no stored entry keeps its
			// current lineup.
			if (PageArena.obj)
			{
				if (!PageArena.jMyInfo.m_dictArenaTeam.TryGetValue((byte)(i + 1), out def))
				{
					continue;
				}
			}

			if (PageGuildWar.obj)
			{
				if (!PageGuildWar.obj.GetSkirmishDefenceInfo().TryGetValue((byte)(i + 1) , out def))
				{
					continue;
				}
			}

			m_data[i] = def.GetUnitUIDArray();
		}
	}
}
