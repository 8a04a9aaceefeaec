// Stand-in for the game's server addresses: the ports the stand-in servers listen on (all on 127.0.0.1), as the web server's server list names them.
namespace Server
{
	public static class Ports
	{
		public const string Host = "127.0.0.1";

		/// <summary>The server number (DBIdx) of the first game server the list names.</summary>
		public const short ServerUID = 1;

		/// <summary>The game servers (worlds ServerUID..Worlds) the list names: all are the one game stand-in, an account moves between them with a server transfer item.</summary>
		public const short Worlds = 2;

		// Defaults; each Start(port) overwrites its entry with the port it really bound (0 = a free one).
		public static int Web = 8080;
		public static int Game = 7000;
		public static int Chat = 7001;
		public static int Pvp = 7002;
		public static int GuildWar = 7003;
		public static int Boss = 7004;
	}
}
