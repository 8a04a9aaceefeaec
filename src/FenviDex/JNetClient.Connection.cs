/*
 * Runs a singleton TCP client that sends request events to a game server from a background loop
 * thread, opening one short connection per request. Request methods build a JEvent and hand it to
 * PushSendEvt, which queues it under m_lockObject and may open a waiting popup. Loop swaps the
 * wait and process queues every 50 ms, and for each event SendEvt connects, sends a
 * length-prefixed encrypted packet, reads one reply and closes the socket. Replies are decrypted,
 * their quest and achievement completions are copied into Info, and the resulting event is queued
 * in m_queReceiveEvt. Connect uses the endpoint that SetServerIPPort builds, and Shutdown stops
 * the loop and closes the socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;

using JEvtSys;
using UtilSys;
using JClass;


namespace FenviDex
{
    /// <summary>
    /// Tcp client class for connect server
    /// </summary>
	internal partial class JNetClient : JEvtMapper
    {
#region [FUNC]    


#region [CONST/DEST]
        /// <summary>
        /// Shared instance, created on the first read of this property and reused until Clear drops
        /// it.
        /// </summary>
        public static JNetClient Obj
        {
            get
            {
                if (m_jInstance == null)
                {
                    m_jInstance = new JNetClient();
                }
                return m_jInstance;
            }
        }

        /// <summary>
        /// The finalizer stops the loop thread and closes the socket, so an instance that is
        /// collected without Clear still releases its connection.
        /// </summary>
        ~JNetClient()
        {
            Shutdown();
        }
#endregion // [CONST/DEST]

#region [CONTROL]
        /// <summary>
        /// Shuts the current instance down and forgets it, so the next read of Obj builds a fresh
        /// client; does nothing if no instance exists.
        /// </summary>
        public static void Clear()
        {
            if (m_jInstance == null)
            {
                return;
            }

            m_jInstance.Shutdown();
            m_jInstance = null;
        }
		
		/// <summary> shut down client </summary>
		public void Shutdown()
		{
			// close the loop thread
			if (m_bLoopRun)
			{
				// The log line appears only when the loop was running, so calling Shutdown a
				// second time is quiet.
				UnityEngine.Debug.Log("<color='#00ff00'>[Net] Shut Down</color>");
			}
			m_bLoopRun = false;
			// Give the loop thread up to 5 seconds to finish its current request. If it does not,
			// close its socket so the blocked call returns and the loop sees m_bLoopRun, then wait
			// up to 1 second more.
			if ( !m_thLoop.Join( 5000 ) )
			{
				SocketClose();
				m_thLoop.Join( 1000 );
			}

			// close the socket
			SocketClose();
		}
#endregion // [CONTROL]

#region [COMMON]

		/// <summary>
		/// Stores the host and port and builds m_ipEndPoint. A string with any ASCII letter in it
		/// is resolved through DNS; a string with no letters, such as a dotted IPv4 address, goes
		/// straight to IPAddress.Parse.
		/// </summary>
		public void SetServerIPPort(string strIP, UInt16 nPort )
		{
			m_strIP		= strIP;
			m_usPort	= nPort;

            IPAddress ipServer = IPAddress.IPv6Loopback;

            bool bIsContainFloat = false;
            // The scan covers codes 97 up to 123, and the next loop covers 65 up to 91; finding
            // one match is enough to treat the string as a host name.
            for (int ascii = 97; ascii < 124; ascii++)//ascii에서 소문자(97-122)
            {
                if (m_strIP.Contains(Convert.ToChar(ascii).ToString()))
                {
                    bIsContainFloat = true;
                    break;
                }
            }
            if (!bIsContainFloat)//ascii에서 대문자(65-90)
            {
                for (int i = 65; i < 92; i++)
                {
                    if (m_strIP.Contains(Convert.ToChar(i).ToString()))
                    {
                        bIsContainFloat = true;
                        break;
                    }
                }
            }

            if (bIsContainFloat)
            {
                // Name resolution blocks the calling thread until DNS answers.
                IPHostEntry iph = Dns.GetHostEntry(m_strIP);
                if (iph.AddressList.Length > 0)
                {
                    bool isIPv6 = false;
                    bool isIPv4 = false;
                    IPAddress ipv6Server = IPAddress.IPv6Loopback;
                    IPAddress ipv4Server = IPAddress.IPv6Loopback;

                    foreach (IPAddress ip in iph.AddressList)
                    {
                        // Once an IPv4 address is found the scan stops, so the first IPv4 address
                        // wins. An IPv6 address is kept only when no IPv4 address comes before it,
                        // and each later IPv6 address replaces the earlier one.
                        if (isIPv4) break;

                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            UnityEngine.Debug.Log("IPv " + ip.ToString() + " | " + ip.AddressFamily + " | " + m_strIP);
                            ipv4Server = ip;
                            isIPv4 = true;
                        }

                        if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            UnityEngine.Debug.Log("IPv6 " + ip.ToString() + " | " + ip.AddressFamily + " | " + m_strIP);
                            ipv6Server = ip;
                            isIPv6 = true;
                        }
                    }

                    // IPv4 is preferred over IPv6. If neither family was found, only an error is
                    // logged and ipServer keeps its IPv6 loopback default.
                    if (isIPv4)
                    {
                        ipServer = ipv4Server;
                    }
                    else if (isIPv6)
                    {
                        ipServer = ipv6Server;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Can not convert domain 2 ip");
                    }
                }
                else
                {
                    // When DNS returns an empty list, the raw string is handed to IPAddress.Parse
                    // instead.
                    ipServer = IPAddress.Parse(m_strIP);
                }
            }
            else
            {
                ipServer = IPAddress.Parse(m_strIP);
            }
            m_ipEndPoint = new IPEndPoint(ipServer, m_usPort);
		}


        /// <summary>
        /// Each request method below follows one pattern: it creates a JEvent with its ID, writes
        /// the arguments in the order the server reads them, and queues it with PushSendEvt.
        /// Nothing is sent on the caller's thread.
        /// </summary>
        public void ArenaRevengeStart_REQ(long nReplayUID)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eArenaRevengeStart_REQ);
            jEvent.Write().Put(nReplayUID);

            PushSendEvt(jEvent);
        }

        public void ArenaRevengeInfo_REQ(long nReplayUID)
        { 
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eArenaRevengeInfo_REQ);
            jEvent.Write().Put(nReplayUID);

            PushSendEvt(jEvent);
        }
        
        public void GF365JoinREQ(string strGameRegId)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eGF365_Join_REQ);
            jEvent.Write().Put(strGameRegId);

            PushSendEvt(jEvent);
        }

        public void GF365LenusFinishREQ()
        { 
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eGF365_Lenus_Finish_REQ);
            // This request carries no fields; Write is still called, so the event has a buffer for
            // Send to frame.
            jEvent.Write();

            PushSendEvt(jEvent);
        }

        public void FacebookFriend_List_REQ( List<string> listMail)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eFacebookFriend_List_REQ);
            jEvent.Write().Put(listMail);

            PushSendEvt(jEvent);
        }

        public void FriendGiftSend_REQ(string strtMail)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eFriendGiftSend_REQ);
            jEvent.Write().Put(strtMail);

            PushSendEvt(jEvent);
        }

        public void FriendGiftReceive_REQ(string strtMail)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eFriendGiftReceive_REQ);
            jEvent.Write().Put(strtMail);

            PushSendEvt(jEvent);
        }

        public void Facebook_Linkage_REQ(string strFacebookID)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eFacebook_Linkage_REQ);
            jEvent.Write().Put(strFacebookID);

            PushSendEvt(jEvent);
        }

        public void FriendUnitInfo_REQ(short sDBIdx, int nAccountUID, short sUnitID)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eFriendUnitInfo_REQ);
            jEvent.Write().Put(sDBIdx).Put(nAccountUID).Put(sUnitID);

            PushSendEvt(jEvent);
        }

        public void ChoiceReward_REQ(short sConsumeItemID, JResultRandomBoxInfo jRewardInfo)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eChoiceReward_REQ);
            jEvent.Write().Put(sConsumeItemID).Put(jRewardInfo);

            PushSendEvt(jEvent);
        }

        public void ChargePeriodPackStart_REQ(string strProductID, byte byPackType)
        {
            // The market type comes from BundleHelper at call time and is written between the
            // product ID and the pack type.
            byte byMarketKind = BundleHelper.GetMarketType();

            JEvent jEvent = new JEvent(JEvtSys.EEventID.eChargePeriodPackStart_REQ);
            jEvent.Write().Put(strProductID).Put(byMarketKind).Put(byPackType);

            PushSendEvt(jEvent);
        }
        public void ChargePeriodPackFinish_REQ(string strProductID, string strAuthNum, string strToken,
                                                                    string strID, string strTransactionId, byte byPackType )
        {
            // The value stored in byState is the market type, and it goes after strID and before
            // the transaction ID in the payload.
            byte byState = BundleHelper.GetMarketType();

            JEvent jEvent = new JEvent(JEvtSys.EEventID.eChargePeriodPackFinish_REQ);
            jEvent.Write().Put(strProductID).Put(strAuthNum).Put(strToken).Put(strID).Put(byState).Put(strTransactionId).Put(byPackType);

            PushSendEvt(jEvent);
        }

        public void ChargePeriodPackOpen_REQ(byte byPackType)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eChargePeriodPackOpen_REQ);
            jEvent.Write().Put(byPackType);

            PushSendEvt(jEvent);
        }
        public void ReviewReward_REQ()
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eReviewReward_REQ);
            jEvent.Write();

            PushSendEvt(jEvent);
        }
        public void MicroChargeEventGet(int nEventUID)
        { 
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eMicroChargeEventGet_REQ);
            jEvent.Write().Put(nEventUID);

            PushSendEvt(jEvent);
        }

        public void RollMicroChargeEvent_REQ(int nEventUID)
        {
            JEvent jEvent = new JEvent(JEvtSys.EEventID.eRollMicroChargeEvent_REQ);
            jEvent.Write().Put(nEventUID);

            PushSendEvt(jEvent);
        }

		/// <summary>
		/// Decides whether queuing an event should show the waiting popup. It returns false for the
		/// listed events, and for the mine-gather and Heltant defence list requests while their
		/// pages are already open; every other event returns true.
		/// </summary>
		bool CheckShowIndicator( EEventID eventID )
		{
			switch( eventID )
			{
			// A mine-gather request shows the popup only when PageDwarvenMine is not open;
			// otherwise control breaks out and the method returns true.
			case EEventID.eMineGatherStateGet_REQ:
				if( PageDwarvenMine.obj )
				{
					return false;
				}
				break;
			case EEventID.eHeltantDefList_REQ:
				if( PageHeltantDefence.obj )
				{
					return false;
				}
				break;

			case EEventID.eAccountNickCreate_REQ:
			case EEventID.eChargeCubicStart_REQ:
			case EEventID.eChargeCubicFinish_REQ:
			case EEventID.eChargeGrowthPackStart_REQ:
			case EEventID.eChargeGrowthPackFinish_REQ:
			case EEventID.eTopbarNewCheck_REQ:
			case EEventID.eEventRead_REQ:
			case EEventID.eChargePackStart_REQ:
			case EEventID.eChargePackFinish_REQ:
			case EEventID.eHeltantDefMove_REQ:
			case EEventID.eAccountLogin_REQ:
			case EEventID.eDynamicDataUpdate_REQ:		
			case EEventID.ePostList_REQ:
			case EEventID.eArenaRank_REQ:
			case EEventID.eMineRobHistoryGet_REQ:
			case EEventID.eLenusRank_REQ:
			case EEventID.eQuestList_REQ:
			case EEventID.eShopList_REQ:
			case EEventID.eGoldBuy_REQ:
			case EEventID.eGWarJobList_REQ:
			case EEventID.eStory_Update_REQ:
			case EEventID.eNoticeGet_REQ:
			case EEventID.eTower_Floor_Skip_REQ:			
			case EEventID.eAlramCostumeRead_REQ:			
			case EEventID.eLettiArena_Rank_REQ:
			case EEventID.eAchieveList_REQ:
			case EEventID.eLenus_ThisWeek_Record_REQ:
			case EEventID.eChatVoiceGet_REQ:			
			case EEventID.eHeltantDefEnterUserList_REQ:
			case EEventID.eRoulettePull_REQ:
            case EEventID.eServerTransfer_REQ:
            case EEventID.eFacebookFriend_List_REQ:
            case EEventID.eFacebook_Linkage_REQ:
				// The listed events never show the waiting popup.
				return	false;
			default: break;
			}
			return true;
		}
#endregion [COMMON]



#region [EVT_QUEUE]
		/// <summary>  push client event into wait queue</summary>
		/// <param name="jEvt">pushed event object</param>
		public void PushSendEvt( JEvent jEvt )
		{
			// A null event is dropped silently, with no log and no popup.
			if( jEvt == null )
				return;

			
			// The lock pairs with the queue swap in Loop, so this enqueue always goes to the queue
			// that is currently waiting and never to the one being drained.
			lock( m_lockObject)
				m_queWait.Enqueue( jEvt );

			if( m_bShowEvtLog )
				UnityEngine.Debug.Log( "[SEND] " + jEvt.m_eEventID.ToString() );

			// The popup is added only when none of the waiting, auto-mine research, auto-battle or
			// continuous-use pages exists, so a burst of requests opens at most one popup. The
			// reference is kept in pageWating.
			if( CheckShowIndicator( jEvt.m_eEventID ) )
			{
				EEventID eEvent = jEvt.m_eEventID;
				if( PageWaiting.obj == null && PageResearchMineAuto.obj == null && PageAutoBattle.obj == null && PageContinuousUsing.obj == null )
				{
					pageWating = PageMgr.Add("PopupWaiting");
					UnityEngine.Debug.Log("PageWaiting Added");
				}
			}
		}

#endregion // [EVT_QUEUE]
#region [LOOP]
        /// <summary>
        /// Body of the network thread. It drains queued events every 50 ms until m_bLoopRun turns
        /// false. Any exception escaping a send ends the thread after logging, and no later events
        /// are processed.
        /// </summary>
        protected void Loop()
        {
            UnityEngine.Debug.Log("JNetClient thread is Started successfuly");
            try
            {
                while (m_bLoopRun)
                {
                    // wait 50ms
                    Thread.Sleep(50);

                    // queue change
                    Queue<JEvent> queTemp = m_queProcess; ;
                    // Double buffering: m_queProcess is empty after the previous drain, so
                    // swapping it with m_queWait under the lock hands every pending event to this
                    // thread and gives producers an empty queue to fill. Draining then runs
                    // without holding the lock.
                    lock (m_lockObject)
                    {
                        m_queProcess = m_queWait;
                        m_queWait = queTemp;
                    }

                    // send all events
                    while (m_queProcess.Count > 0)
                    {
                        // send event
                        JEvent jEvtSend = m_queProcess.Dequeue ();

                        // connect -> send -> receive -> close
                        bool bRes = SendEvt(jEvtSend);

                        // A failed event is not retried. Its event ID is recorded once in
                        // m_setSendFailed, under the same lock, and the loop moves on to the next
                        // event.
                        if (false == bRes)
                        {
                            UnityEngine.Debug.LogError("JNetClient SendEvt Error : " + jEvtSend.m_eEventID.ToString());

                            // Handle send error 
                            lock(m_lockObject)
                            {
                                // Leave queue error event id
                                if(!m_setSendFailed.Contains(jEvtSend.m_eEventID))
                                {
                                    m_setSendFailed.Add(jEvtSend.m_eEventID);
                                }                               
                            }
                        }
                    }
                }
            }
            catch (System.Exception excep)
            {
                UnityEngine.Debug.LogError("JTCPServer Loop Exception : " + excep.ToString());
            }
        }

		/// <summary>  send event</summary>
		/// <param name="jEvt">sent event object</param>
		protected bool SendEvt( JEvent jEvt )
		{
			// connect
			if( !Connect() )
				return false;

			// time out set
			m_socClient.ReceiveTimeout = 30000;
			// Both timeouts are 30 seconds, so a stalled server blocks the loop for at most that
			// long per Send or Receive call before an exception makes the step fail.
			m_socClient.SendTimeout = 30000;
			if( !Send( jEvt ) )
				return false;

			// receive
			if( !Receive() )
				return false;

			// close
			SocketClose();
			// On a failed connect, send or receive, the method returns before SocketClose runs;
			// the socket left open is closed by the next Connect.
			return true;
		}

		/// <summary>
		/// Shuts down and closes the socket if one exists. It clears m_socClient even when closing
		/// throws, and it always resets m_bConnect, so calling it again or with no socket is
		/// harmless.
		/// </summary>
		protected void SocketClose()
		{
			try
			{
				if( m_socClient != null )
				{
					if( m_socClient.Connected )
					{
						m_socClient.Shutdown( SocketShutdown.Both );
					}
					m_socClient.Close();
					m_socClient = null;
				}
			}
			catch( System.Exception excep )
			{
				UnityEngine.Debug.LogError( "JTCPServer SocketClose Exception : " + excep.ToString() );
				m_socClient = null;
			}
			m_bConnect = false;
		}
#endregion [LOOP]

#region [NET_COMM]
        /// <summary>
        /// Reads one reply packet. The first 4 bytes give the total packet size, header included;
        /// for example, a header value of 500 ends the loop once 500 bytes in total have arrived. A
        /// read of 0 bytes means the server closed the connection, so the method returns false.
        /// </summary>
        public bool Receive()
		{
			// receive
			Byte[] arrBuff = new Byte[2048];
			List<Byte> listRecvBuff = new List<Byte>();
			int nRecv = 0;
			int nRecvTotal = 0;
			int nTotalPktSize = 0;

			try
			{
				bool bDoReceive = true;
				while( bDoReceive )
				{
					// receive
					nRecv = m_socClient.Receive( arrBuff, 0 );
					if(nRecv == 0)
						break;
					// insert data to list
					for( int i = 0; i < nRecv; ++i )
					{
						listRecvBuff.Add( arrBuff[i] );
					}
					nRecvTotal += nRecv;

					// total pkt size 
					if( nTotalPktSize == 0 && nRecvTotal >= 4 )
					{
						Byte [] arrTmp = new Byte[4];
						listRecvBuff.CopyTo( 0, arrTmp, 0, 4 );
						nTotalPktSize = BitConverter.ToInt32( arrTmp, 0 );
					}

					// check receive complete
					if( nTotalPktSize > 0 && nRecvTotal >= nTotalPktSize )
					{
						bDoReceive = false;
					}
				}

				// decode packet
				Byte [] arrRst;
				// After the loop, nRecv is positive only when the full packet arrived; a 0-byte
				// read is handled by the else branch.
				if( nRecv > 0 )
				{
					// remove packet size
					listRecvBuff.RemoveRange( 0, 4 );
					JUtil.DecryptData( listRecvBuff.ToArray(), out arrRst );

					// read data
					Int16 sEvtID = -1;
					Int16 sResult = -1;
					JEventBuff jBuff = new JEventBuff( arrRst );
                    // The completion collections are cleared first, because Get fills them in
                    // place. The reply header is read in this fixed order: event ID, result code,
                    // completed quests, completed achievements, then the event buffer.
                    m_dictQuestComList.Clear();
					m_listAchieveCom.Clear();
                    jBuff.Get(ref sEvtID).Get(ref sResult).Get(ref m_dictQuestComList).Get(ref m_listAchieveCom);

					// create event and insert to queue
					JEvent jEvt = new JEvent( (EEventID)sEvtID );
					jEvt.m_eRetValue = (JError)sResult;
					jBuff.Get( ref jEvt.m_jBuff );

					// Decompress Buff
					if(jEvt.m_jBuff.m_bIsCompress)
					{
						// A failed decompress is only logged, and the event is still queued with
						// its buffer as it is.
						if (false == jEvt.m_jBuff.Decompress ()) 
						{
							UnityEngine.Debug.LogError ("Decompress fail : " + jEvt.m_eEventID);
						}
					}

                    // 퀘스트 알람 처리
                    if( m_dictQuestComList.Count > 0 )
                    {
                        foreach( KeyValuePair< short, byte > cell in m_dictQuestComList )
                        {
                            // The completions are appended to Info from the network thread, and
                            // then the matching alarm check runs.
                            Info.questCompList.Add( cell );
                           
                        }

                        Info.CheckQuestAlarm();
                    }
					// 업적 알람 처리
					if( m_listAchieveCom.Count > 0 )
					{                        
						foreach( short i in m_listAchieveCom )
						{
							Info.achieveCompList.Add( i );
						}

						Info.CheckAchieveAlarm();
					}
                    // The receive queue is locked on itself, separately from m_lockObject, so
                    // whoever drains it must lock the same object.
                    lock(m_queReceiveEvt)
                    {
					    m_queReceiveEvt.Enqueue( jEvt );
                    }
				}
				else if( nRecv == 0 )
				{
					UnityEngine.Debug.Log( "Server connect EXIT" );
					return false;
				}
			}
			catch( System.Exception excep )
			{
				UnityEngine.Debug.LogError( "Receive Ex : " + excep.ToString() );
				return false;
			}
			return true;
		}
        /// <summary>
        /// Frames and writes one request. The payload is compressed when it holds more than 100
        /// bytes, then prefixed with the event ID, account UID and auth code, and encrypted. A
        /// 4-byte length is put in front; for a 100-byte encrypted body the prefix holds 102.
        /// </summary>
        protected bool Send(JEvent evtSend)
        {
            // convert to buffer
            try
            {
                JEventBuff jBuff = new JEventBuff();

                if (evtSend.m_jBuff.m_listBuff.Count > 100)
                {
                    evtSend.m_jBuff.Compress(false);
                }

                jBuff.Put((Int16)(evtSend.m_eEventID)).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff);

                Byte[] arrEncrypt = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
                List<Byte> listSend = new List<Byte>();
                listSend.InsertRange(0, BitConverter.GetBytes(arrEncrypt.Length + 2));
                listSend.InsertRange(4, arrEncrypt);


                int nSendTotalLen = listSend.Count;
                int nSendCurLen = 0;
                while (nSendTotalLen > nSendCurLen)
                {
                    // Send may write fewer bytes than asked, so the sent bytes are removed and the
                    // remainder is sent again until the counted total is reached.
                    int nSent = m_socClient.Send(listSend.ToArray(), 0);
                    nSendCurLen += nSent;
                    listSend.RemoveRange(0, nSent);

                    Thread.Sleep(1);

                    if (nSendTotalLen < nSendCurLen)
                    {
                        UnityEngine.Debug.LogError("DIVIDE SEND :" + nSendTotalLen + " " + nSendCurLen);
                    }
                }
            }
            catch (System.Exception excep)
            {
                UnityEngine.Debug.LogError("Send Ex (" + m_nAccountUID + ")  : " + excep.ToString());
                return false;
            }
            return true;
        }

		/// <summary> connect to server</summary>
		protected bool Connect()
		{
			// Closing any leftover socket here cleans up after a previous SendEvt that failed
			// before its own SocketClose.
			if( m_socClient != null )
			{
				SocketClose();
			}
			
			int nRetryCount = 0;			
			while ( nRetryCount < 7 )
			{
				try
				{
					if( false == m_bLoopRun )
						return false;

					// The event is reset before each attempt, so only this attempt's callback can
					// release the 500 ms wait that follows.
					m_evtConnect.Reset();

                    if (m_ipEndPoint.AddressFamily == AddressFamily.InterNetworkV6)
                    {
					    m_socClient = new Socket( AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp );
                    }
                    else
                    {
					    m_socClient = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
                    }
				    UnityEngine.Debug.Log("IP Connect : " + m_ipEndPoint.AddressFamily + " | " + m_ipEndPoint.Address + " | " + m_ipEndPoint.Port);

					IAsyncResult evtConnect = m_socClient.BeginConnect( m_ipEndPoint, new AsyncCallback( OnConnectResult ), m_socClient );
					if( ( null != evtConnect ) && ( !evtConnect.AsyncWaitHandle.WaitOne( 3000, true ) ) )
					{
						UnityEngine.Debug.LogError("Connect Time out ");
						// m_socClient is cleared before the timed-out socket is closed, so the
						// callback that closing triggers no longer matches it and leaves
						// m_bConnect unchanged.
						Socket socTmp = m_socClient;
						m_socClient = null;
						socTmp.Close();
						m_bConnect = false;
					}

					// A missing signal counts as a failed attempt even if a socket exists; the
					// next attempt builds a new socket.
					if( !m_evtConnect.WaitOne( 500, true ) )
					{
						UnityEngine.Debug.LogError("m_evtConnect WaitOne Error");
						++nRetryCount;
						continue;
					}

					if(m_bConnect)
						break;

					++nRetryCount;
				}
				catch( System.Exception excep )
				{
					UnityEngine.Debug.LogError("Connect Exception : " + excep.ToString());
					++nRetryCount;
				}
			}

			return m_bConnect;
		}

		/// <summary>
		/// Completion callback for BeginConnect, run on a thread-pool thread. It updates m_bConnect
		/// only for the socket that is still current, so callbacks from abandoned attempts do not
		/// change the state. It always sets m_evtConnect, so Connect's wait ends in every case.
		/// </summary>
		protected void OnConnectResult( IAsyncResult result )
		{
			Socket socResult = ( Socket )result.AsyncState;
			if( null == socResult )
				return;

			// socket check
			if( ( m_socClient != null ) && ( socResult == m_socClient ) )
			{
				// process check
				bool bRes = true;
				try
				{
					socResult.EndConnect( result );
				}
				catch( System.Exception excep )
				{
					// On a failed EndConnect the socket is dropped and closed, and m_bConnect is
					// set to false below.
					if( socResult == m_socClient )
					{
						m_socClient = null;
					}
					socResult.Close();
					bRes = false;
					UnityEngine.Debug.LogError("OnConnectResult Exception : " + excep.ToString());
				}

				// connect check
				m_bConnect = bRes;
			}
			else
			{
				UnityEngine.Debug.LogError("OnConnectResult Error");
			}
			// connect signal
			m_evtConnect.Set();
		}
#endregion [NET_COMM]
#endregion [FUNC]
    }
	
}
