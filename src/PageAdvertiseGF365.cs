/*
 * Shows a promotional banner page that, unless Info.JoinGF365 reports the player has already
 * joined, looks for a game registration id and offers a join message box for it. The id is read
 * from the plugin first, and the GFSDK launcher callback is used only when the plugin has none.
 * Tapping the banner opens an external page and sets call_url. When the app resumes, a coroutine
 * polls the plugin each frame under a waiting popup until an id arrives.
 */
using UnityEngine;
using System.Collections;
using FenviDex;
using GFSDK;

public class PageAdvertiseGF365 : PageTiny
{
	public static PageAdvertiseGF365 obj;

	private bool call_url = false;

	/// <summary>
	/// Event id sent with the launcher registration-id request.
	/// </summary>
	private int GF365_EVENT_ID = 10020;

	void OnEnable() 
	{ 
		obj = this; 
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		if( PageAdvertiseGF365.obj == this )
		{
			PageAdvertiseGF365.obj = null;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();

		this.canvas.sortingOrder = 100;

		BackgroundCapture.BlurFading (this);
	}

	protected override void Start ()
	{
		base.Start ();

		_check_state ();
	}

	private void _check_state()
	{
		if( Info.JoinGF365() )
			return;

		GFSDK.GFEnvironment.setZone (GFSDK.GFZoneType.LIVE);
		GFSDK.GFStoreType store_type = GFSDK.GFStoreType.GooglePlay;
		// A non-empty plugin id wins and skips the SDK request entirely.
		if (_process_url_scheme ()==false)
		{
			GFSDK.GFLauncher.getGameRegId( store_type, GF365_EVENT_ID, OnGF365GameRegID );
		}
	}

	private bool _process_url_scheme()
	{
		string gameRegId = VBPlugin.Obj.GF365GameRegId();
		bool processed = (gameRegId.Length > 0);
		if (processed)
		{
			_show_join_msg_box (gameRegId);
		}
		return processed;
	}

	public void OnBanner()
	{
		if (!Info.JoinGF365())
		{
			call_url = true;
		}
		Application.OpenURL ("http://cafe.example/game/118973");
	}

	public void OnGF365GameRegID(GFResult result, string gameRegID)
	{
		if (string.IsNullOrEmpty(gameRegID))
		{
			return;
		}
		_show_join_msg_box (gameRegID);
	}

	void OnApplicationPause(bool pause) 
	{
		if (!pause)
		{
			if (call_url)
			{
				StartCoroutine(_get_game_reg_id());
			}
			// Cleared on every resume, so one banner tap starts at most one polling coroutine.
			call_url = false;
		}
	}

	private IEnumerator _get_game_reg_id()
	{
		PageMgr.Add ("PopupWaiting");

		string _game_reg_id = "none";
		while (true)
		{
			// Stops polling once any message box is open, so the page does not stack a second
			// prompt on top of it.
			if (PageMsgBox.obj != null)
				break;
			
			_game_reg_id = VBPlugin.Obj.GF365GameRegId ();

			if (_game_reg_id != "none")
				break;

			yield return null;
		}

		if (PageWaiting.obj)
			PageMgr.RemoveTop( PageWaiting.obj );

		// Both the empty string and the "none" sentinel mean no id was found, and nothing is
		// shown.
		if (_game_reg_id.Length > 0 && _game_reg_id != "none")
			_show_join_msg_box (_game_reg_id);
	}

	private void _show_join_msg_box( string gameRegID )
	{
		var msgBox = PageMgr.AddMsgBox();

		msgBox.SetWidth( 1000 );
		msgBox.SetTitle( "UI0116" );
		msgBox.SetText( STR.Get( "UI2238", Info.jAccountInfo.m_strNick ) );
		// The yes button carries "join_gf365," followed by the id, so whatever handles that button
		// can pick up the id.
		msgBox.SetBtnYes( "UI0004", "join_gf365,"+gameRegID );
		msgBox.SetBtnNo ( "UI0005", null );
	}
}
