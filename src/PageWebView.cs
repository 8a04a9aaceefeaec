using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// "PopupWebView": shows a web page (terms, refund policy) under a title. The page is fetched and
/// its text shown in the scroll area ("Board/Scroll/Text"), markup removed; if it cannot be
/// fetched, its address is shown. OpenURL hands an address to the device's browser.
/// </summary>
public class PageWebView : PageTiny
{
	public static PageWebView obj;

	Text textTitle;
	Text textBody;

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		textTitle = Smart.CHILD<Text>("Board/Title");
		textBody = Smart.CHILD<Text>("Board/Scroll/Text");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	public void ShowWebView(string titleID, string url)
	{
		textTitle.text = STR.Get(titleID);
		textBody.text = string.Empty;
		StartCoroutine(_load(url));
	}

	IEnumerator _load(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			textBody.text = url;
			yield break;
		}

		string text = Regex.Replace(www.text, "<(script|style)[^>]*>.*?</\\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
		text = Regex.Replace(text, "<br\\s*/?>|</p>|</div>|</li>", "\n", RegexOptions.IgnoreCase);
		text = Regex.Replace(text, "<[^>]+>", string.Empty);
		textBody.text = System.Net.WebUtility.HtmlDecode(text).Trim();
	}
}
