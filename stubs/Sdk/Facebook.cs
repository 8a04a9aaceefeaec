// Stand-in for the Facebook SDK for Unity (Facebook.Unity): nobody is logged in; every call answers at once with a cancelled or not-logged-in result.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }

	public class AccessToken
	{
		/// <summary>Null: nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string UserId { get; private set; }
	}

	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		/// <summary>Always false: sign-in is not available on this host.</summary>
		public static bool IsLoggedIn
		{
			get { return false; }
		}

		/// <summary>The login dialog is closed without logging in: the callback gets a cancelled result.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		/// <summary>Graph calls need a login: the callback gets an error.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null)
				callback(new Result { Error = "not logged in", RawResult = "{\"error\":\"not logged in\"}" });
		}

		/// <summary>The request dialog is closed without sending: the callback gets a cancelled result.</summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null)
				callback(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		/// <summary>App events are not recorded.</summary>
		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}
	}
}
