using System.Collections.Generic;

public static class GuildWarTileExtension {
	// Board groups by job (JGuildWarUser.m_byJob): after the user jobs 0 to 3 come the monsters.
	public enum m_eWARGROUP { MONSTER = 4 }

	static public bool GetUserOnTile(byte posX, byte posY, List<JClass.JGuildWarUser> list)
	{
		foreach(JClass.JGuildWarTeam Team in Info.GuildWarManager.m_dicTeam.Values) {
			foreach(JClass.JGuildWarUser u in Team.m_dicUsers.Values) {
				// Monsters are skipped even when they stand on the tile.
				if (u.m_byPosX != posX || u.m_byPosY != posY || u.m_byJob == (byte)m_eWARGROUP.MONSTER)
					continue;
				
				// A null list makes this an existence test that stops at the first non-monster
				// user.
				if (list != null)
					list.Add(u);
				else
					return true;
			}
		}
		
		// With a list, the result also counts entries the caller put in before the call, so a
		// non-empty list returns true even when this tile adds none.
		return list != null ? list.Count > 0 : false;
	}
	static public bool GetUserOnTile(this JClass.JGuildWarMapTile tile, List<JClass.JGuildWarUser> list = null)
	{
		return GetUserOnTile(tile.m_byPosX, tile.m_byPosY, list);
	}
	
	static public bool GetUnitOnTile(byte posX, byte posY, ref List<GuildWarUnit> list)
	{
		// Own units are copied in ahead of enemy units, so matches are added in that order.
		List<GuildWarUnit> all_list = new List<GuildWarUnit>();
		all_list.AddRange(GuildWarWorld.obj.listGuildWarUnit);
		all_list.AddRange(GuildWarWorld.obj.listGuildWarEnemyUnit);
		for (int i = 0; i < all_list.Count; i++) {
			if (!all_list[i].IsComparePos(posX, posY) || all_list[i].user.m_byJob == (byte)m_eWARGROUP.MONSTER)
				continue;

			if (list != null)
				list.Add(all_list[i]);
			else {
				all_list.Clear();
				all_list = null;
				
				return true;
			}
		}
		
		return list != null ? list.Count > 0 : false;
	}
	
	static public bool GetUnitOnTile(this JClass.JGuildWarMapTile tile, ref List<GuildWarUnit> list)
	{
		return GetUnitOnTile(tile.m_byPosX, tile.m_byPosY, ref list);
	}
}
