// Part of the Unity engine stand-in: UnityEngine.Debug (log lines to the engine's log writer, standard error by default).
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored in this stub, while Unity uses it to tie the message to that
		/// object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			string where = (object)context == null ? "" : " (in " + SafeName(context) + ")";
			Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + where + "\n" + exception.StackTrace);
		}
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, "Assertion failed: " + message); }

		static string SafeName(Object o)
		{
			try { return o.GetType().Name + " on '" + o.name + "'"; }
			catch (Exception) { return o.GetType().Name; }
		}

		static readonly object s_Lock = new object();

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix;
			switch (type)
			{
				case LogType.Error: prefix = "[Error] "; break;
				case LogType.Assert: prefix = "[Assert] "; break;
				case LogType.Warning: prefix = "[Warning] "; break;
				case LogType.Exception: prefix = "[Exception] "; break;
				default: prefix = "[Log] "; break;
			}
			lock (s_Lock)
			{
				Engine.LogWriter.WriteLine(prefix + text);
				Engine.LogWriter.Flush();
			}
			Action<LogType, string> h = Engine.LogReceived;
			if (h != null) h(type, text);
		}
	}
}
