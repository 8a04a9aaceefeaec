/*
 * Scores one replayed battle. JReplayPoint holds one JReplayUnitAction counter set for each side,
 * plus time, winner HP, turntable uses and the win flag. Callers feed it with Action, PftGuard and
 * TurnTable during the fight, then call SetBattleEnd before GetScore. Init zeroes everything.
 */
using System;
using System.Text;
using UDebug = UnityEngine.Debug;

public struct JReplayUnitAction
{
	private	short	m_sSkillUseCount;
	private	short	m_sPerfectGuard;
	private	short	m_sGuardCount;
	private	short	m_sRollCount;
	private	short	m_sTagCount;
	
	public	short	tagCount	{ get { return m_sTagCount; }	}
	
	public	void	Init()
	{
		m_sSkillUseCount=0;
		m_sPerfectGuard=0;
		m_sGuardCount=0;
		m_sRollCount=0;
		m_sTagCount = 0;
	}
	
	public	void	Action(UnitBase.AniCat aniTo)
	{
		switch(aniTo)
		{
		case UnitBase.AniCat.Spc0:
		case UnitBase.AniCat.Spc1:
		case UnitBase.AniCat.Spc2:
			m_sSkillUseCount++;
			break;
			
		case UnitBase.AniCat.Tagout:
			m_sTagCount++;
			break;
			
		case UnitBase.AniCat.Def:
			m_sGuardCount++;
			break;
			
		case UnitBase.AniCat.Roll:
			m_sRollCount++;
			break;
			
		default:
			break;
		}
	}

	public	void	PftGuard()
	{
		m_sPerfectGuard++;
	}
	
	/// <summary>
	/// Weighted sum of the five counters. For example, 2 skill uses and 1 perfect guard give
	/// 2×1.219 + 9.642 = 12.08.
	/// </summary>
	public	float	GetScore()
	{
		return	m_sSkillUseCount*JReplayPoint.RATE_SKILL_USE+
				m_sPerfectGuard*JReplayPoint.RATE_PFTGUARD+
				m_sGuardCount*JReplayPoint.RATE_NORGUARD+
				m_sRollCount*JReplayPoint.RATE_AVOID+
				m_sTagCount*JReplayPoint.RATE_TAGHERO;
	}
	
	public	string	GetActionSTR(string player)
	{
		StringBuilder	sb = new StringBuilder();
		sb.AppendFormat("{0}\tSkillUse:\t{1}\r\n", player, m_sSkillUseCount.ToString());
		sb.AppendFormat("{0}\tPftGuard:\t{1}\r\n", player, m_sPerfectGuard.ToString());
		sb.AppendFormat("{0}\tNorGuard:\t{1}\r\n", player, m_sGuardCount.ToString());
		sb.AppendFormat("{0}\tOnAvoid:\t{1}\r\n", player, m_sRollCount.ToString());
		sb.AppendFormat("{0}\tTagUnits:\t{1}\r\n", player, m_sTagCount.ToString());
		return sb.ToString();
	}
}

public struct JReplayPoint
{
	// 액션
	private	JReplayUnitAction		m_unit;
	private	JReplayUnitAction		m_unitEnemy;
	
	// 실력점수
	private	float					m_fTime;				// 걸린 시간 (초)
	private	float					m_fWinnerHPRemain;		// 남은 HP%
	private	short					m_sTurnTable;			// 턴테이블 사용
	private	bool					m_bIsWin;				// 본인 이 겼나 ? (0 패자, 1 승자)
															
	// 점수계산
	internal	static	float RATE_SKILL_USE		=	1.219f;
	internal	static	float RATE_PFTGUARD			= 	9.642f;
	internal	static	float RATE_NORGUARD			=	1.515f;
	internal	static	float	RATE_AVOID			=	0.888f;
	internal	static	float RATE_TAGHERO			=	7.143f;

	internal	static	float RATE_TIME				=	0.3f;
	internal	static	float RATE_WINNER_HP		=	32.823f;
	internal	static	float RATE_TURN_TABLE		=	13.34f;

	// 제한조건
	private static short LIMIT_WINNER_TAG		= 1;		// 승자의 최소 태그 횟수
	private static short LIMIT_TURN_TABLE		= 1;		// 최소 턴테이블 사용 횟수

	// 보너스 조건
	private	static	float HIGH_RISK_BONUS	= JReplayPoint.RATE_PFTGUARD * 4;			// 반전 점수 가산치	: 10초 이내 승리 or HP 5% 미만 승리
	private	static	float HIGH_RISK_HP	= 0.05f;
	private	static	float HIGH_RISK_TIME	= 10;

	/// <summary>
	/// These return copies of the structs, so they are only good for reading counters.
	/// </summary>
	private JReplayUnitAction winner { get { return m_bIsWin?m_unit:m_unitEnemy; } }
	private JReplayUnitAction loser { get { return !m_bIsWin?m_unit:m_unitEnemy; } }
	
	public	void	Init()
	{
		m_unit.Init();
		m_unitEnemy.Init();
		
		m_fTime = 0;
		m_fWinnerHPRemain = 0;
		m_sTurnTable = 0;
		m_bIsWin = false;
	}
	
	public	void	Action(UnitBase.AniCat aniTo, bool isEnemy)
	{
		// Updates the fields directly, so the counts change in place and are not lost on copies.
		if(isEnemy)
			m_unitEnemy.Action(aniTo);
		else
			m_unit.Action(aniTo);
	}
	
	public	void	PftGuard(bool isEnemy)
	{
		if(isEnemy)
			m_unitEnemy.PftGuard();
		else
			m_unit.PftGuard();
	}
	
	
	public	void	TurnTable()
	{
		m_sTurnTable++;
	}
	
	public	void	SetBattleEnd(float fTime, float fHp, bool isWin)
	{
		m_fTime = fTime;
		m_fWinnerHPRemain = fHp;
		m_bIsWin = isWin;
	}
		
	public	float	GetScore()
	{
		// The score is 0 unless the turntable was used at least once and the winner tagged at
		// least once.
		if( m_sTurnTable < LIMIT_TURN_TABLE 
			|| winner.tagCount < LIMIT_WINNER_TAG )
			return 0;
		
		// Both sides' action scores count. Faster wins, lower winner HP and turntable uses add
		// points. For example, a win at 8 s with 3% HP left earns both bonuses, 2×38.568 = 77.136,
		// plus 0.97×32.823 ≈ 31.84 for HP.
		return 	m_unit.GetScore() + m_unitEnemy.GetScore() +
				(Info.Statics.m_fLimitTime_Lenus - m_fTime) * JReplayPoint.RATE_TIME +
				(1.0f - m_fWinnerHPRemain) * JReplayPoint.RATE_WINNER_HP + 
				m_sTurnTable * JReplayPoint.RATE_TURN_TABLE +
				( m_fTime < HIGH_RISK_TIME ? HIGH_RISK_BONUS : 0.0f) +
				( m_fWinnerHPRemain < HIGH_RISK_HP ? HIGH_RISK_BONUS : 0.0f);
	}
	

	public	void	SaveToFile()
	{
	}
	
	public	void	RecommendStamp()
	{
	}
}
