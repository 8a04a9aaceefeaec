namespace JEvtSys
{
	/// <summary>
	/// One request or reply of the game TCP protocol: its event id, the result code the server
	/// answered with, and the body buffer. Requests are filled through Write(), replies are read
	/// through Read(); both hand out the same buffer.
	/// </summary>
	public class JEvent
	{
		public EEventID m_eEventID;
		public JError m_eRetValue;
		public JEventBuff m_jBuff;

		public JEvent(EEventID eEventID)
		{
			m_eEventID = eEventID;
			m_eRetValue = JError.eSUCCESS;
			m_jBuff = new JEventBuff();
		}

		public JEventBuff Read()
		{
			return m_jBuff;
		}

		public JEventBuff Write()
		{
			return m_jBuff;
		}
	}
}
