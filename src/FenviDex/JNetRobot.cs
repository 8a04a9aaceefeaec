/*
 * Simulates many game clients against a game server. On the Unity main thread, each JNetRobot
 * picks timed behaviours in Update and queues request events. A background thread owned by that
 * robot sends each event over a new TCP connection and waits for one reply. That thread decrypts
 * and parses the reply and queues the resulting event. Dispatch then hands received events back to
 * the main thread one per Update, and the mapped ACK handler updates the robot's local copy of its
 * account. The waiting flag joins the two halves: a request sets it, and a reply, a failed send or
 * a request with nothing to do clears it. InitGlobal must run first, because it fills the shared
 * behaviour tables and the server address that the constructor reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JEvtSys;
using UtilSys;
using JClass;
using JDictSys;

using JDict;

using Random = UnityEngine.Random;

namespace FenviDex
{
    /// <summary>
    /// Each instance is one simulated account with its own network thread. The static members
    /// (behaviour tables, counters, the heavy list and the latency average) are shared by every
    /// robot.
    /// </summary>
    public class JNetRobot : JEvtMapper
    {
        /// Robot Properties
        private bool                waiting         = false;
        /// <summary>
        /// When set, GetNextBehavior ignores a chained successor and draws a random enabled
        /// behaviour instead. Request methods set it when they back out, for example when no
        /// dungeon qualifies.
        /// </summary>
        private bool                ignoreNext      = false;
        /// <summary>
        /// Time.time when the current request was issued. Dispatch subtracts it from the reply time
        /// to get the latency that feeds accRecvTime.
        /// </summary>
        private float               timeToReq       = 0;
        public  float               timeToLoginned  = 0;
        /// <summary>
        /// Time of the last DynamicDataUpdate. Because it starts at 0, the first refresh fires once
        /// Time.time reaches 900 seconds.
        /// </summary>
        private float               timeToDynamic   = 0;
        /// <summary>
        /// Time of the last TopbarNewCheck. Because it starts at 0, the first check fires once
        /// Time.time reaches 180 seconds.
        /// </summary>
        private float               timeToTopbarNewCheck = 0;
        /// <summary>
        /// Identifies the robot in its login UID, nickname and log lines. Any negative value makes
        /// Update return at once, and Update sets it to -1 to stop a robot whose behaviour has no
        /// table entry.
        /// </summary>
        private int                 idRobot         = -1;
        /// <summary>
        /// Time.time at which the next behaviour may run. The value -1 tells the first Update to
        /// pick a staggered login time.
        /// </summary>
        private float               timeToWait      = -1;
        /// <summary>
        /// Set by the login reply, so a caller can tell that this robot has logged in at least
        /// once.
        /// </summary>
        public  bool                completeInjection = false;

        /// <summary>
        /// Remembered between DunAdvStart_REQ and DunAdvFinish_REQ, so the finish request reports
        /// the same dungeon that was started.
        /// </summary>
        private short               sStartDunID         = -1;
        /// <summary>
        /// The elite counterpart of sStartDunID, shared by DunEliteStart_REQ and
        /// DunEliteFinish_REQ.
        /// </summary>
        private short               sStartEliteDunID    = -1;
        /// <summary>
        /// Behaviour to run on the next due Update. Its default is BH.Login, the enum's zero value,
        /// so every robot begins by logging in.
        /// </summary>
        private BH                  nextBehavior;

        /// <summary>
        /// Local copy of the account. The login reply replaces it, and each ACK handler patches it.
        /// The request methods read it to decide what to ask for.
        /// </summary>
        public JAccountInfo         m_jAccountInfo      = new JAccountInfo();
        public  bool                m_bGenerate         = true;
        public  byte                m_byPlayCount       = 0;

        /// <summary>
        /// Sent with every request. It stays -1 until the login reply supplies the real value.
        /// </summary>
        public  int                 m_nAccountUID       = -1;

        protected Thread                m_thLoop               = null;

        /// <summary>
        /// Producer queue: PushSendEvt adds events here under m_lockObject. Loop swaps it with
        /// m_queProcess, so senders on the main thread never wait on network I/O.
        /// </summary>
        protected Queue<JEvent>          m_queWait              = new Queue<JEvent>();
        /// <summary>
        /// Consumer queue: only the Loop thread drains it, outside the lock, after each swap.
        /// </summary>
        protected Queue<JEvent>          m_queProcess           = new Queue<JEvent>();
        /// <summary>
        /// Guards only the m_queWait reference and the enqueue into it, not m_queProcess.
        /// </summary>
        protected object                 m_lockObject           = new object();

        /// <summary>
        /// Parsed replies waiting for the main thread. Receive and Dispatch lock on the queue
        /// object itself, not on m_lockObject.
        /// </summary>
        protected Queue<JEvent>          m_queReceiveEvt        = new Queue<JEvent>();

        protected IPEndPoint             m_ipEndPoint           = null;
        protected Socket                 m_socClient            = null;
        /// <summary>
        /// Result of the latest connect attempt. OnConnectResult writes it on a callback thread,
        /// and Connect reads it after waiting on m_evtConnect.
        /// </summary>
        protected bool                   m_bConnect             = false;
                                         

        /// <summary>
        /// Cleared by Shutdown. Loop checks it between batches, and Connect checks it before each
        /// attempt.
        /// </summary>
        protected bool                   m_bLoopRun             = true;

        /// <summary>
        /// Sent with every request. The login reply replaces the initial 0.
        /// </summary>
        protected JShort                 m_sAuthCode            = (short)0;

        /// <summary>
        /// OnConnectResult signals this, so Connect knows the callback has finished updating
        /// m_bConnect and m_socClient.
        /// </summary>
        protected AutoResetEvent         m_evtConnect           = new AutoResetEvent(false);

        /// <summary>
        /// Quest completion data from the latest reply. Receive clears and refills it for every
        /// reply.
        /// </summary>
        protected Dictionary<short, byte> m_dictQuestComList     = new Dictionary<short, byte>();
        /// <summary>
        /// Achievement list from the latest reply. Like the quest dictionary, it is cleared and
        /// refilled by each Receive.
        /// </summary>
        protected List<short>             m_listAchieveCom       = new List<short>();

        /// <summary>
        /// Default server address. InitGlobal and SetServerIPPort overwrite it, and every robot
        /// constructed afterwards uses the current value.
        /// </summary>
        static public string m_strIP = "203.0.113.10";
        static public ushort m_usPort = 9996;

        protected bool m_bShowEvtLog = true;

        /// <summary>
        /// Robot Behaviors
        /// </summary>
        /// 
        public static List<HeavyPacket> heavy = new List<HeavyPacket>();

        /// <summary>
        /// Counts login replies across all robots, incremented in OnAccountLogin_ACK.
        /// </summary>
        public static int numLogined = 0;
        public static int numBattle = 0;
        public static int numRecv = 0;

        public static bool invalideRecvTime = true;
        /// <summary>
        /// Width in seconds of the window over which first logins are spread. InitGlobal sets it.
        /// </summary>
        public static float timeToAllLogin = 600;
        /// <summary>
        /// Exponential moving average of request-to-reply time, shared by every robot and updated
        /// in Dispatch.
        /// </summary>
        public static float accRecvTime = 0;

        /// <summary>
        /// Behaviours a robot can run. Max is not a behaviour: JBehaviorProperty uses it to mean
        /// "no fixed successor".
        /// </summary>
        public enum BH
        {
            Login = 0,
            DunStart,
            DunFinish,
            EliteDunStart,
            EliteDunFinish,
            UnitExpPotion,
            EquipItemLvUpMax,
            EquipItemLvUpMaxFull,
            ItemCompose,
            Dynamic,
            TopbarNewCheck,
            UnitCreate,
            UnitGrowth,
            DimensionPull,
            Max,
        }

        /// <summary>
        /// Timing rule for one behaviour: a random delay window before the next behaviour may run,
        /// plus an optional successor that must follow it.
        /// </summary>
        public struct JBehaviorProperty
        {
            float minWait;
            float maxWait;
            BH nextEnabled;

            public JBehaviorProperty(float min, float max)
            {
                minWait = min;
                maxWait = max;
                // Max marks "no fixed successor", so GetNextBehavior will draw a random enabled
                // behaviour.
                nextEnabled = JNetRobot.BH.Max;
            }

            public JBehaviorProperty(float min, float max, BH next)
            {
                minWait = min;
                maxWait = max;
                nextEnabled = next;
            }

            public float GetTimeToWait()
            {
                // The result is an absolute time. For example, DunStart uses a window of (40, 80),
                // so at Time.time 100 the next behaviour waits until a random moment between 140
                // and 180.
                return UnityEngine.Time.time + Random.Range(minWait, maxWait);
            }

            public BH GetNextBehavior(bool ignoreNext)
            {
                // Behaviours with no successor, and any case where the caller asks to ignore the
                // chain, fall back to a uniform draw from listEnable.
                if (nextEnabled == JNetRobot.BH.Max || ignoreNext)
                {
                    return listEnable[Random.Range(0, listEnable.Count)];
                }
                return nextEnabled;
            }

            /// <summary>
            /// Picks a random enabled behaviour, but makes DimensionPull rarer: when it is drawn, a
            /// second draw replaces it about 90% of the time. That second draw may land on
            /// DimensionPull again.
            /// </summary>
            static public JNetRobot.BH GlobalNextBehavior()
            {
                BH next = listEnable[Random.Range(0, listEnable.Count)];

                if (next == JNetRobot.BH.DimensionPull && Random.Range(0, 1f) > 0.1f)
                {
                    next = listEnable[Random.Range(0, listEnable.Count)];
                }

                return next;
            }
        }

        /// <summary>
        /// Maps each behaviour to its timing rule. Update reads it directly by key, so every
        /// behaviour that can be chosen needs an entry here.
        /// </summary>
        static Dictionary<BH, JBehaviorProperty> restTime = new Dictionary<BH, JBehaviorProperty>();
        /// <summary>
        /// The pool that random choices draw from. Login, Dynamic and TopbarNewCheck are left out:
        /// Login only runs first, and the two refreshes are driven by timers.
        /// </summary>
        static List<BH> listEnable = new List<BH>();

        /// <summary>
        /// Robot Construct
        /// </summary>
        /// <param name="id"></param>
        public JNetRobot(int id)
        {
            // The id also becomes part of the login UID and nickname. A negative id leaves Update
            // idle from the start.
            idRobot = id;
            // Reads the static address fields, so InitGlobal or SetServerIPPort must have set them
            // before construction. IPAddress.Parse throws on text that is not an address.
            IPAddress pAddress  = IPAddress.Parse(m_strIP);
            m_ipEndPoint        = new IPEndPoint(pAddress, m_usPort);
            
            // The network thread starts at once and runs Loop until Shutdown clears m_bLoopRun.
            m_thLoop            = new Thread(new ThreadStart(Loop));
            m_thLoop.Name       = "JNetClient";
            m_thLoop.Start();
        }

        ~JNetRobot()
        {
            // The finalizer stops the network thread and closes the socket if nothing called
            // Shutdown first.
            Shutdown();
        }
        /// <summary>
        /// Fills the static tables that every robot shares. Dictionary.Add throws on a duplicate
        /// key, so this may run only once per process.
        /// </summary>
        static private void build_ai()
        {
            // Injection mode keeps only Login, with a 1–2 second rest. Robots then log in again
            // and again, because Login's draw from listEnable can only return Login.
            if (RobotMgr.modeInjection)
            {
                restTime.Add(BH.Login, new JBehaviorProperty(1, 2));
                listEnable.Add(BH.Login);
            }
            else
            {
				restTime.Add(BH.Login, new JBehaviorProperty(4, 8));
				// The Start behaviours chain to their Finish with a 40–80 second rest. This stands
				// in for the time a battle takes before its result is reported.
				restTime.Add(BH.DunStart, new JBehaviorProperty(40, 80, BH.DunFinish));
				restTime.Add(BH.DunFinish, new JBehaviorProperty(4, 8));
				restTime.Add(BH.EliteDunStart, new JBehaviorProperty(40, 80, BH.EliteDunFinish));
				restTime.Add(BH.EliteDunFinish, new JBehaviorProperty(4, 8));
				restTime.Add(BH.UnitExpPotion, new JBehaviorProperty(4, 8));
				restTime.Add(BH.EquipItemLvUpMax, new JBehaviorProperty(4, 8));
				restTime.Add(BH.EquipItemLvUpMaxFull, new JBehaviorProperty(4, 8));
				restTime.Add(BH.ItemCompose, new JBehaviorProperty(4, 8));
				restTime.Add(BH.Dynamic, new JBehaviorProperty(1, 2));
				restTime.Add(BH.TopbarNewCheck, new JBehaviorProperty(1, 2));
				restTime.Add(BH.UnitCreate, new JBehaviorProperty(4, 8));
				restTime.Add(BH.UnitGrowth, new JBehaviorProperty(4, 8));
				restTime.Add(BH.DimensionPull, new JBehaviorProperty(4, 8));

				listEnable.Add(BH.DunStart);
				listEnable.Add(BH.UnitExpPotion);
				listEnable.Add(BH.EquipItemLvUpMax);
				listEnable.Add(BH.EquipItemLvUpMaxFull);
				listEnable.Add(BH.ItemCompose);
				listEnable.Add(BH.UnitCreate);
				listEnable.Add(BH.UnitGrowth);
				listEnable.Add(BH.DimensionPull);
            }

        }
        /// <summary>
        /// Must be called once before robots are created: it sets the shared address, the login
        /// spread window and the behaviour tables.
        /// </summary>
        static public void InitGlobal(string ip, ushort port, float timeToAll)
        {
            m_strIP         = ip;
            m_usPort        = port;
            timeToAllLogin  = timeToAll;

            build_ai();
        }
        /// <summary>
        /// Update Robot
        /// </summary>
        /// 
        public void Update()
        {
            // A robot is disabled either by being created with a negative id or by a failed table
            // lookup below.
            if (idRobot < 0)
                return;

            if (timeToWait < 0)
            {
                // First call only: schedules the login at a random time between 1 second and
                // timeToAllLogin seconds, so robots do not all connect at once. With the default
                // of 600, logins spread over ten minutes.
                timeToWait = UnityEngine.Time.time + Random.Range(1, timeToAllLogin);
            }

            // Takes in at most one reply per frame, before the waiting check, so a reply that
            // clears waiting can allow a new behaviour in the same frame.
            Dispatch();

            if (waiting)
                return;

            if (UnityEngine.Time.time < timeToWait)
                return;

            // The behaviour that runs now was chosen on the previous pass. The code below only
            // decides which behaviour comes after it.
            BH next = nextBehavior;

            // Outside injection mode, periodic refreshes override the chain. Dynamic runs every 900 seconds and
            // TopbarNewCheck every 180 seconds. A chained successor, such as a pending Finish, is
            // dropped when a timer fires.
            if (!RobotMgr.modeInjection && timeToDynamic + 60 * 15 <= UnityEngine.Time.time)
            {
                timeToDynamic = UnityEngine.Time.time;
                nextBehavior = BH.Dynamic;

            }else if (!RobotMgr.modeInjection && timeToTopbarNewCheck + 60 * 3 <= UnityEngine.Time.time)
            {
                timeToTopbarNewCheck = UnityEngine.Time.time;

                nextBehavior = BH.TopbarNewCheck;
            }
            else
            {
                // Follows the chain. For example, after DunStart runs, nextBehavior becomes
                // DunFinish unless ignoreNext is set.
                nextBehavior = restTime[next].GetNextBehavior(ignoreNext);
            }
            ignoreNext = false;

            JBehaviorProperty jProperty;
            // If the behaviour has no timing rule, the robot stops for good rather than running
            // with an undefined wait.
            if (!restTime.TryGetValue(next, out jProperty))
            {
                UnityEngine.Debug.LogError("Can not found " + nextBehavior +  " in dictionary");
                idRobot = -1;
                return;
            }

            // Fixes the rest period from when the request is made, not from when its reply
            // arrives.
            timeToWait      = jProperty.GetTimeToWait();
            
            this.waiting    = true;
            // Start of the latency sample that Dispatch measures when the reply arrives.
            this.timeToReq  = UnityEngine.Time.time;

            switch (next)
            {
                case BH.Login: AccountLogin_REQ();  break;
                case BH.DunStart: DunAdvStart_REQ(); break;
                case BH.DunFinish: DunAdvFinish_REQ(); break;
                case BH.EliteDunStart: DunEliteStart_REQ(); break;
                case BH.EliteDunFinish: DunEliteFinish_REQ(); break;
                case BH.UnitExpPotion: UnitExpPotion_REQ(); break;
                case BH.EquipItemLvUpMax: EquipItemLvUpMax_REQ(); break;
                case BH.EquipItemLvUpMaxFull: EquipItemLvUpMaxFull_REQ(); break;
                case BH.ItemCompose: ItemCompose_REQ(); break;
                case BH.UnitCreate: UnitCreate_REQ(); break;
                case BH.UnitGrowth: UnitGrowth_REQ(); break;
                case BH.DimensionPull: DimensionPull_REQ(); break;

                // Refreshes do not hold the robot in waiting. Their replies arrive later and are
                // dispatched like any other.
                case BH.Dynamic:
                    {
                        DynamicDataUpdate_REQ();
                        waiting = false;
                    }
                    break;
                case BH.TopbarNewCheck:
                    {
                        TopbarNewCheck_REQ();
                        waiting = false;
                    }
                    break;

                default: break;
            }

            // The request method backed out without sending, for example because there was no
            // potion or no eligible unit. The wait is dropped and a fresh global draw replaces the
            // chained successor, so the next due Update tries something else at once.
            if (!waiting && next != BH.Dynamic && next != BH.TopbarNewCheck)
            {
                ignoreNext = false;
                timeToWait = UnityEngine.Time.time;
                nextBehavior = JBehaviorProperty.GlobalNextBehavior();
                UnityEngine.Debug.Log(this.idRobot +" : Skip " + next + " to " + nextBehavior);
            }
        }


        /// <summary>
        /// Keeps the shared heavy list as the seven slowest entries, one per name, sorted by time
        /// in descending order. A name already present with a time equal to or greater than the new
        /// one stops the call. Otherwise the old entry is removed and the new time is inserted
        /// before the first smaller time. For example, times [9, 5, 3] plus 4 become [9, 5, 4, 3].
        /// When the list is already full, a time smaller than every entry is dropped.
        /// </summary>
        private void _check_heavy(string name, float time)
        {
            // replace
            int replaceIdx = -1;
            for (int i = 0; i < heavy.Count; ++i)
            {
                if (heavy[i].name == name)
                {
                    if (heavy[i].time < time)
                    {
                        replaceIdx = i;
                        break;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            if (replaceIdx > -1)
            {
                heavy.RemoveAt(replaceIdx);
            }

            for (int i = 0; i < heavy.Count; ++i)
            {
                if (heavy[i].time < time)
                {
                    HeavyPacket p = new HeavyPacket();
                    p.name = name;
                    p.time = time;

                    heavy.Insert(i, p);

                    // An insert into a full list pushes the smallest entry off the end.
                    if (heavy.Count > 7)
                    {
                        heavy.RemoveAt(heavy.Count - 1);
                    }
                    return;
                }
            }
            if (heavy.Count < 7)
            {
                HeavyPacket p = new HeavyPacket();
                p.name = name;
                p.time = time;

                heavy.Add(p);
            }
        }


        /// <summary>
        /// Base
        /// </summary>
        public void Shutdown()
        {
            // The network thread may be blocked in a socket call for up to its 30 second timeout.
            // If it has not ended after 5 seconds, closing the socket forces that call to fail,
            // and the thread gets one more second to exit.
            m_bLoopRun = false;

            if (m_thLoop.Join(5000) == false)
            {
                SocketClose();
                m_thLoop.Join(1000);
            }

            SocketClose();
        }

        /// <summary>
        /// Writes the static address, which changes what later robots connect to, and rebuilds this
        /// robot's endpoint immediately.
        /// </summary>
        public void SetServerIPPort(string strIP, ushort nPort)
        {
            m_strIP = strIP;
            m_usPort = nPort;
            IPAddress pAddress = IPAddress.Parse(m_strIP);
            m_ipEndPoint = new IPEndPoint(pAddress, m_usPort);
        }

        /// <summary>
        /// Returns false for a fixed set of request IDs and true for everything else.
        /// </summary>
        private bool CheckShowIndicator(EEventID eventID)
        {
            switch (eventID)
            {
                case EEventID.eAccountNickCreate_REQ:
                case EEventID.eChargeCubicStart_REQ:
                case EEventID.eChargeCubicFinish_REQ:
                case EEventID.eChargeGrowthPackStart_REQ:
                case EEventID.eChargeGrowthPackFinish_REQ:
                case EEventID.eAccountLogin_REQ:
                case EEventID.eArenaList_REQ:
                case EEventID.eDynamicDataUpdate_REQ:
                case EEventID.ePostList_REQ:
                case EEventID.eMineGatherStateGet_REQ:
                case EEventID.eLenusList_REQ:
                case EEventID.eQuestList_REQ:
                case EEventID.eShopList_REQ:
                case EEventID.eStory_Update_REQ:
                case EEventID.eNoticeGet_REQ: return false;
            }

            return true;
        }

        /// <summary>
        /// Send Event
        /// </summary>
        public void PushSendEvt(JEvent jEvt)
        {
            if (jEvt != null)
            {
                lock (m_lockObject)
                {
                    m_queWait.Enqueue(jEvt);
                }

                if (m_bShowEvtLog)
                {
                    UnityEngine.Debug.Log("[SEND] " + jEvt.m_eEventID.ToString());
                }
            }
        }
        
        /// <summary>
        /// Network thread body. About every 50 ms it swaps the queues under the lock, then sends
        /// each event in order. Each send blocks until its reply is received. Any exception ends
        /// the loop, and after that this robot sends no more events.
        /// </summary>
        protected void Loop()
        {
            UnityEngine.Debug.Log("JNetClient thread is Started successfuly");

            try
            {
                while (m_bLoopRun)
                {
                    Thread.Sleep(50);

                    Queue<JEvent> queTemp = null;

                    lock (m_lockObject)
                    {
                        // Swaps references rather than copying. New events land in the empty queue
                        // while the taken batch is drained without holding the lock.
                        queTemp = m_queWait;
                        m_queWait = m_queProcess;
                        m_queProcess = queTemp;
                    }

                    while (m_queProcess.Count > 0)
                    {
                        JEvent sendEvt = m_queProcess.Dequeue();

                        bool bResult = SendEvt(sendEvt);

                        if (bResult == false)
                        {
                            UnityEngine.Debug.LogError("JNetClient SendEvt Error : " + sendEvt.m_eEventID.ToString());

                            // Failed sends are logged and release the robot from waiting, so the
                            // next behaviour can run.
                            waiting = false;
                            switch (sendEvt.m_eEventID)
                            {
                                case EEventID.eAccountLogin_REQ:
                                    if (PageHome.obj)
                                    {
                                        // A failed login send is also reported to the home page,
                                        // when that page object exists.
                                        PageHome.obj.LoginFail(true);
                                    }

                                    break;

                                case EEventID.eDunAdvFinish_REQ:
                                case EEventID.eDunEliteFinish_REQ:
                                case EEventID.eLabyrinthDunFinish_REQ:
                                case EEventID.eArenaFinish_REQ:
                                case EEventID.eAbyssFinish_REQ:
                                case EEventID.eMineRobFinish_REQ:
                                    {
                                        
                                    }
                                    break;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("JTCPServer Loop Exception : " + e.ToString());
            }
        }
        
        /// <summary>
        /// Each request opens a new connection, sends one frame, reads exactly one reply and
        /// closes. On a failure it returns early and leaves the socket open, and the next Connect
        /// closes it.
        /// </summary>
        protected bool SendEvt(JEvent jEvt)
        {
            if (!Connect())
                return false;

            // Timeouts are in milliseconds, so a stalled server blocks this robot's thread for at
            // most 30 seconds per call.
            m_socClient.ReceiveTimeout = 30000;
            m_socClient.SendTimeout = 30000;

            if (!Send(jEvt))
                return false;

            if (!Receive())
                return false;

            SocketClose();

            return true;
        }

        /// <summary>
        /// Shuts down and closes the current socket if there is one. An exception while closing is
        /// logged and the field is cleared anyway. m_bConnect ends false in every case.
        /// </summary>
        protected void SocketClose()
        {
            try
            {
                if (m_socClient != null)
                {
                    if (m_socClient.Connected)
                    {
                        m_socClient.Shutdown(SocketShutdown.Both);
                    }

                    m_socClient.Close();
                    m_socClient = null;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("JTCPServer SocketClose Exception : " + e.ToString());

                m_socClient = null;
            }
            m_bConnect = false;
        }

        /// <summary>
        /// Reads one framed reply. It collects chunks of up to 2048 bytes until the total received
        /// reaches the length given in the frame header, or until the peer closes. It then strips
        /// the 4-byte header, decrypts the body and parses it into an event that Dispatch will pick
        /// up. It returns false on a close with no data or on any exception.
        /// </summary>
        public bool Receive()
        {
            byte[] byteBuff = new byte[2048];
            List<byte> listData = new List<byte>();

            int nRecvLength = 0;
            int nDataLength = 0;
            int nSequnceLength = 0;
            bool bTryRecv = true;

            try
            {
                while (bTryRecv)
                {
                    nRecvLength = m_socClient.Receive(byteBuff);

                    // A zero-length read means the peer closed the connection. The nRecvLength
                    // check after the loop turns this into a false return.
                    if (nRecvLength == 0) // Close
                        break;

                    for (int i = 0; i < nRecvLength; ++i)
                    {
                        listData.Add(byteBuff[i]);
                    }

                    nDataLength += nRecvLength;

                    if (nSequnceLength == 0 && nDataLength >= 4)
                    {
                        byte[] seqBuff = new byte[4];
                        listData.CopyTo(0, seqBuff, 0, 4);

                        // The length is taken from the first two of the four header bytes, in the
                        // machine's byte order. It is compared against the total received, header
                        // included.
                        nSequnceLength = BitConverter.ToInt16(seqBuff, 0);
                    }

                    if (nSequnceLength > 0 && nDataLength >= nSequnceLength)
                    {
                        bTryRecv = false;
                    }
                }

                if (nRecvLength > 0)
                {
                    // Drops the 4-byte length header so that only the encrypted body is decrypted.
                    listData.RemoveRange(0, 4);

                    byte[] byData = null;
                    JUtil.DecryptData(listData.ToArray(), out byData);

                    short sEvnetID = -1;
                    short sError = -1;

                    JEventBuff jBuff = new JEventBuff(byData);

                    // The header fields must be read in this order: event id, error code, quest
                    // completion map, achievement list, then the payload buffer. The two
                    // collections are cleared first so they hold only this reply's data.
                    m_dictQuestComList.Clear();
                    m_listAchieveCom.Clear();
                    jBuff.Get(ref sEvnetID).Get(ref sError);
                    jBuff.Get(ref m_dictQuestComList).Get(ref m_listAchieveCom);

                    JEvent jResultEvt = new JEvent((EEventID)sEvnetID);
                    jResultEvt.m_eRetValue = (JError)sError;
                    jBuff.Get(ref jResultEvt.m_jBuff);

                    if (jResultEvt.m_jBuff.m_bIsCompress)
                    {
                        // A failed decompression is only logged. The event is still queued with
                        // its compressed payload.
                        if (!jResultEvt.m_jBuff.Decompress())
                        {
                            UnityEngine.Debug.LogError("Decompress fail : " + jResultEvt.m_eEventID);
                        }
                    }

                    lock (m_queReceiveEvt)
                    {
                        m_queReceiveEvt.Enqueue(jResultEvt);
                    }
                }
                else if (nRecvLength == 0)
                {
                    return false;
                }
                

            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Receive Ex : " + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one frame: a 4-byte length followed by the encrypted body of event id, account
        /// UID, auth code and payload. Payloads over 100 bytes are compressed first. As a worked
        /// example, a 98-byte encrypted body gets the header value 100, and the frame is 102 bytes.
        /// </summary>
        protected bool Send(JEvent evtSend)
        {
            try
            {
                JEventBuff jBuff = new JEventBuff();

                if (evtSend.m_jBuff.m_listBuff.Count > 100)
                {
                    evtSend.m_jBuff.Compress(false);
                }

				// Before login, the account UID is -1 and the auth code 0. After the login reply,
				// every request carries the values from the server.
				jBuff.Put((short)evtSend.m_eEventID).Put(m_nAccountUID).Put(m_sAuthCode).Put(evtSend.m_jBuff);

                byte[] byData = JUtil.EncryptData(jBuff.m_listBuff.ToArray());
                List<byte> listSend = new List<byte>();
                listSend.InsertRange(0, BitConverter.GetBytes(byData.Length + 2));

                listSend.InsertRange(4, byData);

                int nSendLength         = listSend.Count;
                int nDivideSendLength   = 0;

                // Socket.Send may accept only part of the buffer. The loop sends repeatedly until
                // the running total reaches the frame length, sleeping 1 ms after each call.
                while (nSendLength > nDivideSendLength)
                {
                    nDivideSendLength += m_socClient.Send(listSend.ToArray());
                    listSend.RemoveRange(0, nDivideSendLength);

                    System.Threading.Thread.Sleep(1);

                    if(nSendLength < nDivideSendLength)
                        UnityEngine.Debug.LogError("DIVIDE SEND :" + nSendLength + " " + nDivideSendLength);
                }

            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Send Ex (" + m_nAccountUID + ")  : " + e.ToString());
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Tries up to seven times to open a new TCP connection. Each attempt waits up to 3 seconds
        /// for the asynchronous connect, then up to 500 ms for OnConnectResult to signal. It
        /// returns the final m_bConnect, so a false result means every attempt failed or Shutdown
        /// began.
        /// </summary>
        protected bool Connect()
        {
            if (m_socClient != null)
            {
                SocketClose();
            }

            for (int i = 0; i < 7; ++i)
            {
                try
                {
                    if (!m_bLoopRun)
                        return false;

                    // Reset before starting, so a signal left over from an earlier attempt cannot
                    // satisfy the wait below.
                    m_evtConnect.Reset();
                    m_socClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult result = m_socClient.BeginConnect(m_ipEndPoint, new AsyncCallback(OnConnectResult), m_socClient);

                    if (result != null)
                    {
                        if (result.AsyncWaitHandle.WaitOne(3000, true) == false)
                        {
                            UnityEngine.Debug.LogError("Connect Time out ");
                            // On timeout, the field is cleared before the socket is closed. When
                            // the late callback then sees a socket that no longer matches
                            // m_socClient, it leaves m_bConnect alone.
                            Socket socket = m_socClient;
                            m_socClient = null;
                            socket.Close();
                            m_bConnect = false;
                        }
                    }

                    // Waits for the callback to run, because m_bConnect is only reliable after
                    // OnConnectResult has set it.
                    if (m_evtConnect.WaitOne(500, true) == false)
                    {
                        UnityEngine.Debug.LogError("m_evtConnect WaitOne Error");
                        continue;
                    }

                    
                    if (m_bConnect)
                        break;
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Connect Exception : " + e.ToString());
                }
            }

            return m_bConnect;
        }

        /// <summary>
        /// Runs on a callback thread once BeginConnect finishes. It records the outcome only when
        /// the socket is still the current one, and it always signals m_evtConnect so Connect's
        /// wait can end.
        /// </summary>
        protected void OnConnectResult(IAsyncResult result)
        {
            Socket socket = result.AsyncState as Socket;

            if (socket == null)
                return;

            if (m_socClient != null && socket == m_socClient)
            {
                bool bConnect = true;
                try
                {
                    // EndConnect throws when the connection failed. The catch then closes and
                    // clears the socket and marks the result as not connected.
                    socket.EndConnect(result);
                }
                catch(Exception e)
                {
                    if (socket == m_socClient)
                        m_socClient = null;

                    socket.Close();

                    bConnect = false;
                    UnityEngine.Debug.LogError("OnConnectResult Exception : " + e.ToString());
                }

                m_bConnect = bConnect;
            }
            else
            {
                UnityEngine.Debug.LogError("OnConnectResult Error");
            }

            m_evtConnect.Set();
        }

        /// <summary>
        /// Dispatch Evt
        /// </summary>
        public void Dispatch()
        { 
            if (m_queReceiveEvt.Count <= 0)
                return;

            JEvent jEvt;
            
            lock (m_queReceiveEvt)
            {
                jEvt = m_queReceiveEvt.Dequeue();
            }
            if (m_bShowEvtLog)
            {
                UnityEngine.Debug.Log("[RECV] " + jEvt.m_eEventID.ToString());
            }

            // Replies carrying an error code still release the robot, but their handler is skipped
            // and the account copy stays unchanged.
            if (jEvt.m_eRetValue != JError.eFRET_OK)
            {
                this.waiting = false;
                UnityEngine.Debug.LogError("Dispatch Error: " + jEvt.m_eRetValue.ToString() + " " + jEvt.m_eEventID.ToString());
                return;
            }

            UtilSys.JEvtMapper.EvtFun jFunc = GetEvtHandler((int)jEvt.m_eEventID);

            waiting = false;

            float t = UnityEngine.Time.time - timeToReq;
            // Moving average with weight 0.05. For example, an average of 1.0 s and a new sample
            // of 3.0 s give 1.0 + (3.0 − 1.0) × 0.05 = 1.1 s.
            accRecvTime += (t - accRecvTime) * 0.05f;

            if (jFunc != null)
            {
                jFunc(jEvt);
                // The alarm checks run only after a handler has updated account state.
                AlarmIcon.CheckAlarms();
                AlarmIcon.CheckAlarms_Time();
            }
            else
            {
                UnityEngine.Debug.LogError("DispatchEvent Error : " + jEvt.m_eEventID.ToString());
            }
        }

        /// <summary>
        /// Registers the reply handler for each ACK event id. The login reply is registered under
        /// the numeric key 1, and the others under their enum values.
        /// </summary>
        protected override void InitializeJEvtMapper()
        {
            m_jevtMapper.Add(1, new JEvtMapper.EvtFun(OnAccountLogin_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eDunAdvStart_ACK, new UtilSys.JEvtMapper.EvtFun(OnDunAdvStart_ACK));
            m_jevtMapper.Add((int)JEvtSys.EEventID.eDunAdvFinish_ACK, new UtilSys.JEvtMapper.EvtFun(OnDunAdvFinish_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eUnitExpPotion_ACK, new UtilSys.JEvtMapper.EvtFun(OnUnitExpPotion_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eAccountNickCreate_ACK, new UtilSys.JEvtMapper.EvtFun(OnAccountNickCreate_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eEquipItemLvUpMax_ACK, new UtilSys.JEvtMapper.EvtFun(OnEquipItemLvUpMax_ACK));
            m_jevtMapper.Add((int)JEvtSys.EEventID.eEquipItemLvUpMaxFull_ACK, new UtilSys.JEvtMapper.EvtFun(OnEquipItemLvUpMaxFull_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eDunEliteStart_ACK, new UtilSys.JEvtMapper.EvtFun(OnDunEliteStart_ACK));
            m_jevtMapper.Add((int)JEvtSys.EEventID.eDunEliteFinish_ACK, new UtilSys.JEvtMapper.EvtFun(OnDunEliteFinish_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eItemCompose_ACK, new UtilSys.JEvtMapper.EvtFun(OnItemCompose_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eUnitCreate_ACK, new UtilSys.JEvtMapper.EvtFun(OnUnitCreate_ACK));
            m_jevtMapper.Add((int)JEvtSys.EEventID.eUnitGrowth_ACK, new UtilSys.JEvtMapper.EvtFun(OnUnitGrowth_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eDimensionPull_ACK, new UtilSys.JEvtMapper.EvtFun(OnDimensionPull_ACK));

            m_jevtMapper.Add((int)JEvtSys.EEventID.eDynamicDataUpdate_ACK, new UtilSys.JEvtMapper.EvtFun(OnDynamicDataUpdate_ACK));
            m_jevtMapper.Add((int)JEvtSys.EEventID.eTopbarNewCheck_ACK, new UtilSys.JEvtMapper.EvtFun(OnTopbarNewCheck_ACK));
        }
        
        // 로그인
        protected JEvtSys.JError OnAccountLogin_ACK(JEvtSys.JEvent jEvt)
        {
            ++numLogined;
            completeInjection = true;
            JClass.JAccountInfo jAccountInfo = new JClass.JAccountInfo();
            bool bCheckContentsOnOff = false;
            List<JClass.JContentsOnOffInfo> listContensOnOff = new List<JClass.JContentsOnOffInfo>();
            DateTime dtServerTime = DateTime.Now;
            string strLimitedShopMsg = string.Empty;

            // Fields must be read in the exact order the server writes them. Several are read only
            // to reach the ones after them.
            jEvt.Read().Get(ref jAccountInfo).Get(ref bCheckContentsOnOff).Get(ref listContensOnOff).Get(ref dtServerTime).Get(ref strLimitedShopMsg);

            
            //////////////////////////////////////////////////////////////////////////
            m_jAccountInfo = jAccountInfo;
            // The UID and auth code saved here are written into the header of every later request
            // by Send.
            m_nAccountUID = jAccountInfo.m_nAccountUID;
            m_sAuthCode = jAccountInfo.m_sAuthCode;

            // A new account with no nickname gets one requested right away, outside the Update
            // schedule.
            if (string.IsNullOrEmpty(this.m_jAccountInfo.m_strNick))
            {
                this.AccountNickCreate_REQ();
            }

            this.TopbarNewCheck_REQ();

            return JEvtSys.JError.eFRET_OK;
        }

        //////////////////////////////////////////////////////////////////////////
        protected JEvtSys.JError OnDunAdvStart_ACK(JEvtSys.JEvent jEvt)
        {
            short nothing = 0;

            // These values go into the static World totals, so every robot's dungeon start
            // overwrites the same two fields. The trailing short is read and discarded.
            jEvt.Read().Get(ref World.totalItemPut).Get(ref World.totalGoldPut).Get(ref nothing);
            /////////////////////////////////////////////

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDunAdvFinish_ACK(JEvtSys.JEvent jEvt)
        {
            bool bDunResult = false;
            JDropInfo jDropInfo = new JDropInfo();
            
            int nGold = 0;
            int nExp = 0;
            short sGogi = 0;
            bool bFirstClear = false;
            Dictionary<long, int> dictEXP = new Dictionary<long, int>();
            
            short sDunID = -1;
            byte byDunGrade = 0;

            int nWillBlackMarketOpenRemainMin = 0;
            int nWillBlackMarketCloseRemainMin = 0;

            // The whole reply is read in server order, including fields this handler does not use,
            // such as bFirstClear and the closing-time minutes.
            jEvt.Read().Get(ref bDunResult).Get(ref jDropInfo).Get(ref nGold).Get(ref nExp).Get(ref sGogi).Get(ref bFirstClear).Get(ref dictEXP).Get(ref sDunID).Get(ref byDunGrade).Get(ref nWillBlackMarketOpenRemainMin).Get(ref nWillBlackMarketCloseRemainMin);
            

            // A win applies gold, drops, unit experience, star rating and the black-market timer.
            // A loss updates only stamina and account experience.
            if (bDunResult)
            {
                /////////////////////////////////////////////
                m_jAccountInfo.m_sGogi = sGogi;
                m_jAccountInfo.m_nGold = nGold;
                m_jAccountInfo.m_nExp = nExp;

                m_jAccountInfo.InsertItem(jDropInfo);
                m_jAccountInfo.SetUnitExp(dictEXP);
                m_jAccountInfo.SetDunResultStar(bDunResult, sDunID, byDunGrade);
                m_jAccountInfo.SetBlackMarketRemainTime(nWillBlackMarketOpenRemainMin);
                /////////////////////////////////////////////
            }
            else
            {
                // Gold is left unchanged on a loss because the reply's gold value is only applied
                // for a win.
                m_jAccountInfo.m_sGogi = sGogi;
                m_jAccountInfo.m_nExp = nExp;
            }

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnUnitExpPotion_ACK(JEvtSys.JEvent jEvt)
        {
            Dictionary<long, int> dictEXP = new Dictionary<long, int>();
            JResultInfo jResult = new JResultInfo();

            // Applies the new experience of each unit and the consumed potion count to the local
            // account, so the next potion choice sees the reduced count.
            jEvt.Read().Get(ref dictEXP).Get(ref jResult);

            /////////////////////////////////////////////
            m_jAccountInfo.InsertItem(jResult, true);
            m_jAccountInfo.SetUnitExp(dictEXP);
            /////////////////////////////////////////////

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDunEliteStart_ACK(JEvtSys.JEvent jEvt)
        {
            short nothing = 0;

            // Same layout as the normal dungeon start reply: it overwrites the shared World totals
            // and discards the last short.
            jEvt.Read().Get(ref World.totalItemPut).Get(ref World.totalGoldPut).Get(ref nothing);
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDunEliteFinish_ACK(JEvtSys.JEvent jEvt)
        {
            bool bDunResult = false;
            JDropInfo jDropInfo = new JDropInfo();
            
            int nGold = 0;
            int nExp = 0;
            short sGogi = 0;
            bool bFirstClear = false;
            Dictionary<long, int> dictEXP = new Dictionary<long, int>();
            JDunLimitInfo jDunLimitInfo = new JDunLimitInfo();
            int nWillBlackMarketOpenRemainMin = 0;
            int nWillBlackMarketCloseRemainMin = 0;

            jEvt.Read().Get(ref bDunResult).Get(ref jDropInfo).Get(ref nGold).Get(ref nExp).Get(ref sGogi).Get(ref bFirstClear).Get(ref dictEXP).Get(ref jDunLimitInfo).Get(ref nWillBlackMarketOpenRemainMin).Get(ref nWillBlackMarketCloseRemainMin);
            
            if (bDunResult)
            {
                /////////////////////////////////////////////
                m_jAccountInfo.m_sGogi = sGogi;
                m_jAccountInfo.m_nGold = nGold;
                m_jAccountInfo.m_nExp = nExp;

                m_jAccountInfo.InsertItem(jDropInfo);
                m_jAccountInfo.SetUnitExp(dictEXP);
                // Elite runs store their clear limits through UpdateDunClearInfo rather than a
                // star rating. DunEliteStart_REQ then checks those limits for remaining clears.
                m_jAccountInfo.UpdateDunClearInfo(JDict.EDunType.eDunElite, jDunLimitInfo);
                m_jAccountInfo.SetBlackMarketRemainTime(nWillBlackMarketOpenRemainMin);
                /////////////////////////////////////////////
            }
            else
            {
                m_jAccountInfo.m_sGogi = sGogi;
                m_jAccountInfo.m_nExp = nExp;
            }

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnEquipItemLvUpMax_ACK(JEvtSys.JEvent jEvt)
        {
            long nUnitUID = -1;
            int nGold = 0;
            JEquipmentInfo jEquipmentInfo = new JEquipmentInfo();

            jEvt.Read().Get(ref nUnitUID).Get(ref nGold).Get(ref jEquipmentInfo);

            // The reply gives the account's new gold total, not a difference, so it is assigned
            // directly.
            this.m_jAccountInfo.m_nGold = nGold;
            this.m_jAccountInfo.InsertEquipItem(nUnitUID, jEquipmentInfo, false, true, false);

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnEquipItemLvUpMaxFull_ACK(JEvtSys.JEvent jEvt)
        {
            long nUnitUID = -1;
            int nGold = 0;
            Dictionary<byte, JEquipmentInfo> dictMap = new Dictionary<byte, JEquipmentInfo>();

            jEvt.Read().Get(ref nUnitUID).Get(ref nGold).Get(ref dictMap);

            this.m_jAccountInfo.m_nGold = nGold;
            // The map holds every upgraded equipment slot of the unit, keyed by slot byte.
            this.m_jAccountInfo.InsertEquipItem(nUnitUID, dictMap);

            return JEvtSys.JError.eFRET_OK;
        }

       

        protected JEvtSys.JError OnItemCompose_ACK(JEvtSys.JEvent jEvt)
        {
            int nGold = 0;
            List<JItemInfo> listItem = new List<JItemInfo>();
            JItemPieceInfo jPieceInfo = new JItemPieceInfo();
            JItemInfo jnewItemInfo = new JItemInfo();// 새로 추가된 아이템

            // Applies consumed items, the reduced piece count and the newly made item, in that
            // order.
            jEvt.Read().Get(ref nGold).Get(ref listItem).Get(ref jPieceInfo).Get(ref jnewItemInfo);

            //////////////////////////////////////////////////////////////////////////
            m_jAccountInfo.m_nGold = nGold;
            m_jAccountInfo.InsertItem(listItem, true);
            m_jAccountInfo.InsertItem(jPieceInfo, true);
            //추가된 아이템...
            m_jAccountInfo.InsertItem(jnewItemInfo);
            
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnUnitCreate_ACK(JEvtSys.JEvent jEvt)
        {
            JUnitInfo jUnitInfo = new JUnitInfo();
            JUnitPieceInfo jPieceInfo = new JUnitPieceInfo();

            // Adds the new unit and stores the reduced piece count, so UnitCreate_REQ will not
            // pick the same piece again without enough pieces.
            jEvt.Read().Get(ref jUnitInfo).Get(ref jPieceInfo);

            //////////////////////////////////////////////////////////////////////////
            m_jAccountInfo.InsertItem(jUnitInfo);
            m_jAccountInfo.InsertItem(jPieceInfo, true);
            
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnUnitGrowth_ACK(JEvtSys.JEvent jEvt)
        {
            int nGold = 0;
            long nUnitUID = -1;
            byte byNextGrade = 0;
            JUnitPieceInfo jPieceInfo = new JUnitPieceInfo();

            // Stores the new gold total, the remaining pieces and the unit's new grade, which
            // UnitGrowth_REQ reads on its next check.
            jEvt.Read().Get(ref nGold).Get(ref nUnitUID).Get(ref byNextGrade).Get(ref jPieceInfo);

            //////////////////////////////////////////////////////////////////////////
            m_jAccountInfo.m_nGold = nGold;
            m_jAccountInfo.InsertItem(jPieceInfo, true);
            m_jAccountInfo.SetUnitGrade(nUnitUID, byNextGrade);

            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDimensionPull_ACK(JEvtSys.JEvent jEvt)
        {
            byte byPullType = 0;
            JDropInfo jDropInfo = new JDropInfo();
            JMoneyInfo jMoneyInfo = new JMoneyInfo();
            byte byCubicPullCnt = 0;
            int nGoldPullRemainSec = 0;
            int nCubicPullRemainSec = 0;
            JResultInfo resultInfo = new JResultInfo();
            bool bFreePremiumCubic = false;
            int nPremiumCubicPullRemainSec = 0;
            byte premiumCubicPullCnt = 0;

            // The reply carries more fields than are applied here. The pull-type byte and the
            // three cooldown timers come before and after the money and drop data.
            jEvt.Read().Get(ref byPullType).Get(ref jMoneyInfo).Get(ref jDropInfo).Get(ref byCubicPullCnt).Get(ref nGoldPullRemainSec).Get(ref nCubicPullRemainSec).Get(ref resultInfo).Get(ref bFreePremiumCubic).Get(ref nPremiumCubicPullRemainSec).Get(ref premiumCubicPullCnt);

            /////////////////////////////////////////////
            m_jAccountInfo.InsertMoney(jMoneyInfo);
            m_jAccountInfo.InsertItem(jDropInfo);
            m_jAccountInfo.InsertItem(resultInfo, true);
            m_jAccountInfo.m_byDailyFreeGoldPullCnt = byCubicPullCnt;
            m_jAccountInfo.m_bFreePremiumCubic = bFreePremiumCubic;

            m_jAccountInfo.SetFreeCubicRemainTime(nCubicPullRemainSec);
            m_jAccountInfo.SetFreeGoldRemainTime(nGoldPullRemainSec);
            m_jAccountInfo.SetFreePremiumCubicRemainTime(nPremiumCubicPullRemainSec);
            /////////////////////////////////////////////

            if (byPullType == 5 && !Info.jAccountInfo.m_bDimenCubicTenFirst)
            {
                // 최초로 큐빅 10연차 뽑음
                Info.jAccountInfo.m_bDimenCubicTenFirst = true;
            }

            if (byPullType == 8 && !Info.jAccountInfo.m_bDimenPremCubicTenFirst)
            {
                // 최초로 프리미엄 큐빅 10연차 뽑음
                Info.jAccountInfo.m_bDimenPremCubicTenFirst = true;
            }
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnDynamicDataUpdate_ACK(JEvtSys.JEvent jEvt)
        {
            return JEvtSys.JError.eFRET_OK;
        }

        protected JEvtSys.JError OnTopbarNewCheck_ACK(JEvtSys.JEvent jEvt)
        {

            return JEvtSys.JError.eFRET_OK;
        }
        /////////////////////////////////////////////////////
        /// <summary>
        /// REQ
        /// </summary>
        /// <returns></returns>
        /// 
        public void AccountLogin_REQ()
        {
            // The login UID is fixed by the robot id, zero-padded to five digits. For example, id
            // 42 logs in as BOT_STRESS_TEST_00042, so each id always reuses the same account.
            string strUID = "BOT_STRESS_TEST_" + this.idRobot.ToString("00000");
            byte byMarketType = 10;
            string strCountryISO = "-";
            string strDeviceModel = UnityEngine.SystemInfo.deviceModel;
            byte byDeviceType = BundleHelper.GetMarketType();
            string strADID = VBPlugin.Obj.GetAdvertID();
            string strIDFA = "-";

            JEvent jEvt = new JEvent(EEventID.eAccountLogin_REQ);

            jEvt.Write().Put(strUID).Put(byMarketType).Put(strCountryISO).Put(strDeviceModel).Put(byDeviceType).Put(strADID).Put(strIDFA);

            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Chooses a random dungeon no higher than the account can reach, and checks that it exists
        /// and that stamina covers its cost before sending. Otherwise it backs out with waiting
        /// cleared and ignoreNext set.
        /// </summary>
        public void DunAdvStart_REQ()
        {
            int nPriorValue = -1;
            short sPriorMembershipID = -1;

            JDictDungeonInfo jDunInfo = new JDictDungeonInfo();
            bool bCheck = false;

            if (m_jAccountInfo.m_sTopAdvDunID == -1)
            {
                sStartDunID = 1;
            }
            else
            {
                // Looks up the dungeon just after the highest cleared one, to test whether the
                // account's level already allows it.
                bCheck = DictMgrUnity.single.InfoDungeon.GetDictDuneonInfo((short)(m_jAccountInfo.m_sTopAdvDunID + 1), ref jDunInfo);

                if (bCheck && jDunInfo.m_nLv <= DictMgrUnity.single.InfoAccount.GetAccountLv(this.m_jAccountInfo.m_nExp))
                {
                    // Random.Range with integers excludes the upper bound, and Min over a
                    // one-element array returns that element. With a top cleared dungeon of 5 and
                    // the next one unlocked, the pick is 1 to 6.
                    sStartDunID = (short)Random.Range(1, UnityEngine.Mathf.Min(new int[] { m_jAccountInfo.m_sTopAdvDunID + 2}));
                }
                else
                {
                    // When the next dungeon is missing or locked, the pick stays among cleared
                    // ones and is capped. A top of 5 gives 1 to 5, and a top of 20 gives 1 to 9.
                    sStartDunID = (short)Random.Range(1, UnityEngine.Mathf.Min(m_jAccountInfo.m_sTopAdvDunID + 1, 10));
                }
            }

            bCheck = DictMgrUnity.single.InfoDungeon.GetDictDuneonInfo(sStartDunID, ref jDunInfo);

            if (!bCheck)
            {
                waiting = false;
                ignoreNext = true;
                return;
            }

            // Not enough stamina for the chosen dungeon: nothing is sent, and the next behaviour
            // is redrawn instead of chaining to DunFinish.
            if (m_jAccountInfo.m_sGogi < jDunInfo.m_sGogi)
            {
                waiting = false;
                ignoreNext = true;
                return;
            }

            JEvent jEvt = new JEvent(EEventID.eDunAdvStart_REQ);
            jEvt.Write().Put(sStartDunID).Put(nPriorValue).Put(sPriorMembershipID);
            this.PushSendEvt(jEvt);
        }

        public void DunAdvFinish_REQ()
        {
            // The win chance is about 20%, since only draws above 0.8 win. The grade sent is
            // always 3.
            bool bDunResult = (Random.Range(0f, 1f) > 0.8f);
            byte byDunGrade = 3;

            List<long> listUnitUID = new List<long>(this.m_jAccountInfo.m_dictUnit.Keys);
            // Reports at most the first three unit UIDs in dictionary order as the party.
            listUnitUID = listUnitUID.GetRange(0, UnityEngine.Mathf.Min(listUnitUID.Count, 3));

            JEvent jEvt = new JEvent(EEventID.eDunAdvFinish_REQ);
            jEvt.Write().Put(sStartDunID).Put(bDunResult).Put(byDunGrade).Put(listUnitUID);
            this.PushSendEvt(jEvt);
        }

        /// <summary>
        /// Uses the first consumable with an ID from 2 to 6 and a positive count, applied to a
        /// random owned unit one potion at a time.
        /// </summary>
        public void UnitExpPotion_REQ()
        {
            short sPotion = -1;

            foreach (JConsumeItemInfo jItem in this.m_jAccountInfo.m_dictComsumeItem.Values)
            {
                if (jItem.m_sConsumeItemID >= 2 && jItem.m_sConsumeItemID <= 6 && jItem.m_nConsumeItemCnt > 0)
                {
                    sPotion = jItem.m_sConsumeItemID;
                    break;
                }
            }

            if (sPotion == -1)
            {
                this.waiting = false;
                return;
            }
            
            List<long> nUnitUIDList = new List<long>(this.m_jAccountInfo.m_dictUnit.Keys);
            long UnitID = nUnitUIDList[Random.Range(0, nUnitUIDList.Count)];

            int nCount = 1;

            JEvtSys.JEvent jevt = new JEvtSys.JEvent(EEventID.eUnitExpPotion_REQ);

            jevt.Write().Put(UnitID).Put(sPotion).Put(nCount);

            PushSendEvt(jevt);
        }

        /// <summary>
        /// Elite dungeons need the highest cleared normal dungeon to exist in the table. The chosen
        /// elite dungeon must also exist, fit the stamina, lie in an earlier chapter than that
        /// normal dungeon and have clears left. Any failed check backs out without sending.
        /// </summary>
        public void DunEliteStart_REQ()
        {
            JDictDungeonInfo jDunInfoDefault = new JDictDungeonInfo();
            if (!DictMgrUnity.single.InfoDungeon.GetDictDuneonInfo(this.m_jAccountInfo.m_sTopAdvDunID, ref jDunInfoDefault))
            {
                this.waiting = false;
                ignoreNext = true;
                return;
            }

            JDictDungeonInfo jDunInfo = new JDictDungeonInfo();
            bool bCheck = false;

            if (m_jAccountInfo.m_sTopEliteDunID == -1)
            {
                // With no elite dungeon cleared yet, the first pick is the fixed ID 1001.
                sStartEliteDunID = 1001;
            }
            else
            {
                bCheck = DictMgrUnity.single.InfoDungeon.GetDictDuneonInfo((short)(m_jAccountInfo.m_sTopEliteDunID + 1), ref jDunInfo);

                if (bCheck && jDunInfo.m_nLv <= DictMgrUnity.single.InfoAccount.GetAccountLv(this.m_jAccountInfo.m_nExp))
                {
                    // Same exclusive-bound rule as the normal dungeon pick: a top elite of t with
                    // the next unlocked gives 1 to t+1, and otherwise 1 to t.
                    sStartEliteDunID = (short)Random.Range(1, UnityEngine.Mathf.Min(new int[]{m_jAccountInfo.m_sTopEliteDunID + 2}));
                }
                else
                {
                    sStartEliteDunID = (short)Random.Range(1, UnityEngine.Mathf.Min(new int[]{ m_jAccountInfo.m_sTopEliteDunID + 1}));
                }
            }

            bCheck = DictMgrUnity.single.InfoDungeon.GetDictDuneonInfo(sStartEliteDunID, ref jDunInfo);

            if (!bCheck)
            {
                this.waiting = false;
                ignoreNext = true;
                return;
            }

            if (m_jAccountInfo.m_sGogi < jDunInfo.m_sGogi)
            {
                this.waiting = false;
                ignoreNext = true;
                return;
            }

            // Only elite dungeons in a chapter before the player's normal progress qualify.
            if (jDunInfo.m_sChapterID >= jDunInfoDefault.m_sChapterID)
            {
                this.waiting = false;
                ignoreNext = true;
                return;
            }

             // A dungeon with a known clear entry and no remaining clears is skipped. Dungeons
             // with no entry are allowed.
             if (this.m_jAccountInfo.m_dicEliteList.ContainsKey(this.sStartEliteDunID) && this.m_jAccountInfo.m_dicEliteList[this.sStartEliteDunID].m_sRemainClearCount <= 0)
             {
                        this.waiting = false;
                        ignoreNext = true;
                        return;
            }

             int nLandmarkID = -1;
             short sPriorMembershipID = -1;
            JEvent jEvt = new JEvent(EEventID.eDunEliteStart_REQ);
            jEvt.Write().Put(sStartEliteDunID).Put(nLandmarkID).Put(sPriorMembershipID);
            this.PushSendEvt(jEvt);
        }

        public void DunEliteFinish_REQ()
        {
            // Same 20% win chance, grade and three-unit party as the normal dungeon finish,
            // reported for the stored elite dungeon.
            bool bDunResult = (Random.Range(0f, 1f) > 0.8f);
            byte byDunGrade = 3;
            List<long> listUnitUID = new List<long>(this.m_jAccountInfo.m_dictUnit.Keys);
            listUnitUID = listUnitUID.GetRange(0, UnityEngine.Mathf.Min(listUnitUID.Count, 3));

            JEvent jEvt = new JEvent(EEventID.eDunEliteFinish_REQ);
			jEvt.Write().Put (sStartEliteDunID).Put (bDunResult).Put (byDunGrade).Put(listUnitUID);
            this.PushSendEvt(jEvt);
        }    

        /// <summary>
        /// Finds the first unit, in dictionary order, that has an equipment piece below the unit's
        /// level, and asks to level that one slot up to the maximum.
        /// </summary>
        public void EquipItemLvUpMax_REQ()
        {
            long nUnitUID = -1;
            byte byArmorSlot = 0;
            foreach (JUnitInfo pair in this.m_jAccountInfo.m_dictUnit.Values)
            {
                int UnitLv = DictMgrUnity.single.InfoUnit.GetUnitLv((int)pair.m_nUnitExp);
                foreach (JEquipmentInfo item in pair.m_dictEquipment.Values)
                {
                    if (item.m_byLv < UnitLv)
                    {
                        nUnitUID = pair.m_nUnitUID;
                        byArmorSlot = (byte)item.m_byIdx;
                        break;
                    }
                }

                if (nUnitUID != -1)
                    break;
            }

            if (nUnitUID == -1)
            {
                this.waiting = false;
                return;
            }

            JEvent jEvt = new JEvent(EEventID.eEquipItemLvUpMax_REQ);
            jEvt.Write().Put(nUnitUID).Put(byArmorSlot);
            this.PushSendEvt(jEvt);
        }

        /// <summary>
        /// Uses the same search as EquipItemLvUpMax_REQ but sends only the unit UID, so the server
        /// raises all of that unit's equipment.
        /// </summary>
        public void EquipItemLvUpMaxFull_REQ()
        {
            long nUnitUID = -1;
            foreach (JUnitInfo pair in this.m_jAccountInfo.m_dictUnit.Values)
            {
                int UnitLv = DictMgrUnity.single.InfoUnit.GetUnitLv((int)pair.m_nUnitExp);
                foreach (JEquipmentInfo item in pair.m_dictEquipment.Values)
                {
                    if (item.m_byLv < UnitLv)
                    {
                        nUnitUID = pair.m_nUnitUID;
                        break;
                    }
                }

                if (nUnitUID != -1)
                    break;
            }

            if (nUnitUID == -1)
            {
                this.waiting = false;
                return;
            }

            JEvent jEvt = new JEvent(EEventID.eEquipItemLvUpMaxFull_REQ);
            jEvt.Write().Put(nUnitUID);
            this.PushSendEvt(jEvt);
        }

        /// <summary>
        /// Asks to compose the first piece type that can be composed and has at least the required
        /// count. With none, it only clears waiting.
        /// </summary>
        public void ItemCompose_REQ()
        {
            foreach (JItemPieceInfo jItemPieceInfo in this.m_jAccountInfo.m_dictItemPiece.Values)
            {
                JDictItemInfo jDictItem = DictMgrUnity.single.InfoItem.GetItem(jItemPieceInfo.m_sItemPieceID);

                if (jDictItem.m_bCompPiece && jDictItem.m_nCompReqPieceCnt <= jItemPieceInfo.m_nItemPieceCnt)
                {
                    JEvent jEvt = new JEvent(EEventID.eItemCompose_REQ);
                    jEvt.Write().Put(jItemPieceInfo.m_sItemPieceID);
                    this.PushSendEvt(jEvt);

                    return;
                }
            }

            this.waiting = false;
        }

        /// <summary>
        /// Looks for a piece of a unit the account does not own yet, with enough pieces for that
        /// unit's creation grade. Owned units are excluded first, so pieces are never spent on
        /// duplicates.
        /// </summary>
        public void UnitCreate_REQ()
        {
            HashSet<short> ownUnitIDSet = new HashSet<short>();
            foreach (JUnitInfo jUnit in this.m_jAccountInfo.m_dictUnit.Values)
            {
                ownUnitIDSet.Add((short)jUnit.m_sUnitID);
            }

            foreach (JUnitPieceInfo jUnitPieceInfo in this.m_jAccountInfo.m_dictUnitPiece.Values)
            {
                if (ownUnitIDSet.Contains(jUnitPieceInfo.m_sUnitPieceID))
                {
                    continue;
                }

                DictUnitInfo jDictUnitInfo = DictMgrUnity.single.InfoUnit.Get(jUnitPieceInfo.m_sUnitPieceID);

                JDictUnitGrade gradeInfo = DictMgrUnity.single.InfoUnit.GetUnitGrade(jDictUnitInfo.m_byCreateGrade);
                // Grades missing from the table are skipped rather than treated as affordable.
                if (gradeInfo == null)
                {
                    continue;
                }
                else if (gradeInfo.m_nTotReqPieceCnt <= jUnitPieceInfo.m_nUnitPieceCnt)
                {
                    JEvent jEvt = new JEvent(EEventID.eUnitCreate_REQ);
                    jEvt.Write().Put(jUnitPieceInfo.m_sUnitPieceID);
                    this.PushSendEvt(jEvt);

                    return;
                }
            }

            this.waiting = false;
        }

        public void UnitGrowth_REQ()
        {
            // Piece counts keyed by unit ID. Dictionary.Add would throw if two piece entries
            // shared an ID.
            Dictionary<short, int> ownUnitPieceDictForGrowth = new Dictionary<short, int>();
            foreach (JUnitPieceInfo jUnitPiece in this.m_jAccountInfo.m_dictUnitPiece.Values)
            {
                ownUnitPieceDictForGrowth.Add(jUnitPiece.m_sUnitPieceID, jUnitPiece.m_nUnitPieceCnt);
            }
            
            foreach (JUnitInfo jUnit in m_jAccountInfo.m_dictUnit.Values)
            {
                if (!ownUnitPieceDictForGrowth.ContainsKey((short)jUnit.m_sUnitID))
                {
                    continue;
                }

                // Checks the cost of the next grade. A null result skips the unit, for example at
                // a grade with no entry.
                JDictUnitGrade gradeInfo = DictMgrUnity.single.InfoUnit.GetUnitGrade((byte)(jUnit.m_byUnitGrade + 1));
                if (gradeInfo == null)
                {
                    continue;
                }
                else if (gradeInfo.m_nReqPieceCnt <= ownUnitPieceDictForGrowth[(short)jUnit.m_sUnitID])
                {
                        {
                            JEvent jEvt = new JEvent(EEventID.eUnitGrowth_REQ);
                            jEvt.Write().Put(jUnit.m_nUnitUID);
                            this.PushSendEvt(jEvt);

                            return;
                        }
                    
                }
            }

            this.waiting = false;
        }

        public void DynamicDataUpdate_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eDynamicDataUpdate_REQ);
            this.PushSendEvt(jEvt);
        }

        public void TopbarNewCheck_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eTopbarNewCheck_REQ);
            this.PushSendEvt(jEvt);
        }

        public void DimensionPull_REQ()
        {
            // The integer overload excludes the upper bound, so the pull type is 1, 2, 3 or 4.
            byte byPullType = (byte)UnityEngine.Random.Range(1, 5);
            
            JEvent jEvt = new JEvent(EEventID.eDimensionPull_REQ);
            jEvt.Write().Put(byPullType);
            this.PushSendEvt(jEvt);
        }     

        /// <summary>
        /// Promotes the first unit whose every equipment upgrade step is exactly one above the
        /// unit's own step. A unit with no equipment also qualifies, because the flag starts true.
        /// </summary>
        public void UnitPromotion_REQ()
        {
            foreach (JUnitInfo jUnit in this.m_jAccountInfo.m_dictUnit.Values)
            {
                bool bAllEquipProm = true;
                
                foreach (JEquipmentInfo jEquipment in jUnit.m_dictEquipment.Values)
                {
                    if (jUnit.m_byUpgStep + 1 != jEquipment.m_byUpgStep)
                    {
                        bAllEquipProm = false;
                        break;
                    }
                }

                if (bAllEquipProm == true)
                {
                    JEvent jEvt = new JEvent(EEventID.eUnitPromotion_REQ);
                    jEvt.Write().Put(jUnit.m_nUnitUID);
                    this.PushSendEvt(jEvt);

                    return;
                }
            }

            this.waiting = false;
        }

        /// <summary>
        /// Sends the given unit and equipment IDs without checking them against the local account
        /// copy.
        /// </summary>
        public void EquipPromotion_REQ(long nUnitUID, short sEquipID)
        {
            JEvent jEvt = new JEvent(EEventID.eEquipPromotion_REQ);
            jEvt.Write().Put(nUnitUID).Put(sEquipID);
            this.PushSendEvt(jEvt);
        } 

        public void AccountNickCreate_REQ()
        {            
            // The nickname comes from the robot id. For example, id 42 becomes BOT00042.
            string strNickName = "BOT" + this.idRobot.ToString("00000");

            JEvent jEvt = new JEvent(EEventID.eAccountNickCreate_REQ);
            jEvt.Write().Put(strNickName);
            PushSendEvt(jEvt);
        }




        protected JEvtSys.JError OnAccountNickCreate_ACK(JEvtSys.JEvent jEvt)
        {
            string strNick = string.Empty;

            jEvt.Read().Get(ref strNick);
            // Takes the nickname from the reply, so a later login check sees it as set.
            m_jAccountInfo.m_strNick = strNick;

            return JEvtSys.JError.eFRET_OK;
        }
        
        /// <summary>
        /// Write-only switch for the [SEND] and [RECV] log lines. Each change is itself logged as a
        /// warning.
        /// </summary>
        public bool showEvtLog
        {
            set
            {
                m_bShowEvtLog = value;
                UnityEngine.Debug.LogWarning("Show Network Event Log " + (value ? "On" : "Off"));
            }
        }

        /// <summary>
        /// Picks a random world from Info._dictServers, records it as the selected server, then
        /// picks a random group inside it and points this robot's endpoint at that group's address.
        /// It affects only this instance, not the static default.
        /// </summary>
        protected void SetRandomServerSelect()
        {
			List<Int16> listServerUID = new List<Int16>();

			foreach(var keyVlue in Info._dictServers)
			{
				listServerUID.Add(keyVlue.Key);
			}

			System.Random r = new System.Random();

			// 랜덤 월드
			int nWorldIndex = r.Next(listServerUID.Count);

			// System.Random.Next(n) returns a value from 0 to n−1, so this falls back to 0 only
			// for values outside that range.
			if(nWorldIndex < 0 || nWorldIndex >= listServerUID.Count)
				nWorldIndex = 0;

			// 월드안에서 셀렉터.
			Info._sSelectServerUID = listServerUID[nWorldIndex];

			// Groups are indexed within the chosen world's list, so the second draw is bounded by
			// that list's length.
			int nGroupIndex = r.Next(Info._dictServers[listServerUID[nWorldIndex]].Count);

			if(nGroupIndex < 0 || nGroupIndex >= Info._dictServers[listServerUID[nWorldIndex]].Count)
				nGroupIndex = 0;
			
			Info.ServerInfo info = Info._dictServers[listServerUID[nWorldIndex]][nGroupIndex];

			UnityEngine.Debug.Log("Connect with Bundlehelper settings. " + info.IP + ":" + info.Port);

			IPAddress pAddress  = IPAddress.Parse(info.IP);
			m_ipEndPoint        = new IPEndPoint(pAddress, info.Port);
        }
    }   
    
    
}
