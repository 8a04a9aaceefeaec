/*
 * Plain data record for a bot ability band: account level, score range, unit grade range and level
 * differences.
 */
using JDefine;

namespace JDict
{
	public class JDictBotAbilityInfo
	{
		public short		m_sAccountLevel;
		public int			m_nScoreRangeMin;
		public int			m_nScoreRangeMax;
		public byte			m_byUnitGradeMin;
		public byte			m_byUnitGradeMax;
		public byte			m_byDiffUnitLevel;
		public byte			m_byDiffEquipLevel;
		public byte			m_byDiffSkillLevel;
	}
}
