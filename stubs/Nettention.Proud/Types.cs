// Stand-in for the Nettention ProudNet library (Nettention.Proud): identifiers, modes, errors and small value types.
using System;

namespace Nettention.Proud
{
	/// <summary>Identifier of an RMI; the RMI files number theirs from 2001 up.</summary>
	public enum RmiID : ushort
	{
		RmiID_None = 0,
	}

	/// <summary>Identifier of a host: 0 none, 1 the server; clients and P2P groups get numbers from 2 up.</summary>
	public enum HostID : int
	{
		HostID_None = 0,
		HostID_Server = 1,
	}

	public enum EncryptMode : byte
	{
		EM_None = 0,
		EM_Secure = 1,
		EM_Fast = 2,
	}

	public enum CompressMode : byte
	{
		CM_None = 0,
		CM_Zip = 1,
	}

	public enum ErrorType : int
	{
		Ok = 0,
		ErrorType_Ok = 0,
		Unexpected = 1,
		TCPConnectFailure = 2,
		ProtocolVersionMismatch = 3,
		DisconnectFromRemote = 4,
		DisconnectFromLocal = 5,
		ServerPortListenFailure = 6,
	}

	/// <summary>Result of a connection attempt or the reason of a disconnection.</summary>
	public class ErrorInfo
	{
		public ErrorType errorType = ErrorType.Ok;
		public ErrorType detailType = ErrorType.Ok;
		public string comment = string.Empty;

		public ErrorInfo() { }

		public ErrorInfo(ErrorType type, string comment = "")
		{
			errorType = type;
			this.comment = comment ?? string.Empty;
		}

		public override string ToString()
		{
			return comment.Length > 0 ? errorType + " (" + comment + ")" : errorType.ToString();
		}
	}

	/// <summary>A byte buffer handed to connection callbacks.</summary>
	public class ByteArray
	{
		public byte[] data;

		public ByteArray() { data = new byte[0]; }
		public ByteArray(byte[] data) { this.data = data ?? new byte[0]; }

	}

	/// <summary>How a call is sent. The replacement sends every call over the one TCP connection; the modes only travel along.</summary>
	public class RmiContext
	{
		public static readonly RmiContext ReliableSend = new RmiContext(EncryptMode.EM_None);
		public static readonly RmiContext SecureReliableSend = new RmiContext(EncryptMode.EM_Secure);
		/// <summary>Goes over TCP like the rest, so it arrives too.</summary>
		public static readonly RmiContext UnreliableSend = new RmiContext(EncryptMode.EM_None);

		public HostID sentFrom = HostID.HostID_None;
		public bool relayed;
		public object hostTag;
		public EncryptMode encryptMode = EncryptMode.EM_None;
		public CompressMode compressMode = CompressMode.CM_None;

		public RmiContext() { }

		public RmiContext(EncryptMode encryptMode)
		{
			this.encryptMode = encryptMode;
		}
	}

	/// <summary>A message as a stub receives it.</summary>
	public class ReceivedMessage
	{
		public HostID RemoteHostID;
		public bool IsRelayed;
		public EncryptMode EncryptMode;
		public CompressMode CompressMode;
		public Message ReadOnlyMessage;
	}

	public class BeforeRmiSummary
	{
		public RmiID rmiID;
		public string rmiName;
		public HostID hostID;
		public object hostTag;
	}

	public class AfterRmiSummary
	{
		public RmiID rmiID;
		public string rmiName;
		public HostID hostID;
		public object hostTag;
		public long elapsedTime;
	}

	public static class PreciseCurrentTime
	{
		static readonly System.Diagnostics.Stopwatch s_watch = System.Diagnostics.Stopwatch.StartNew();

		/// <summary>Milliseconds from a fixed start, steady.</summary>
		public static long GetTimeMs()
		{
			return s_watch.ElapsedMilliseconds;
		}
	}

	/// <summary>Named by the RMI files' using aliases only; the replacement encrypts nothing.</summary>
	public static class CryptKeys
	{
	}

	/// <summary>Named by the RMI files' using aliases only.</summary>
	public static class ProudNetSender
	{
	}
}
