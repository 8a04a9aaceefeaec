using CryptKeys = Nettention.Proud.CryptKeys;
using ErrorInfo = Nettention.Proud.ErrorInfo;
using HostID = Nettention.Proud.HostID;
using Message = Nettention.Proud.Message;
using ProudNetSender = Nettention.Proud.ProudNetSender;
using RmiContext = Nettention.Proud.RmiContext;
using RmiID = Nettention.Proud.RmiID;
using NetClient = Nettention.Proud.NetClient;
 
 

/// <summary>
/// "GuildC2C" 프로토콜의 stub 클래스이다.
/// </summary>
namespace FenviDex
{
	/// <summary>
	/// Binds the generated GuildC2C stub to the game-side C2CStub handlers, so incoming guild peer
	/// messages reach game code.
	/// </summary>
	class GuildC2CStub
	{
		public GuildC2C.Stub stub = new GuildC2C.Stub();

		public GuildC2CStub()
		{
		 
            // "GuildC2C" 프로토콜의 stub 함수를 초기화한다. 반드시 실행해 주어야만 한다.
            stub.ReportControl = new GuildC2C.Stub.ReportControlDelegate(C2CStub.ReportControl);
            // Each delegate must be assigned here; an unassigned stub slot leaves that message
            // with no game-side handler.
            stub.BroadCastAction = new GuildC2C.Stub.BroadCastActionDelegate(C2CStub.BroadCastAction);
            stub.BroadCastAuto = new GuildC2C.Stub.BroadCastAutoDelegate(C2CStub.BroadCastAuto);
		}
	}
}
