/*
 * Shows a connection ping as four coloured images, updating at most once per GAP_CHECK seconds of
 * unscaled time. Values come from Refresh calls or, after SelfPing, from Update polling the P2P
 * client first and the guild client second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ping : MonoBehaviour {

	public static float GAP_CHECK = 1.0f;
	public static float[] ALRET = { 100, 75, 50, 25 };

	[HideInInspector]
	public float ping = 0;
	public Image[] imgs;
	public Text textPing;

	private bool stop = false;
	private bool runSelfPing = false;
	private bool myPing = false;

	/// <summary>
	/// Starts one gap in the past so that the first Refresh at time zero already passes the
	/// throttle.
	/// </summary>
	private float timeToCheck = -GAP_CHECK;
	private bool refreshUI = true;

	void Awake()
	{
		if( textPing ) {
			textPing.text = string.Empty;
			textPing.gameObject.SetActive( false );
		}
	}

	public void Refresh( byte pingTo )
	{
		if( stop ) {
			return;
		}

		if( Time.unscaledTime < timeToCheck + GAP_CHECK ) {
			return;
		}
		timeToCheck = Time.unscaledTime;
		if( ping != pingTo ) {
			Debug.Log( "ping: " + pingTo );
		}
		ping = pingTo;
		if( refreshUI ) {
			
			for( int i=0; i<4; i++ ) {
				// Image i turns red when ping exceeds ALRET[i]. A ping of 60 leaves images 0 and 1
				// green and turns 2 and 3 red.
				imgs[i].color = ( ALRET[i] < ping ? Color.red : Color.green );
			}	
		}
	}

	public void SetMe()
	{
		myPing = true;
	}

	/// <summary>
	/// After Stop, every Refresh returns at once.
	/// </summary>
	public void Stop() {
		stop = true;
		ping = FenviDex.JP2PClient.MAX_PING_MS;
		gameObject.SetActive( false );
	}

	public void SelfPing( bool bRefreshUI = true )
	{
		refreshUI = bRefreshUI;
		runSelfPing = true;
	}

	void Update()
	{
		if( runSelfPing ) {
			if( FenviDex.JP2PClient.Obj.IsConnected() && Time.unscaledTime >= timeToCheck + GAP_CHECK ) {
				Refresh( FenviDex.JP2PClient.Obj.GetPing() );
			} else if( FenviDex.JGuildClient.Obj.IsConnected() && Time.unscaledTime >= timeToCheck + GAP_CHECK ) {
				Refresh( FenviDex.JGuildClient.Obj.GetPing() );
			}
		}
	}
}
