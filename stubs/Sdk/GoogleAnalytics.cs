// Stand-in for the Google Analytics Unity plugin (GoogleAnalytics): the component holder; nothing is sent.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics Instance;
}
