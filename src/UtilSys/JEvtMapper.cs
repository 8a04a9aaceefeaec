using System.Collections.Generic;
using JEvtSys;

namespace UtilSys
{
	/// <summary>
	/// Table from an event id (EEventID as int) to the method that handles that reply. The
	/// constructor creates the table and calls InitializeJEvtMapper, which each client overrides
	/// to register its handlers.
	/// </summary>
	public class JEvtMapper
	{
		public delegate JError EvtFun(JEvent jEvt);

		protected Dictionary<int, EvtFun> m_jevtMapper;

		public JEvtMapper()
		{
			m_jevtMapper = new Dictionary<int, EvtFun>();
			InitializeJEvtMapper();
		}

		protected virtual void InitializeJEvtMapper()
		{
		}

		/// <summary>
		/// The handler registered for the id, or null when there is none.
		/// </summary>
		public EvtFun GetEvtHandler(int nEventID)
		{
			EvtFun fun;
			if (m_jevtMapper.TryGetValue(nEventID, out fun))
				return fun;
			return null;
		}
	}
}
