// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the login dialog logs in as the user the setting FB_USER names (unset: cancelled, nobody is logged in); Graph calls go to the Graph host over HTTP (through http_proxy, i.e. the web stand-in); dialogs are cancelled.
using System;
using System.Collections.Generic;
using System.Net.Http;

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
		/// <summary>Null while nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; internal set; }
	}

	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		const string GRAPH = "http://graph.facebook.com/";
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		/// <summary>True once the login dialog has logged in.</summary>
		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// The login dialog: logs in as the user the setting FB_USER names (the access token is that
		/// user id); with the setting unset the dialog is closed without logging in (cancelled).
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string user = Environment.GetEnvironmentVariable("FB_USER");
			if (!string.IsNullOrEmpty(user))
				AccessToken.CurrentAccessToken = new AccessToken { UserId = user };
			if (callback != null)
				callback(IsLoggedIn
					? new Result { RawResult = "{\"user_id\":\"" + user + "\"}" }
					: new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		/// <summary>
		/// A Graph call (query relative to the Graph host, or a whole paging URL) with the user's
		/// token, answered with the body; not logged in or a failed request gives an error.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r = new Result();
			if (!IsLoggedIn)
				r.Error = "not logged in";
			else
			{
				string url = query.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? query : GRAPH + query;
				if (!url.Contains("access_token="))
					url += (url.Contains("?") ? "&" : "?") + "access_token=" + Uri.EscapeDataString(AccessToken.CurrentAccessToken.UserId);
				try
				{
					HttpResponseMessage res = s_Http.GetAsync(url).GetAwaiter().GetResult();
					r.RawResult = res.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!res.IsSuccessStatusCode)
						r.Error = (int)res.StatusCode + " " + r.RawResult;
				}
				catch (Exception ex)
				{
					r.Error = ex.Message;
				}
			}
			if (r.Error != null)
				r.RawResult = "{\"error\":\"" + r.Error.Replace("\"", "'") + "\"}";
			if (callback != null)
				callback(r);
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
