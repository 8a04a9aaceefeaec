/*
 * Holds one league rank row and converts it into a JDictLenusLeagueCommon through the getCommon
 * property.
 */
using UnityEngine;

namespace JDict
{
	public class JDictLenusRankInfo
	{
		public byte m_byLeagueID;
		public int m_nRank;
		public int m_nTopLeagueCubic;
		public int m_nDefaultRewardPoint;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public byte m_byRewardType3;
		public short m_sRewardID3;
		public int m_nRewardValue3;
		public byte m_byRewardType4;
		public short m_sRewardID4;
		public int m_nRewardValue4;
		public string m_strLeagueName;
		public string m_strLeagueIcon;


		/// <summary>
		/// Each read builds a new object with league step 0. All four reward slots are added in
		/// order 1 to 4 whether they are filled or not, and the default reward wraps
		/// m_nDefaultRewardPoint with type 58 and ID 0.
		/// </summary>
		public JDictLenusLeagueCommon getCommon {
			get {
				JDictLenusLeagueCommon cmn = new JDictLenusLeagueCommon ();
				cmn.m_byLeagueID = m_byLeagueID;
				cmn.m_byLeagueStep = 0;
				cmn.m_strLeagueName = m_strLeagueName;
				cmn.m_strLeagueIcon = m_strLeagueIcon;
				cmn.m_listReward.Add (new JClass.JRewardInfo (m_byRewardType1, m_sRewardID1, m_nRewardValue1));
				cmn.m_listReward.Add (new JClass.JRewardInfo (m_byRewardType2, m_sRewardID2, m_nRewardValue2));
				cmn.m_listReward.Add (new JClass.JRewardInfo (m_byRewardType3, m_sRewardID3, m_nRewardValue3));
				cmn.m_listReward.Add (new JClass.JRewardInfo (m_byRewardType4, m_sRewardID4, m_nRewardValue4));
				cmn.m_jDefaultReward = new JClass.JRewardInfo (58, 0, m_nDefaultRewardPoint);

				// Rank 1 gets {255,255,255} and ranks 2 to 100 get {230,230,255}. Any other rank,
				// including 0 or a negative value, leaves m_byRGB as the new object set it.
				if( m_nRank == 1)
				{
					byte[] rgb = {255,255,255};
					cmn.m_byRGB = rgb;
				}
				else if(m_nRank <= 100 && m_nRank > 1)
				{
					byte[] rgb = {230,230,255};
					cmn.m_byRGB = rgb;
				}
				return cmn;
			}
		}
	}
}
