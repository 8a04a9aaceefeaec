// Stand-in for the game server: marks a method `static JError Name(Call c)` as the handler of one request event.
using System;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// Any static method of this assembly with this attribute answers the named request
	/// (GameServer finds them all at start). Login = false lets it run without a logged-in account.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class HandlerAttribute : Attribute
	{
		public EEventID Request;
		public bool Login = true;

		public HandlerAttribute(EEventID request)
		{
			Request = request;
		}
	}
}
