/*
 * Drives the guild-war skirmish screen. One part is a level button type for raid levels. The other
 * is a page that shows both guilds' star and attack totals, a countdown, and a board with one
 * enemy member's rank, stars and defence teams. Enemy data is read from the static jInfo and
 * listEnemyInfo when Start runs, and the static obj holds the live page. Selection lives in
 * cur_unit_idx: MoveUnit and ShowUserInfo both route to RefreshUserInfo, which also stores the
 * pick in Info.jSkirmishEnemyInfo for Replay. The board slides in and out through a coroutine, and
 * its alpha gates HideUserInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

[System.Serializable]
public class JGuildRaidLv { 
	public Text name;
	Outline nameOutline;
	public Button btn;
	public AlarmIcon alarmText;

	JDict.JDictGuildRaidLvInfo m_dict;

	public void SetInfo(JDict.JDictGuildRaidLvInfo _dict) {
		m_dict = _dict;
		name.text = _dict.m_strName;
		// The outline is looked up on the first SetInfo and then cached, so EnableBtn needs
		// SetInfo to have run before it.
		if(nameOutline == null) nameOutline = name.GetComponent<Outline>();

		// Listeners are cleared first so repeated SetInfo calls don't stack click handlers, and
		// one click fires one refresh.
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(delegate { _on_click(); });
	}

	void _btn_enable(bool enable) {
		nameOutline.enabled = enable;
		// A null material restores the button's default look; otherwise a material using the grey
		// UI shader is applied.
		btn.image.material = enable ? null : new Material(Shader.Find("UI/Grey"));
	}

	void _on_click() {
		// Clicking the level already being played does nothing; any other level asks the zone page
		// to refresh its raid info for that level.
		if (m_dict.m_sLv == PageSelectZone.playGuildRaidLv) return;
		PageSelectZone.obj.RefreshRaidInfo(m_dict.m_sLv, false, false);
	}

	/// <summary>
	/// 공격 알람 표시
	/// </summary>
	/// <param name="raidID">PageGuildWar.m_sRaidSelected</param>
	public void Refresh(short raidID) {
		// Packs raid and level into one key, e.g. raid 3 and level 2 give 302, which the alarm
		// icon then checks its visibility against.
		int param = raidID * 100 + m_dict.m_sLv;
		alarmText.param = param;
		alarmText.CheckVisible();
	}

	public void EnableBtn(short sLv) {
		// Enabled only when this entry's level equals sLv, so calling it on every entry with one
		// level leaves a single button lit.
		_btn_enable(m_dict.m_sLv == sLv);
	}

	public short GetLv() {
		return m_dict.m_sLv;
	}
}

public class PageSkirmish : PageMgr
{
	[System.Serializable]
	public class GuildInfo {
		public Text name;
		public Text starCnt;
		public Text attackCnt;
		public Image mark;
		public RectTransform gauge;
	}

	/// <summary>
	/// One defence party row on the board: a team label, a battle score label and three unit slots
	/// filled in Awake.
	/// </summary>
	private class DefenceTeamInfo {
		public Text team;
		public Text score;
		public List<DynamicSlot> listUnit = new List<DynamicSlot>();
	}

	public static PageSkirmish obj;
	/// <summary>
	/// Attacks already used; Start and StartBattle subtract it from the statics maximum to get the
	/// remaining tries.
	/// </summary>
	public static byte PlayCnt = 0;

	public static JClass.JGuildWarSkirmishInfo  jInfo;
	public static List<JClass.JGuildWarSkirmishEnemyInfo> listEnemyInfo = new List<JClass.JGuildWarSkirmishEnemyInfo>( );
	
	public Text textRemainTime;

	public GuildInfo[] teamInfo;
	
	public Text textRank;
	public Text textLv;
	public Text textNick;
	public Text textRemainCnt;
	public Text textBestNick;

	public Button btnReplay;

	public GameObject[] objStars;
	public Transform[] trStarTracer;

	public CanvasGroup canvasBoard;
	public GameObject objClickZone;
	public RectTransform[] rtArrow;
	RectTransform rtBoard;

	List<DefenceTeamInfo> listDefenceTeam = new List<DefenceTeamInfo>( );

	public RectTransform rtParentUnitNick;
	CanvasGroup canvasUnitNick;

	/// <summary>
	/// Index into listEnemyInfo of the member shown on the board; it stays -1 until RefreshUserInfo
	/// runs.
	/// </summary>
	int cur_unit_idx = -1;
	/// <summary>
	/// True while the star-gain coroutine runs; HideUserInfo refuses to close the board in the
	/// meantime.
	/// </summary>
	public bool showEffect;
	/// <summary>
	/// Set once the countdown reaches zero so Update stops polling and the finish message box opens
	/// only once.
	/// </summary>
	bool show_finish_msg_box = false;
	
	void OnEnable( ) {
		obj = this;
	}
	
	protected override void OnDestroy( ) {
		base.OnDestroy( );
		
		if( obj == this )
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		Info.InitReplacer();
		Smart.BeginSearch(this);
		// Smart.IN and Smart.OUT are paired around each nested search. Party rows are built only
		// when account info exists, so otherwise listDefenceTeam stays empty and RefreshUserInfo's
		// team loop does nothing.
		rtBoard = (RectTransform)Smart.IN("Board");
		{
			if(Info.jAccountInfo != null){
				for(int d=0; d<3; ++d){
					DefenceTeamInfo defInfo = new DefenceTeamInfo();
					Smart.IN("PartyInfo/Party" + d);
					defInfo.team = Smart.CHILD<Text>("Team");
					defInfo.score = Smart.CHILD<Text>("Atk");
					{
						for(int u = 0; u < 3; ++u){
							DynamicSlot slot = Smart.CHILD<DynamicSlot>("Party/Unit" + u);
							slot.SetBtnEnable(false);
							slot.Init();
							defInfo.listUnit.Add(slot);
							
							TooltipCreator.Add(slot, true);
						}
					}
					Smart.OUT();
					listDefenceTeam.Add(defInfo);
				}
			}
		}
		Smart.OUT();

		canvasUnitNick = rtParentUnitNick.GetComponent<CanvasGroup>();
		// The board starts invisible and the click zone off; _ani_board brings both in.
		canvasBoard.alpha = 0f;
		objClickZone.SetActive(false);

		// The arrows' rest positions are saved so Update can swing them around these points.
		posArrowL = rtArrow[0].anchoredPosition.x;
		posArrowR = rtArrow[1].anchoredPosition.x;

		canvasScaler = this.GetComponent<CanvasScaler>();
	}

	float rateArrowMove = 0f;
	float posArrowL, posArrowR;

	CanvasScaler canvasScaler;
	protected override void Start()
	{
		base.Start();

		_set_vs_info();

		// Remaining tries are clamped at zero, e.g. a maximum of 5 with PlayCnt 7 shows "0 / 5".
		string str = Math.Max(0, (Info.Statics.m_byGuildWarSkirmishMaxPlay - PlayCnt)).ToString() + " / " + Info.Statics.m_byGuildWarSkirmishMaxPlay.ToString();
		textRemainCnt.text = str;

		// The first enemy is shown by default when the list has entries.
		if (listEnemyInfo.Count > 0)
			RefreshUserInfo( listEnemyInfo[0], 0 );
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "exit_skirmish") {
			// Exit first closes the enemy board while it is shown; only otherwise does it ask to
			// leave the skirmish.
			if (Info.skirmishState == Info.SkirmishState.eShowEnemy) {
				HideUserInfo();
			}
			else {
				_popup_exit();
			}
		}
		else {
			base.ExcuteCommand(cmd);
		}
	}

	void _set_vs_info()
	{
		JDict.JDictGuildLvInfo guild_lv = null;
		
		if (Info.GuildWarManager.own_guild != null) {
			teamInfo[0].name.text = Info.GuildWarManager.own_guild.name;
			guild_lv = Info.Guild.GetInfoByGuildLv(Info.GuildWarManager.own_guild.lv);
			
			if (guild_lv != null) 
				teamInfo[0].mark.sprite = ContainerSys.TexContainer.single.GetSprite(guild_lv.m_strGuildMark);
		}
		
		if (jInfo == null) 
			return;
		
		// Each gauge compares a guild's stars with the most stars it could take from the other
		// side: that side's member count times the per-member star cap.
		int total_left_star = jInfo.m_byMyGuildUserCnt * Info.Statics.m_sGuildWarSkirmishMaxStar;
		int total_left_try = jInfo.m_byMyGuildUserCnt * Info.Statics.m_byGuildWarSkirmishMaxPlay;
		int total_right_star = jInfo.m_byOtherGuildUserCnt * Info.Statics.m_sGuildWarSkirmishMaxStar;
		int total_right_try = jInfo.m_byOtherGuildUserCnt * Info.Statics.m_byGuildWarSkirmishMaxPlay;
		float rate = Mathf.Min((float)jInfo.m_sMyGuildStar / (float)total_right_star, 1.0f);
		
		if (rate != 0.0f) {
			// A non-zero rate is remapped into 0.1 to 1 so any progress shows a visible sliver,
			// e.g. 0.5 becomes 0.55. Only the own-guild gauge gets this remap.
			rate = rate * 0.9f + 0.1f;
		}
		
		float width = rate * teamInfo[0].gauge.parent.GetComponent<RectTransform>().rect.width;
		// The gauge's left offset is taken off both ends, scaled by rate; e.g. parent width 400, x
		// offset 10 and rate 0.55 give 220 - 11 = 209.
		width -= rate * teamInfo[0].gauge.anchoredPosition.x * 2.0f;
		teamInfo[0].gauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		
		teamInfo[0].starCnt.text = jInfo.m_sMyGuildStar.ToString() + " / " + total_right_star.ToString();
		teamInfo[0].attackCnt.text = jInfo.m_byMyGuildPlayCnt.ToString() + " / " + total_left_try.ToString();
		
		if (Info.GuildWarManager.enemy_guild != null) {
			teamInfo[1].name.text = Info.GuildWarManager.enemy_guild.name;
			guild_lv = Info.Guild.GetInfoByGuildLv(Info.GuildWarManager.enemy_guild.lv);
			
			if (guild_lv != null) 
				teamInfo[1].mark.sprite = ContainerSys.TexContainer.single.GetSprite(guild_lv.m_strGuildMark);
		}
		
		rate = Mathf.Min((float)jInfo.m_sOtherGuildStar / (float)total_left_star, 1.0f);
		width = rate * teamInfo[1].gauge.parent.GetComponent<RectTransform>().rect.width;
		width -= rate * teamInfo[1].gauge.anchoredPosition.x * 2.0f;
		teamInfo[1].gauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		
		// The enemy's stars are shown out of the own side's star total, mirroring the left gauge.
		teamInfo[1].starCnt.text = jInfo.m_sOtherGuildStar.ToString() + " / " + total_left_star.ToString();
		teamInfo[1].attackCnt.text = jInfo.m_byOtherGuildPlayCnt.ToString() + " / " + total_right_try.ToString();
	}
	
	protected override void Update()
	{
		base.Update();

		if( !show_finish_msg_box )
			_refresh_time( RemainTime.Get( RemainTime.EType.eGuildWarSkirmishRemainTime ) );

		if (objClickZone.activeSelf) {
			// The phase grows by 1.5 per unscaled second and wraps at 2, one full sine period.
			// While the click zone is active, the arrows swing up to 15 units outward and back,
			// even when game time is paused.
			rateArrowMove += Time.unscaledDeltaTime * 1.5f;
			if (rateArrowMove > 2f) rateArrowMove -=2f;
			float move = Mathf.Sin(rateArrowMove * Mathf.PI) * 15f;
			rtArrow[0].anchoredPosition = new Vector2(posArrowL - move, rtArrow[0].anchoredPosition.y);
			rtArrow[1].anchoredPosition = new Vector2(posArrowR + move, rtArrow[1].anchoredPosition.y);
		}
	}
	
	void _refresh_time( int remain ) {
		// Only sessions with account info get the finish box; without it the label keeps showing
		// the time.
		if( Info.jAccountInfo != null && remain == 0 ) {
			show_finish_msg_box = true;
			
			PageMsgBox msgBox = PageMgr.AddMsgBox( );
			msgBox.SetTitle( "UI0116" );
			msgBox.SetText( "UI1678" );
			msgBox.SetBtnYes( "UI0003", ">Guild" );
		}
		else {
			string str = Info.TimeToString( remain, 2, true );
			if( textRemainTime.text != str )
				textRemainTime.text = str;
		}
	}

	public void RefreshUserInfo( JClass.JGuildWarSkirmishEnemyInfo jInfo, int unit_idx ) {
		if( jInfo == null ) return;

		// Stored globally so Replay can read the selected member later.
		Info.jSkirmishEnemyInfo = jInfo;
		cur_unit_idx = unit_idx;

		if( jInfo == null )
			return;

		textRank.text = STR.Get( "UI0431", jInfo.m_nRank.ToString( ) );
		textLv.text = STR.Get( "UI0135", Info.Account.GetAccountLv( jInfo.m_nAccountExp ).ToString( ) );
		textNick.text = jInfo.m_strNick;
		if (jInfo.m_strBestNick.Length == 0) {
			textBestNick.text = "<color='#999999'>"+STR.Get("UI1666", STR.Get("UI0458"))+"</color>";
		}
		else {
			textBestNick.text = STR.Get("UI1666", jInfo.m_strBestNick);
		}
		// The replay button is enabled only when a best-record nick exists.
		UIEnabler.Set(btnReplay.gameObject, jInfo.m_strBestNick.Length > 0, false);

		ActiveStar( jInfo.m_sStar );
		// The left arrow is hidden at the first enemy and the right arrow at the last.
		rtArrow[0].gameObject.SetActive(cur_unit_idx > 0);
		rtArrow[1].gameObject.SetActive(cur_unit_idx < listEnemyInfo.Count - 1);

		if (Info.jAccountInfo == null) return;

		int showTeamCnt = GetShowTeamCnt(jInfo.m_nRank);
		
		for(int i = 0; i < listDefenceTeam.Count; ++i){
			if (i >= jInfo.m_dictUnitInfo.Count) break;

			bool bShow = !jInfo.m_bHide;
			if (bShow) {
				// Only the last showTeamCnt rows are revealed, e.g. with 3 rows and a count of 1
				// only row index 2 is shown. A hidden member reveals no rows.
				bShow = (i >= (listDefenceTeam.Count - showTeamCnt));
			}

			for(int u = 0; u < listDefenceTeam[i].listUnit.Count; ++u){
				// Slots are reset before filling so a team with fewer units leaves the remaining
				// slots empty.
				listDefenceTeam[i].listUnit[u].Init();
			}
			int totalScore = 0;
			for(int u = 0; u < listDefenceTeam[i].listUnit.Count; ++u){
				List<JClass.JUnitInfo> listUnitInfo = null;
				// Team keys are 1-based bytes, so row i reads key i+1. A missing key leaves the
				// row's slots reset and its score at zero.
				if (jInfo.m_dictUnitInfo.ContainsKey((byte)(i + 1))) listUnitInfo = jInfo.m_dictUnitInfo [(byte)(i + 1)];
				
				if (listUnitInfo == null) continue;
				
				if(u < listUnitInfo.Count){
					JClass.JUnitInfo unitInfo = listUnitInfo[u];
					// A unit ID of -1 is still placed in the slot but adds nothing to the team
					// score.
					if (unitInfo.m_sUnitID != -1) {
						totalScore += Info.Dict.GetUnitBattleScore(unitInfo, false);
					}
					listDefenceTeam[i].listUnit[u].SetUnitInfo(unitInfo);
				}
				if (!bShow) {
					listDefenceTeam[i].listUnit[u].isUnknown = true;
				}

				var onTouch = listDefenceTeam[i].listUnit[u].GetComponent<TooltipCreator>();
				if (onTouch) {
					// Tooltips are enabled only for revealed slots that hold a unit.
					onTouch.enabled = (bShow && u < listUnitInfo.Count);
				}
			}
			listDefenceTeam[i].team.text = STR.Get("UI0207", (i + 1).ToString());
			listDefenceTeam[i].score.text = STR.Get("UI0052", bShow ? totalScore.ToString() : "???");
		}
	}

	public void StartBattle( ) {
		// The remaining-try check applies only when account info exists.
		if( Info.jAccountInfo != null && ( Info.Statics.m_byGuildWarSkirmishMaxPlay - PlayCnt ) <= 0 ) {
			PageMgr.AddSystemMessage( "UI1668", string.Empty, string.Empty, string.Empty );
			return;
		}
		
		PageArenaSetParty.OpenSetParty(PartyType.Skirmish_1, false, false);

	}

	public void ShowUserInfo( JClass.JGuildWarSkirmishEnemyInfo jInfo, int unit_idx ) {
		RefreshUserInfo( jInfo, unit_idx );
		StartCoroutine( _ani_board( true ) );
		
		// Marks the zoom-in state. HideUserInfo acts only in eShowEnemy, so it does nothing until
		// the state reaches that value.
		Info.skirmishState = Info.SkirmishState.eShowZoomInEnemy;
	}

	public void HideUserInfo( ) {
		if (showEffect) return;

		if (Info.skirmishState == Info.SkirmishState.eShowEnemy && IsShowBoard()) {
			StartCoroutine( _ani_board( false ) );

			Info.skirmishState = Info.SkirmishState.eHideZoomInEnemy;
			if (WorldSkirmish.single)
				WorldSkirmish.single.CalcAngle(cur_unit_idx, false);
		}
	}

	public void MoveUnit( bool bRight ) {
		// Ignored during auto rotation. A step past either end returns before the index changes.
		if (Info.skirmishState == Info.SkirmishState.eAutoRotate) return;

		if( bRight ) {
			if( cur_unit_idx >= listEnemyInfo.Count - 1 )
				return;
		}
		else {
			if( cur_unit_idx <= 0 )
				return;
		}

		cur_unit_idx += bRight ? 1 : -1;
	
		JClass.JGuildWarSkirmishEnemyInfo jInfo = listEnemyInfo[ cur_unit_idx ];
		if( jInfo == null )
			return;

		RefreshUserInfo( jInfo, cur_unit_idx );
		if (WorldSkirmish.single)
			WorldSkirmish.single.MoveUnit( bRight, cur_unit_idx );
	}

	public float GetCameraRectX( ) {
		// Converts the board width into a fraction of screen width in canvas units, where the
		// canvas width is screen width scaled to the reference height. E.g. board 410, screen
		// 1920x1080 and reference height 720 give a canvas width of 1280, so the result is 1 -
		// 400/1280 = 0.6875.
		return 1f - (rtBoard.rect.width - 10f) / ((float)Screen.width * canvasScaler.referenceResolution.y / (float)Screen.height);
	}

	float rateShowBoard;

	IEnumerator _ani_board( bool show ) {
		if (!show) objClickZone.SetActive(false);

		float board_max_pos = rtBoard.rect.width;
		
		float elapsed = 0f;
		// Waits one frame before animating.
		yield return null;
		
		bool complete = false;
		while( true ) {
			// Progress advances at 2 per unscaled second, so the slide takes half a second; the
			// sine ease starts fast and slows at the end.
			elapsed = Mathf.Min( 1f, elapsed + Time.unscaledDeltaTime * 2f );
			
			float t = Mathf.Sin( elapsed * Mathf.PI * 0.5f );
			if( show ) {
				rateShowBoard = Mathf.Lerp(0f, 1f, t);

				if( rateShowBoard == 1.0f )
					complete = true;
			}
			else {
				rateShowBoard = Mathf.Lerp(1f, 0f, t);

				if( rateShowBoard == 0.0f )
					complete = true;
			}

			float rateShadow = Mathf.Min(1f, rateShowBoard);
			canvasBoard.alpha = rateShadow;
			// Input is blocked only once the board is fully shown, so clicks pass through it
			// during the slide.
			canvasBoard.blocksRaycasts = canvasBoard.alpha >= 1.0f;
			// The board slides from one board width to the right into place, e.g. width 400 at
			// alpha 0.5 sits at x 200.
			float pos_x = board_max_pos - rateShadow * board_max_pos;
			rtBoard.anchoredPosition = new Vector2( pos_x, 0f );
			
			if( complete )
				break;
			
			yield return null;
		}

		// The click zone, and with it the arrow swing, turns on only after the slide completes.
		if (show) objClickZone.SetActive(true);
	}

	public void ActiveStar( int cnt ) {
		for( int i = 0; i < objStars.Length; i++ )
			objStars[ i ].SetActive( i < cnt );
	}

	public void StartShowEffectNewStar( int show_cnt ) {
		if( show_cnt == 0 )
			return;
		
		StartCoroutine( _start_star_effect( show_cnt ) );
	}
	
	IEnumerator _start_star_effect( int show_cnt ) {
		showEffect = true;

		yield return new WaitForSeconds( 1f );
		
		int show_idx = 0;
		// Walks the stars in order and lights the first show_cnt inactive ones that have tracers,
		// 0.8 seconds apart. Stars already lit are skipped.
		for( int i = 0; i < objStars.Length; i++ ) {
			if( trStarTracer[ i ] == null )
				continue;
			
			if( objStars[ i ].activeSelf )
				continue;

			trStarTracer[ i ].position = objStars[ i ].transform.position;
			
			Any3D.AddGUIEffect( trStarTracer[ i ], "Star", string.Empty, 1.0f );
			Any3D.AddGUIQuake( trStarTracer[ i ].parent.gameObject, 4f, 1f );

			StartCoroutine( _star_particle( i ) );
			
			objStars[ i ].SetActive( true );
			
			show_idx++;
			if( show_idx == show_cnt )
				break;
			
			yield return new WaitForSeconds( 0.8f );
		}

		showEffect = false;
	}
	
	IEnumerator _star_particle( int idx ) {
		yield return new WaitForSeconds( 0.8f );

		// Tracer idx+3 is the particle point for star idx, so trStarTracer needs three more
		// entries than the stars used.
		Any3D.AddGUIEffect( trStarTracer[ idx + 3 ], "GetGold", string.Empty, 1.0f );
	}

	public bool IsShowBoard( ) {
		// Any alpha above zero, including mid-slide, counts as shown.
		return canvasBoard.alpha > 0f;
	}

	public void SetAlphaNickGroup( float alpha ) {
		if( canvasUnitNick == null )
			return;

		canvasUnitNick.alpha = alpha;
	}
	
	/// <summary>
	/// Finds the enemy by account UID and returns the units stored under team key byTeam. It
	/// returns null when the UID or the key is missing, and it writes bShow only when the UID is
	/// found.
	/// </summary>
	public List<JClass.JUnitInfo> GetEnemyTeamInfo(int nEnemyUID, byte byTeam, ref bool bShow) {
		List<JClass.JUnitInfo> info = null;
		
		for(int i = 0; i < listEnemyInfo.Count; ++i){
			if (listEnemyInfo[i].m_nAccountUID != nEnemyUID) continue;
			bShow = !listEnemyInfo[i].m_bHide;
			
			if (bShow) {
				int showTeamCnt = GetShowTeamCnt(listEnemyInfo[i].m_nRank);
				if (byTeam > (listEnemyInfo[i].m_dictUnitInfo.Count - showTeamCnt)) {
					bShow = true;
				}
			}

			listEnemyInfo[i].m_dictUnitInfo.TryGetValue(byTeam, out info);
			break;
		}
		
		return info;
	}

	/// <summary>
	/// 방덱 출력 개수 구하기
	/// </summary>
	/// <param name="nRank">순위</param>
	/// <returns>출력 갯수 반환</returns>
	private int GetShowTeamCnt(int nRank)
	{
		int[] arrRank = new int[]{10, 20, 30};
		int nReturn = 0;
		for (int nIndex = 0; nIndex < arrRank.Length; ++nIndex)
		{
			if (nRank > arrRank[nIndex])
			{
				nReturn++;
			}
		}
		nReturn = 3;
		
		return nReturn;
	}


	/// <summary>
	/// The yes button sends skirmish_exit; the no button sends nothing.
	/// </summary>
	void _popup_exit( ) {
		PageMsgBox msgBox = PageMgr.AddMsgBox( );
		msgBox.SetTitle(STR.Get("UI0000"));
		msgBox.SetText( STR.Get( "UI1669" ) );
		msgBox.SetBtnYes( "UI0004", "skirmish_exit" );
		msgBox.SetBtnNo( "UI0005", "nothing" );
	}

	public void OpenDetailSkirmish() {
		// A waiting popup covers the request. With no enemy guild, no request is sent and the
		// popup stays until its timeout command.
		PageWaiting waiting = (PageWaiting)PageMgr.Add("PopupWaiting");
		waiting.timeout_cmd = "nothing";

		if (Info.GuildWarManager.enemy_guild != null) {
			short nGuildWorldUID	= Info.GuildWarManager.enemy_guild.server;
			int nGuildUID 			= Info.GuildWarManager.enemy_guild.uid;
			FenviDex.JGuildClient.Obj.GWarSkirmishRecord_REQ(nGuildWorldUID, nGuildUID);
		}
	}

	public void Replay() {
		// A member without a stored replay gets a system message instead of a request.
		if (!Info.jSkirmishEnemyInfo.m_bIsReplay) {
			PageMgr.AddSystemMessage("UI1676", string.Empty, string.Empty, string.Empty);
			return;
		}

		PageWaiting waiting = (PageWaiting)PageMgr.Add("PopupWaiting");
		waiting.timeout_cmd = "nothing";

		short sGuildWorldUID	= 0;
		if (Info.GuildWarManager.enemy_guild != null) {
			// The world UID falls back to 0 when no enemy guild is set.
			sGuildWorldUID	= Info.GuildWarManager.enemy_guild.server;
		}
		int nGuildUID			= Info.jSkirmishEnemyInfo.m_nGuildUID;
		int nMemberUID			= Info.jSkirmishEnemyInfo.m_nAccountUID;
		FenviDex.JGuildClient.Obj.GWarSkirmishReplayGet_REQ(sGuildWorldUID, nGuildUID, nMemberUID);
	}
}
