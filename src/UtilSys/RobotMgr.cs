using System.Collections.Generic;
using UnityEngine;
using FenviDex;

namespace UtilSys
{
	/// <summary>
	/// Stress-test driver: starts robotCount JNetRobot instances against the game server and
	/// updates each one every frame. In injection mode the robots only repeat the login request.
	/// </summary>
	public class RobotMgr : MonoBehaviour
	{
		/// <summary>
		/// Read by JNetRobot.build_ai when InitGlobal runs, so it must be set before Start.
		/// </summary>
		public static bool modeInjection = false;

		public string ip = JNetRobot.m_strIP;
		/// <summary>
		/// 0: the start's GAME_PORT setting (7000 when not set), the port the stand-in game server listens on.
		/// </summary>
		public ushort port = JNetRobot.m_usPort;
		public int robotCount = 10;
		/// <summary>
		/// First logins are spread over this many seconds.
		/// </summary>
		public float timeToAllLogin = 600;
		public bool injection = false;

		/// <summary>
		/// Seconds between two status lines in the log.
		/// </summary>
		public float logInterval = 10f;

		private List<JNetRobot> listRobot = new List<JNetRobot>();
		private float timeToLog = 0;

		void Start()
		{
			modeInjection = injection;
			if (port == 0 && !ushort.TryParse(System.Environment.GetEnvironmentVariable("GAME_PORT"), out port))
				port = 7000;
			JNetRobot.InitGlobal(ip, port, timeToAllLogin);

			for (int i = 0; i < robotCount; ++i)
			{
				listRobot.Add(new JNetRobot(i));
			}
			timeToLog = Time.time + logInterval;
		}

		void Update()
		{
			for (int i = 0; i < listRobot.Count; ++i)
			{
				listRobot[i].Update();
			}

			if (Time.time >= timeToLog)
			{
				timeToLog = Time.time + logInterval;
				string log = "[Robot] logined " + JNetRobot.numLogined + "/" + listRobot.Count + " avg " + JNetRobot.accRecvTime.ToString("0.000") + "s";
				foreach (HeavyPacket p in JNetRobot.heavy)
				{
					log += "\n  " + p.name + " " + p.time.ToString("0.000") + "s";
				}
				Debug.Log(log);
			}
		}

		void OnDestroy()
		{
			foreach (JNetRobot robot in listRobot)
			{
				robot.Shutdown();
			}
			listRobot.Clear();
		}
	}
}
