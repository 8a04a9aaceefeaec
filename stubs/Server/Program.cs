// Stand-in for the game's servers: starts the web, game TCP, chat, PVP, guild war and boss raid stand-ins on 127.0.0.1 and runs until killed.
using System;
using System.Threading;

namespace Server
{
	/// <summary>
	/// Usage: Server [web-port]. Ports come from the argument or the environment (WEB_PORT,
	/// GAME_PORT, CHAT_PORT, PVP_PORT, GW_PORT, BOSS_PORT), else the defaults in Ports;
	/// 0 picks a free port. The accounts are kept in ACCOUNTS_FILE (default accounts.json in the
	/// working folder). GWAR_WAIT_SECONDS and GWAR_WAR_SECONDS shorten the guild war
	/// schedule (GuildWars.WaitSeconds, WarSeconds). Runs until killed or Ctrl-C.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int web = args.Length > 0 ? int.Parse(args[0]) : Env("WEB_PORT", Ports.Web);
			Accounts.File = Environment.GetEnvironmentVariable("ACCOUNTS_FILE") ?? "accounts.json";
			GuildWars.WaitSeconds = Env("GWAR_WAIT_SECONDS", 0);
			GuildWars.WarSeconds = Env("GWAR_WAR_SECONDS", 0);
			StartAll(web, Env("GAME_PORT", Ports.Game), Env("CHAT_PORT", Ports.Chat), Env("PVP_PORT", Ports.Pvp), Env("GW_PORT", Ports.GuildWar), Env("BOSS_PORT", Ports.Boss));
			Console.WriteLine("web " + Ports.Web + ", game " + Ports.Game + ", chat " + Ports.Chat + ", pvp " + Ports.Pvp
				+ ", guild war " + Ports.GuildWar + ", boss " + Ports.Boss + " on " + Ports.Host + "; web root " + WebServer.Root);
			Console.Out.Flush();

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			return 0;
		}

		/// <summary>Loads the accounts (when Accounts.File is set) and starts every server (0 = a free port); Ports then holds the ports bound. Services start before the web server, whose list names them.</summary>
		public static void StartAll(int web, int game, int chat, int pvp, int guildWar, int boss)
		{
			if (Accounts.File != null)
				Accounts.Load();
			GameServer.Start(game);
			ChatServer.Start(chat);
			PvpServer.Start(pvp);
			GuildWarServer.Start(guildWar);
			BossServer.Start(boss);
			WebServer.Start(web);
		}

		static int Env(string name, int fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			int n;
			return !string.IsNullOrEmpty(v) && int.TryParse(v, out n) ? n : fallback;
		}
	}
}
