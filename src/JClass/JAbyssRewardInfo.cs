namespace JClass
{
	public class JAbyssRewardInfo
	{
		public byte m_byStep;			//타입

		public int m_nGold;				//골드
		public int m_nAbyssPoint;		//심연포인트

		public JDropInfo m_jDropInfo;   //유닛, 재화, 큐브 등


		/// <summary>
		/// Gold and points start at -1, marking no reward received. The drop info is created so it
		/// is never null.
		/// </summary>
		public JAbyssRewardInfo()
		{
			m_byStep = (byte)0;
			m_nGold = -1;
			m_nAbyssPoint = -1;

			m_jDropInfo = new JDropInfo();
		}
	}
}
