using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JEvtSys;
using UtilSys;

using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FenviDex
{
	partial class JNetClient:JEvtMapper
	{
		//////////////////////////////////////////////////////////////////////////
		// Singleton pattern
		private static JNetClient m_jInstance = null;
		private int topbarNewCheckCount = 0;

		//////////////////////////////////////////////////////////////////////////
		// network thread를 관리할 Thread 객체
		protected	Thread	m_thLoop = null;
		
		// 접속 대상
		protected	IPEndPoint	m_ipEndPoint = null;
		protected	Socket	m_socClient = null;
		// 접속했는지.. 즉 연결되어있는지..
		protected	bool	m_bConnect = false;

		//////////////////////////////////////////////////////////////////////////
		// 네트워크용 객체들
		//////////////////////////////////////////////////////////////////////////
		
		// 계정 UID
		public		int		m_nAccountUID = -1;

		//////////////////////////////////////////////////////////////////////////
		// network thread에서 처리가 완료된 이벤트를 넣어 임시로 보관할 바구니
		// 즉 임시 보관소에 담긴 이벤트는 아직 처리되지 않은 이벤트이다.
		protected	Queue<JEvent>	m_queWait = new Queue<JEvent>();
		
		//////////////////////////////////////////////////////////////////////////
		// network thread가 아닌 바깥 thread에서 처리할 이벤트를 담는 바구니
		// 즉 처리 완료된 이벤트를 담는 바구니이다.
		protected	Queue<JEvent>	m_queProcess = new Queue<JEvent>();
		
		//////////////////////////////////////////////////////////////////////////
		// thread lock을 위한 object
		protected	object		m_lockObject = new object();
				
		//////////////////////////////////////////////////////////////////////////
		// network에서 받은 event 임시 보관소
		protected Queue<JEvent>	m_queReceiveEvt = new Queue<JEvent>();

		protected HashSet<EEventID>	m_setSendFailed = new HashSet<EEventID>();

		protected bool m_bLoopRun = true;
		
		protected string m_strIP = "203.0.113.10";
		protected ushort m_usPort = 9996;

		protected JShort m_sAuthCode = 0;
		
		private JNetClient() 
		{
			// With a non-empty server list, one server is picked at random. Only when the list is
			// empty is the fixed address below parsed and used.
			if(Info._dictServers.Count > 0)
			{
				SetRandomServerSelect();
			}
			else
			{
				// 접속 대상 설정.
				IPAddress ip = IPAddress.Parse(m_strIP);
				m_ipEndPoint = new IPEndPoint(ip, m_usPort);
			}
			

			// Loop starts on its own thread before the constructor returns. This is fine for the
			// fields declared further down, because C# runs all field initializers before the
			// constructor body.
			m_thLoop = new Thread(new ThreadStart(Loop));
			m_thLoop.Name = "JNetClient";
			m_thLoop.Start();
		}
		
		/// <summary>
		/// It starts unsignaled, so the first wait blocks until Set is called. Each Set releases a
		/// single waiter and then resets on its own.
		/// </summary>
		protected AutoResetEvent m_evtConnect = new AutoResetEvent(false);
		
		/// <summary>
		/// Keyed by quest ID, so a quest has at most one entry. Adding the same key twice throws.
		/// </summary>
		protected Dictionary<short,byte> m_dictQuestComList = new Dictionary<short, byte>();
		
		protected List<short> m_listAchieveCom = new List<short>();
		
		protected bool m_bShowEvtLog = true;
		
		private Page pageWating = null;
	}
}
