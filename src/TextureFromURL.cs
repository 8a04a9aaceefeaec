using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a picture fetched from a URL (a friend's profile picture) in a RawImage. The download
/// runs as a coroutine of the image itself; on failure the image keeps what it shows.
/// </summary>
public static class TextureFromURL
{
	public static void Set(RawImage img, string url)
	{
		if (img == null || string.IsNullOrEmpty(url) || !img.gameObject.activeInHierarchy)
			return;
		img.StartCoroutine(_load(img, url));
	}

	static IEnumerator _load(RawImage img, string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && img != null)
			img.texture = www.texture;
	}
}
