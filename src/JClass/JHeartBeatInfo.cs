/*
 * Holds a client's heartbeat state: account, a time set to local time at creation, load-finished
 * and pause flags, and a failure counter starting at zero.
 */
using System;

namespace JClass
{
	public class JHeartBeatInfo
	{
		public short m_sDBIdx;
		public int m_nAccountUID;
		public DateTime m_dtTime;
		public bool m_bLoadingFinish;		// 게임 로드 Flag
		public short m_sDisconnectCnt;      // 연속 접속 실패
		public bool m_bPause;


		public JHeartBeatInfo()
		{
			m_sDBIdx = -1;
			m_nAccountUID = -1;
			m_dtTime = DateTime.Now;
			m_bLoadingFinish = false;
			m_sDisconnectCnt = 0;
			m_bPause = false;
		}
	}
}
