/*
 * Keeps the set of replay UIDs the player has seen, in memory and in PlayerPrefs as a
 * comma-terminated list. UpdateUID drops UIDs missing from the current replay list and rewrites
 * the stored string. AddUID appends a new UID and saves.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UDebug = UnityEngine.Debug;
using UPrefs = UnityEngine.PlayerPrefs;

public class JReplayUIDChecker
{
	private		static	List<long>	m_listReplayUIDs = new List<long>();
		
	private		static	string	m_strReplaySeen = string.Empty;
	
	// uid로 본 적있는 리플레이인지 검사
	public	static bool AlreadySeen(long replayUID)		{	return m_listReplayUIDs.Contains(replayUID);	}
	
	
	private	static void _Load()
	{
		// Loads only while the list is empty. AlreadySeen reads only the list, so saved UIDs show
		// up only after UpdateUID or AddUID has run.
		if(m_listReplayUIDs.Count > 0)
			return;
		
		m_strReplaySeen = UPrefs.GetString("_lenus_replay_see", string.Empty);
		// Each UID ends with a comma. For example, "12,34," splits into "12", "34" and an empty
		// entry, which is skipped.
		string[] strs = m_strReplaySeen.Split(new char[] {','});
		
		for(int i = 0; i < strs.Length; ++i)
		{
			if( !string.IsNullOrEmpty(strs[i]) )
				m_listReplayUIDs.Add(long.Parse(strs[i]));
		}			
	}
	
	private static void _Save()
	{
		UPrefs.SetString("_lenus_replay_see", m_strReplaySeen);
	}
	
	public	static void UpdateUID(List<JClass.JLenusRecordInfo> listReplays)
	{
		_Load();
		
		for(int i = 0; i < m_listReplayUIDs.Count; ++i)
		{
			if( listReplays.Find(obj=>{return obj.m_nUID == m_listReplayUIDs[i];}) == null )
			{
				m_listReplayUIDs.RemoveAt(i);
				// Steps the index back so the entry that moved into slot i is not skipped.
				--i;
			}
		}
		
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < m_listReplayUIDs.Count; ++i)
			sb.AppendFormat("{0},", m_listReplayUIDs[i]);
		m_strReplaySeen = sb.ToString();
		UDebug.Log("Replay PlayerPrefs [" + m_strReplaySeen + "]");
		_Save();
	}
	
	public	static void AddUID(long uid)
	{
		_Load();
		
		if( m_listReplayUIDs.Contains(uid) )
			return;
		else
			m_listReplayUIDs.Add(uid);
		
		m_strReplaySeen += uid + ",";
		_Save();
	}
}
