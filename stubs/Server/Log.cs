// Stand-in for the game's servers: their one-line log on standard output.
using System;

namespace Server
{
	public static class Log
	{
		/// <summary>Set false to silence the per-request lines (tests).</summary>
		public static bool Verbose = true;
		static readonly object s_lock = new object();

		public static void Info(string where, string text)
		{
			if (!Verbose) return;
			lock (s_lock) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " [" + where + "] " + text);
		}

		public static void Error(string where, string text)
		{
			lock (s_lock) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " [" + where + "] ERROR " + text);
		}
	}
}
