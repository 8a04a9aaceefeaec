/*
 * Holds the state of one labyrinth encounter: SetEncountInfo records where it happened,
 * BattleStart flags the fight as begun, SetResult or Cancel set the outcome, and Init clears it.
 */
using UnityEngine;

public class JLabyrinthBattle
{
	// 지도상의 위치
	byte			m_byIdx;
	
	bool			m_bStart;
	
	short	m_sDunID = -1;		// 몹이 조우될때 던전 정보
	short	m_sMonID = -1;		// 몹이 조우될때 몹 정보
	Vector3	m_posUser = Vector3.zero;	// 몹이 조우될때 유저 정보
	Vector3	m_posMonOrigin = Vector3.zero;	// 몹 원래위치
	
	int		m_nResult = -1;	// -1 : 기본. 0 : 패배. 1 : 승리
	
	public JLabyrinthBattle()
	{
	}
	
	public void SetEncountInfo( byte idx, short sDunID, UnitBattle user, UnitBattle mon )
	{
		m_byIdx = idx;
		
		m_sDunID = sDunID;
		m_sMonID = (short)mon.info.m_sUnitID;
		
		m_posUser = user.transform.localPosition;
		m_posMonOrigin = mon.transform.localPosition;
		m_nResult = -1;
	}
	
	public void BattleStart()
	{
		m_bStart = true;
	}
    public void Cancel()
    {
        m_nResult = -1;
    }
	/// <summary>
	/// isVictory is true only after SetResult(true); both Cancel and the default read as not won.
	/// </summary>
	public void SetResult( bool victory ) {	m_nResult=victory?1:0; }
	
	public byte		curIdx	{ get{return m_byIdx;} }
	
	public short	encountDunID	{ get{return m_sDunID;} }
	public short	encountMonID	{ get{return m_sMonID;} }
	
	public Vector3	curUserPos		{ get{return m_posUser;} }
	public Vector3	curMonOrigin	{ get{return m_posMonOrigin;} }
	
	public bool		isStart			{ get{return m_bStart;} }
	
	public bool		isVictory		{ get{return m_nResult==1;} }
	
	/// <summary>
	/// Resets the start flag, dungeon id and positions; the map index, monster id and result keep
	/// their values.
	/// </summary>
	public void Init()
	{
		m_bStart = false;
		
		m_sDunID = -1;
		m_posUser = Vector3.zero;
		m_posMonOrigin = Vector3.zero;
	}
	
	public bool isBoss { get { return m_byIdx == 11; } }
	public bool isMidBoss { get { return m_byIdx == 10; } }
	/// <summary>
	/// A zero user position, as set by Init or at construction, reads as the first field.
	/// </summary>
	public bool firstField { get { return m_posUser == Vector3.zero; } }
}
