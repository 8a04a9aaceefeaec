/*
 * Runs one player's piece on the guild war board. It places the piece at its grid cell, tints it
 * by team, adds a piece model and a screen-space nickname label with an HP bar, and tracks the
 * player's state. SetUnit (own team) or SetEnemyUnit fills in user, and Start reads user.
 * RefreshUnit applies updates. It either snaps the unit to its new cell or calls Move, which runs
 * the MovePos coroutine and sets the cooldown flags that Update reads each frame. Every state
 * change goes through _refresh_state, which mirrors the own user's state, shows or hides the unit,
 * creates team effects once and recomputes the HP bar.
 */
using UnityEngine;
using System.Collections;

using JDefine;
using JDict;
using JClass;

using UtilSys;
using ContainerSys;

using UnityEngine.UI;
using System.Collections.Generic;

using EffectSys;

public class GuildWarUnit : UnitBase 
{
	public bool Enemy = false;
    public JGuildWarUser user;

	/// <summary>
	/// bMoveStart stays true from the start of MovePos until Update sees the cooldown plus 0.1 s
	/// has passed. bMoveArrive is set on arrival and cleared by Update once the cooldown is over.
	/// </summary>
	private bool bMoveStart = false;
	private bool bMoveArrive = false;
	private bool bCreateEff = false;
	/// <summary>
	/// When false, the next arrival hides the unit once through ShowUnit and resets this to true.
	/// </summary>
	public bool move_arrive_active = true;
	/// <summary>
	/// Cooldown in seconds. It comes from the per-job statics, or from the server's m_nCoolTime
	/// when the player is dead or after the own unit changes cell.
	/// </summary>
	private float move_cooltime = 0f;
	private float timeToMoveStart = 0f;

	/// <summary>
	/// Full width of the HP bar, read once from the prefab and scaled by the average HP.
	/// </summary>
	private float max_hp_gauge = 0f;

	private Camera uiCam = null;
	private Gauge gauge = null;
	private Transform trLight = null;
	private RectTransform	rtNick = null;
	private RectTransform	rtHpGauge = null;
	
	private GameObject 		objMesh = null;
	private GameObject 		objChess = null;	// 말

	protected override void Start()
	{
		// Reads user, so SetUnit or SetEnemyUnit must have run before the first frame.
		custom_nor_ani = (user.m_byJob == (byte)EGuildWarJob.eScout) ? "observe" : "lobby";
		base.Start();
		
		// Sampling applies the current pose once. Disabling the component afterwards holds the
		// unit in that pose.
		animation.Sample();
		animation.enabled = false;

		Vector3 chessPos = core.localPosition;
		chessPos.y += 0.55f;
		core.localPosition = chessPos;
		
		transform.localScale = Vector3.one * 0.8f;


		uiCam = PageMgr.GetUICam();
	}

	/// <summary>
	/// Set by ActiveFreezing and cleared by InactiveFreezing. The local of the same name in
	/// RefreshUnit is a separate cell check.
	/// </summary>
	public bool isFreezing = false;
	
	public void SetUnit(JGuildWarUser userInfo)
	{
		// Jobs other than scout and soldier leave move_cooltime unchanged. A dead player's
		// remaining server cooldown then overrides either value.
		if(userInfo.m_byJob == (byte)EGuildWarJob.eScout)
		{
			move_cooltime = Info.Statics.m_byScoutMoveCooltime;
		}
		else if(userInfo.m_byJob == (byte)EGuildWarJob.eSoldier)
		{
			move_cooltime = Info.Statics.m_bySoldierMoveCooltime;
		}		
		user = userInfo;

		if(userInfo.m_byState == (byte)EGuildWarUserState.eDie){
			move_cooltime = userInfo.m_nCoolTime;
		}

		if(GuildWarWorld.obj){
			this.transform.SetParent(GuildWarWorld.obj.transParentUnit);
		}
		
		this.transform.InitTransform();
		
		
		// Maps grid to board space. Cell (2,5) becomes x = 2·(1+MOVE_RATE) and z =
		// −5·(1+MOVE_RATE), so grid rows run along negative z.
		float pos_x = user.m_byPosX * (1f + GuildWarWorld.MOVE_RATE);
		float pos_y = 0.5f;
		float pos_z = user.m_byPosY* (1f + GuildWarWorld.MOVE_RATE) * -1f;
		transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
				
		// Red pieces face +90° yaw, all other teams −90°.
		float euler_y = (userInfo.m_byTeam == (byte)EGuildWarTeam.eRed) ? 90f : -90f;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, euler_y, 0f));
		
		
		ChangeShader();
		
		// The team tint is applied after the shader swap.
		_set_shader_col("_Color", GetColor());


		_set_unit_mesh(true);
		_set_unit_chess(true);
		_set_unit_nick();
		_set_unit_hp();
   	
		
		
		// Runs after the mesh, piece and label exist, so ShowUnit and the HP check find them.
		_refresh_state(userInfo.m_byState);

		// A fog light is added only for own-team units. Scouts get a wider 11×11 light.
		if(GuildWarWorld.obj.show_smog
		 && user.m_byTeam == Info.GuildWarManager.ownUser.m_byTeam){
			trLight = GuildWarWorld.obj.AddLight(transform);

			if(user.m_byJob == (byte)EGuildWarJob.eScout){
				trLight.localScale = new Vector3(11f, 11f, 1f);
			}
		}


		// Allied units other than the player's own update their minimap marker.
		if(user.m_nUID != Info.GuildWarManager.ownUser.m_nUID
		&& user.m_byTeam == Info.GuildWarManager.ownUser.m_byTeam
		&& PagePlayGuildWar.obj){
			PagePlayGuildWar.obj.RefreshMiniMapAllyUnit(userInfo.m_nUID, userInfo.m_byPosX, userInfo.m_byPosY);
		}
	}

	/// <summary>
	/// Caches the child named "mesh" on first use. If it is absent, this call and later toggles do
	/// nothing.
	/// </summary>
	private void _set_unit_mesh(bool bActive = true)
	{
		if(objMesh == null){
			Transform trMesh = transform.FindChild("mesh");
			if(trMesh != null){
				objMesh = trMesh.gameObject;
			}
		}

		if(objMesh != null){
			objMesh.SetActive(bActive);
		}
	}
	
	/// <summary>
	/// The piece is instantiated only once. Only soldiers and scouts have a prefab, so other jobs
	/// get no objChess.
	/// </summary>
	private void _set_unit_chess(bool bActive = true)
	{
		if(objChess == null){
			GameObject obj_chess_prefab = null;
			if(user.m_byJob == (byte)EGuildWarJob.eSoldier){
				obj_chess_prefab = GuildWarWorld.obj.prefab_horse_war;
			}else if(user.m_byJob == (byte)EGuildWarJob.eScout){
				obj_chess_prefab = GuildWarWorld.obj.prefab_horse_obs;
			}
			
			if(obj_chess_prefab){
				objChess = Instantiate(obj_chess_prefab) as GameObject;
				objChess.name = "chess";
				objChess.transform.parent = transform;
				objChess.transform.localScale = Vector3.one;
				// The −90° x tilt stays fixed, and each piece gets a random spin between 0 and
				// 360°.
				objChess.transform.localEulerAngles = new Vector3(-90f, Random.Range(0f, 360f), 0f);
				objChess.transform.localPosition = Vector3.zero;
				
				// Renderer.material gives this renderer its own material instance, so the tint
				// touches only this piece.
				objChess.GetComponent<Renderer>().material.SetColor("_Color", GetColor());
			}
		}
		
		if(objChess != null){
			objChess.SetActive(bActive);
		}
	}
	
	/// <summary>
	/// The label is created once, then reparented under the page's nickname layer on every call.
	/// </summary>
	private void _set_unit_nick()
	{
		if(user == null){
			return;
		}

		if(rtNick == null)
		{
			GameObject obj_prefab = UIContainer.single.Get("GuildWarUnitNick");
			GameObject obj_nick_prefab = Instantiate(obj_prefab) as GameObject;
			obj_nick_prefab.name = "Nick_" + user.m_nUID;
				
			rtNick = obj_nick_prefab.transform as RectTransform;
		}
		
		if(PagePlayGuildWar.obj){
			rtNick.SetParent(PagePlayGuildWar.obj.rtParentUnitNick);
		}
		rtNick.InitTransform(); 
		
		Transform trSub = null;
		trSub = rtNick.FindChild("Text");
		if(trSub != null){
			TextFit txt = trSub.GetComponent<TextFit>();
			if(txt != null){
				string nick = user.m_strNick;
				// Long names are cut to the limit plus "...". With a limit of 8, "ABCDEFGHIJ"
				// shows as "ABCDEFGH...".
				if(nick.Length > Info.Statics.m_sNickNameLimit){
					nick = nick.Substring(0, Info.Statics.m_sNickNameLimit) + "...";
				}
				txt.SetText(nick);
			}
			
			// This return leaves the whole method, so this job gets neither an icon nor rank text.
			if(this.user.m_byJob == (byte)EGuildWarJob.eScontact){
				return;
			}
			
			trSub = trSub.FindChild("Icon");
			if(trSub == null){
				return;
			}
			
			Image img = trSub.GetComponent<Image>();
			if(img != null){
				// Soldiers get the normal icon; every other job reaching here gets the scout icon.
				string spr_name = "IconMiniScout";
				if(this.user.m_byJob == (byte)EGuildWarJob.eSoldier){
					spr_name = "IconMiniNormal";
				}
				
				img.sprite = TexContainer.single.GetSprite(spr_name);
			}
		}
		
		trSub = rtNick.FindChild("Rank");
		if(trSub != null){
			Text txt = trSub.GetComponent<Text>();
			if(txt != null){
				txt.text = STR.Get("UI0474", user.m_nRank.ToString());
			}
		}
	}

	/// <summary>
	/// Needs the label from _set_unit_nick. The bar's starting width is taken as its maximum, then
	/// the bar is set to full.
	/// </summary>
	private void _set_unit_hp()
	{
		if(user == null){
			return;
		}

		if(rtHpGauge == null && rtNick != null)
		{
			Transform trGauge = rtNick.FindChild("HPGauge").FindChild("Gauge");
			if(trGauge){
				rtHpGauge = trGauge as RectTransform;
				max_hp_gauge = rtHpGauge.sizeDelta.x;
				rtHpGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, max_hp_gauge * 1f);
			}
		}
		
	}

	/// <summary>
	/// The label is parented under the UI, not under this unit, so it must be destroyed explicitly.
	/// OnDestroy relies on this.
	/// </summary>
	public void RemoveUnitNick()
	{
		if(rtNick == null){
			return;
		}

		Destroy(rtNick.gameObject);
		rtNick = null;
	}

	/// <summary>
	/// Same placement and visuals as SetUnit, but with no cooldown, fog light or minimap update.
	/// bActive decides whether the mesh and piece start visible.
	/// </summary>
	public void SetEnemyUnit(JGuildWarUser userInfo, bool bActive)
	{
		Enemy = true;
		
		if(GuildWarWorld.obj){
			this.transform.SetParent(GuildWarWorld.obj.transParentUnit);
		}
		
		this.transform.InitTransform();
		
		float pos_x = userInfo.m_byPosX  * (1f + GuildWarWorld.MOVE_RATE);
		float pos_y = 0.5f;
		float pos_z = userInfo.m_byPosY  * (1f + GuildWarWorld.MOVE_RATE) * -1f;
		transform.localPosition = new Vector3(pos_x, pos_y, pos_z);	
		
		float euler_y = (userInfo.m_byTeam == (byte)EGuildWarTeam.eRed) ? 90f : -90f;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, euler_y, 0f));


		user = userInfo;
		
		
		ChangeShader();
		
		_set_shader_col("_Color", GetColor());

		_set_unit_mesh(bActive);
		_set_unit_chess(bActive);
		_set_unit_nick();
		_set_unit_hp();
		
		_refresh_state(user.m_byState);
		
	}
	
	public void RefreshUnit(JGuildWarUser userInfo, bool bMove)
	{
		// For the player's own unit, the selection and direction effects are hidden while it moves
		// or is dead. The direction effect is also hidden on a freezing cell.
		if(Info.GuildWarManager.ownUser.m_nUID == userInfo.m_nUID
		&& Info.GuildWarManager.ownUser.m_byTeam == userInfo.m_byTeam){
			bool bActive = true;
			if(bMove || userInfo.m_byState == (byte)EGuildWarUserState.eDie){
				bActive = false;
			}

			bool isFreezing = GuildWarWorld.obj.isFreezing(userInfo.m_byPosX, userInfo.m_byPosY);
			GuildWarWorld.obj.ShowSelectEff(bActive);
			GuildWarWorld.obj.ShowDirEff(bActive && !isFreezing);

			if(user.m_byPosX != userInfo.m_byPosX
			|| user.m_byPosY != userInfo.m_byPosY)
			{
				// Only a real cell change replaces the cooldown with the server's value.
				move_cooltime = userInfo.m_nCoolTime;
			}
		}

		if(user.m_byPosX != userInfo.m_byPosX
		|| user.m_byPosY != userInfo.m_byPosY){
			if(bMove){
				Move(userInfo);
			}else{
				float pos_x = userInfo.m_byPosX * (1f + GuildWarWorld.MOVE_RATE);
				float pos_y = 0.5f;
				float pos_z = userInfo.m_byPosY * (1f + GuildWarWorld.MOVE_RATE) * -1f;
				transform.localPosition = new Vector3(pos_x, pos_y, pos_z);	
			}
		}else if(bMove && isKnockBack) {
			InactiveKnockback();
			bMoveArrive = true;
			if(!move_arrive_active) {
				ShowUnit(move_arrive_active);
				move_arrive_active = true;
			}
			if(user.m_nUID == Info.jAccountInfo.m_nAccountUID) {
				Info.GuildWarManager.SetOwnUserCoolTime(0);
			}
		}
		
		// The old state is captured before user is replaced, to detect a revive.
		byte old_state = user.m_byState;
		user = userInfo;
		// For moves, the state is left to Move and MovePos, which set ePreMove and then eMove.
		if(!bMove){
			//die state..
			if(old_state == (byte)EGuildWarUserState.eDie
			&& userInfo.m_byState == 0)
			{
				// Dead to state 0 is a revive. Clearing bCreateEff makes _refresh_state create the
				// team effects again, and the cooldown gauge is emptied.
				bCreateEff = false;
				if(gauge != null) {
					gauge.SetRate(0f);
				}
			}
			
			_refresh_state(userInfo.m_byState);
		}
		
		if(user.m_nUID != Info.GuildWarManager.ownUser.m_nUID
		&& user.m_byTeam == Info.GuildWarManager.ownUser.m_byTeam
		&& PagePlayGuildWar.obj){
			PagePlayGuildWar.obj.RefreshMiniMapAllyUnit(userInfo.m_nUID, userInfo.m_byPosX, userInfo.m_byPosY);
		}
	}

	/// <summary>
	/// A dead unit is always hidden. Only the mesh, piece and label are toggled, not this
	/// GameObject.
	/// </summary>
	public void ShowUnit(bool bShow)
	{
		if(user.m_byState == (byte)EGuildWarUserState.eDie){
			bShow = false;
		}
		
		if(objMesh != null){
			objMesh.SetActive(bShow);
		}
		
		if(objChess != null){
			objChess.SetActive(bShow);
		}
		
		if(rtNick != null){
			rtNick.gameObject.SetActive(bShow);
		}
	}

	void _check_unit_hp()
	{
		if(rtHpGauge == null){
			return;
		}
		

		float val = 0f;
		// HP values are capped at 1 in the shared data. For the own unit, each value is also
		// pushed to the matching party slot by index.
		for(int i=0; i<user.m_listUnitInfo.Count; ++i){
			JUnitHPInfo ui = user.m_listUnitInfo[i];
			if(ui == null){
				continue;
			}
			
			if(ui.m_fHP >= 1f){
				ui.m_fHP = 1f;
			}
			
			if(Info.GuildWarManager.ownUser.m_byTeam == user.m_byTeam
			&& Info.GuildWarManager.ownUser.m_nUID == user.m_nUID
			&& PagePlayGuildWar.obj != null && PagePlayGuildWar.obj.slotParty[i] != null){
				PagePlayGuildWar.obj.slotParty[i].SetUnitHP(ui.m_fHP);
			}

			val += ui.m_fHP;
		}

		// Null entries are skipped but still count in the divisor. HPs 1.0, 0.5 and 0.0 give a
		// rate of 0.5, so the bar is half of max_hp_gauge.
		float rate = val / user.m_listUnitInfo.Count;
		rtHpGauge.SetSizeWithCurrentAnchors(
			RectTransform.Axis.Horizontal,
			max_hp_gauge * rate
		);
	}

	/// <summary>
	/// Writes the state into user and, for the own unit, into the manager's ownUser before
	/// refreshing the page.
	/// </summary>
	void _refresh_state(byte byState)
	{
		this.user.m_byState = byState;
		
		if(Info.GuildWarManager.ownUser.m_nUID == this.user.m_nUID
		&& Info.GuildWarManager.ownUser.m_byTeam == this.user.m_byTeam){
			Info.GuildWarManager.ownUser.m_byState = byState;
			
			if(PagePlayGuildWar.obj){
				PagePlayGuildWar.obj.RefreshState();
			}
		}

		// Every living state reactivates and shows the unit. Team effects are created only while
		// bCreateEff is false.
		if(byState != (byte)EGuildWarUserState.eDie){
			gameObject.SetActive(true);
			ShowUnit(true);
			if(!bCreateEff){
				_create_eff ();
			}
		}

		_check_unit_hp();

		switch((EGuildWarUserState)byState){
		case EGuildWarUserState.ePreMove:
			break;
		case EGuildWarUserState.eMove:
			ContainerSys.SoundContainer.single.Play("InnerZone");
			if(!VoiceChatInfo.isActiveVoiceChat()){
			ContainerSys.MusicContainer.single.FadeMute(0.2f, false);
			}

			break;
		// Death hides the unit and, for the own player, starts the death view with the current
		// cooldown. Any freezing is cleared.
		case EGuildWarUserState.eDie:
			this.gameObject.SetActive(false);
			ShowUnit(false);
			
			if(Info.GuildWarManager.ownUser.m_byTeam == this.user.m_byTeam
			&& Info.GuildWarManager.ownUser.m_nUID == this.user.m_nUID
			){
				if(GuildWarWorld.obj){
					GuildWarWorld.obj.StartDieView(move_cooltime);
				}
			}

			if(this.isFreezing) {
				InactiveFreezing();
			}
			break;
		}
	}
	
	/// <summary>
	/// Enemy units return without setting bCreateEff, so the attempt repeats on each refresh.
	/// </summary>
	private void _create_eff()
	{
		string eff_name = string.Empty;
		if(Info.GuildWarManager.ownUser != null){
			if(Info.GuildWarManager.ownUser.m_byTeam != this.user.m_byTeam){
				return;
			}
			
			if(Info.GuildWarManager.ownUser.m_nUID == this.user.m_nUID){
				// The own unit's effect is attached to its transform.
				eff_name = Info.GuildWarManager.eff[11];
				
				_adjust_eff(eff_name, transform);
			}
			
			if(this.user.m_byJob != (byte)EGuildWarJob.eScontact){			
				// Allied units other than this job get a second effect, placed at the current
				// local position rather than attached to the unit.
				eff_name = Info.GuildWarManager.eff[3];
	
				_adjust_eff(eff_name, this.transform.localPosition);
			}
			
			bCreateEff = true;
		}
	}

	private EffectSys.Effect _adjust_eff(string eff_name, Transform trans)
	{
		if(string.IsNullOrEmpty(eff_name)){
			return null;
		}

		EffectSys.Effect eff = EffManager.single.Add(eff_name, trans);
		return eff;
	}

	private EffectSys.Effect _adjust_eff(string eff_name, Vector3 vecPos)
	{
		if(string.IsNullOrEmpty(eff_name)){
			return null;
		}

		// The effect's height is always forced to 0.5.
		vecPos.y = 0.5f;
		EffectSys.Effect eff = EffManager.single.Add(eff_name, vecPos);
		return eff;
	}

	public void RemoveEff(int uid)
	{
		// Negative ids mean no effect; effFreezing starts at −1.
		if(uid < 0){
			return;
		}

		EffManager.single.RemoveEff(uid);
	}

	/// <summary>
	/// Enters ePreMove before moving. pos_y here holds the target z. For the own unit, the cooldown
	/// gauge is created and the camera follows.
	/// </summary>
	public void Move(JGuildWarUser userInfo)
	{
		user = userInfo;

		_refresh_state((byte)EGuildWarUserState.ePreMove);

		float pos_x = userInfo.m_byPosX;
		float pos_y = userInfo.m_byPosY;
		pos_x = pos_x * (1f + GuildWarWorld.MOVE_RATE);
		pos_y = pos_y * (1f + GuildWarWorld.MOVE_RATE) * -1f;
		
		if(Info.GuildWarManager.ownUser.m_nUID == userInfo.m_nUID
		&& Info.GuildWarManager.ownUser.m_byTeam == userInfo.m_byTeam)
		{
			MakeGauge();
			
			CameraGuildWar cam = Camera.main.GetComponent<CameraGuildWar>();
			if(cam != null){
				cam.Move(userInfo.m_byPosX, userInfo.m_byPosY);
			}
		}
		
		StartCoroutine(MovePos(pos_x, pos_y)); 
	}
	
	IEnumerator MovePos(float pos_x, float pos_y)
	{
		bMoveStart = true;
		bMoveArrive = false;
		timeToMoveStart = Time.realtimeSinceStartup;

		float elapsed = 0;
		
		float start_x = transform.localPosition.x;
		float start_z = transform.localPosition.z;
		

		float change_x = 0f;
		float change_z = 0f;
		
		while(true)
		{
			// Runs for one second of unscaled real time with sine ease-out. At 0.5 s, f = sin(π/4)
			// ≈ 0.707, so the unit is about 71% of the way. Clamping to 1 lets the exact
			// comparison below succeed.
			elapsed = Mathf.Min(1, elapsed + Time.unscaledDeltaTime);
			float f = Mathf.Sin(elapsed*Mathf.PI*0.5f);

			change_x 	= Mathf.Lerp(start_x, 	pos_x, f);
			change_z 	= Mathf.Lerp(start_z, 	pos_y, f);


			transform.localPosition = new Vector3(change_x, transform.localPosition.y, change_z);
			
			if(elapsed == 1){
				bMoveArrive = true;

				// Snaps to the exact target, keeps the height, then sets eMove, ends any knockback
				// and lets the world re-check freezing for the new cell.
				transform.localPosition = new Vector3(pos_x, transform.localPosition.y, pos_y);
				
				_refresh_state((byte)EGuildWarUserState.eMove);

				if(!move_arrive_active) {
					ShowUnit(move_arrive_active);
					move_arrive_active = true;
				}
				
				InactiveKnockback();
				GuildWarWorld.obj.RefreshFreezing(this);

				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Built once. It is rotated and offset by the viewer's team: blue gets −90° and x −0.15,
	/// others +90° and x 0.15. It is also widened by 0.1.
	/// </summary>
	private void MakeGauge()
	{
		if(gauge == null){
			if(GuildWarWorld.obj){
				GameObject obj_gauge = GameObject.Instantiate(GuildWarWorld.obj.prefab_gauge) as GameObject;
				gauge = obj_gauge.GetComponent<Gauge>();
				gauge.SetOwner(transform, 0.5f);
				
				Vector3 pos = obj_gauge.transform.localPosition;
				pos.x = 0.15f;
				Quaternion euler = Quaternion.Euler(0f, 90f, 0f);
				if(Info.GuildWarManager.ownUser.m_byTeam == (byte)EGuildWarTeam.eBlue){
					euler = Quaternion.Euler(0f, -90f, 0f);
					pos.x = -0.15f;
				}
				
				Vector3 scale = obj_gauge.transform.localScale;
				scale.x = scale.x + 0.1f;
				
				obj_gauge.transform.localRotation = euler;
				obj_gauge.transform.localPosition = pos;
				obj_gauge.transform.localScale = scale;
			}			
		}
	}
	
	protected override void Update()
	{
		if(bMoveStart == true){
			// Remaining cooldown in seconds. With a cooldown of 5 and 2.3 s elapsed, rem is 2.7,
			// the own display shows 3, and the gauge rate is 0.54.
			float rem = Mathf.Max(0, timeToMoveStart+move_cooltime - Time.realtimeSinceStartup);
			
			// Tracking ends 0.1 s after the cooldown, forcing rem to 0 so the last update shows an
			// empty gauge.
			if(Time.realtimeSinceStartup >= timeToMoveStart+move_cooltime+0.1f){
				bMoveStart = false;
				rem = 0;
			}
			
			if(user.m_nUID == Info.jAccountInfo.m_nAccountUID){
				Info.GuildWarManager.SetOwnUserCoolTime(Mathf.CeilToInt(rem));
			}
			
			rem /= move_cooltime;
			
			if(gauge != null){
				gauge.SetRate(rem);
			}
		}

		// Arrival effects wait for both arrival and the end of the cooldown. On a magic-eye cell,
		// the direction effect stays hidden.
		if(bMoveArrive == true && bMoveStart == false){
			if(GuildWarWorld.obj){
				if(Info.GuildWarManager.ownUser.m_nUID == user.m_nUID){
					GuildWarWorld.obj.ShowSelectEff(true);
					
					bool isWatcher = Info.GuildWarManager.m_dicMap[user.m_byPosX][user.m_byPosY].m_bMagiceye;
					GuildWarWorld.obj.ShowDirEff(!isWatcher);
				}

				bMoveArrive = false;
			}
		}
		
		if(Camera.main){
			if(rtNick){
				if(!rtNick.gameObject.activeSelf){
					// A hidden label returns early, which also skips the light update below.
					return;
				}
				// Projects a point 2 units above the unit through the main camera's viewport onto
				// the UI camera, with depth fixed at 100.
				Vector3 v = uiCam.ViewportToWorldPoint (Camera.main.WorldToViewportPoint (transform.localPosition + new Vector3(0f, 2f, 0f)));
				v.z = 100f;
				rtNick.position = v;
			}

			if(trLight){
				// Keeps the light pointing straight down whatever the unit's rotation.
				trLight.eulerAngles = new Vector3(90f, 0f, 0f);
			}
		}
	}
	
	public void ChangeShader()
	{
		_change_shader(Info.dicReplacerChess);
	}
	
	private Color GetColor()
	{
		// Blue gets the blue tint; every other team value gets red.
		if(user.m_byTeam == (byte)EGuildWarTeam.eBlue){
			return Info.GuildWarUnitShaderCol(EGuildWarTeam.eBlue);
		}
		return Info.GuildWarUnitShaderCol(EGuildWarTeam.eRed);
	}

	public bool IsComparePos(byte byPosX, byte byPosY)
	{
		if(this.user.m_byPosX != byPosX){
			return false;
		}
		if(this.user.m_byPosY != byPosY){
			return false;
		}
		
		return true;
	}

	public bool IsCompareUID(int nUID)
	{
		return (this.user.m_nUID == nUID);
	}

	public bool IsShowUnit()
	{
		if(objMesh == null){
			return false;
		}

		return objMesh.activeSelf;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		RemoveUnitNick();
	}

	int effFreezing = -1;
	static readonly Color FREEZING_COL = new Color(0.5f, 0.85f, 1.0f, 1.0f);

	public void ActiveFreezing()
	{
		byte byPosX = this.user.m_byPosX;
		byte byPosY = this.user.m_byPosY;
		// Freezing applies only on magic-eye cells, never to this job, and only once. The effect
		// id is kept so InactiveFreezing can remove it.
		bool isWatcher = Info.GuildWarManager.m_dicMap[byPosX][byPosY].m_bMagiceye;
		
		if(user.m_byJob == (byte)EGuildWarJob.eScontact 
		|| !isWatcher
		|| this.isFreezing) {
			return;
		}

		effFreezing = EffManager.single.Add("Hit_Custom02", transform).uid;
		
		_set_shader_col("_Color", FREEZING_COL);
		objChess.GetComponent<Renderer>().material.SetColor("_Color", FREEZING_COL);
		
		isFreezing = true;
	}

	public void InactiveFreezing()
	{
		if(!this.isFreezing) {
			return;
		}
			
		// The effect may already be gone, so removal checks that it still exists.
		if(EffManager.single.Exist(effFreezing)){
			EffectSys.EffManager.single.RemoveEff(effFreezing);
		}
		
		_set_shader_col("_Color", GetColor());
		Material healMat = objChess.GetComponent<Renderer>().sharedMaterial;
		healMat.SetColor("_Color", GetColor());

		isFreezing = false;
	}

	private bool isKnockBack = false;
	public void ActiveKnockBack(byte byTeam)
	{
		if(user.m_byJob == (byte)EGuildWarJob.eScontact ||
			isKnockBack) {
			return ;
		}

		Effect eff = EffManager.single.Add(Info.GuildWarManager.eff[14], transform);
		{			
			Transform trans = eff.transform.FindChild("unit_ref");
			if(null != trans) {
				// Team 1 turns the effect's unit_ref to 90°, any other team to −90°.
				float fY = (byTeam == 1)? 90f : -90f;				
				trans.localEulerAngles = new Vector3(0f, fY, 0f);
			}
		}
		
		// Body and piece switch to the transparent chess shader at half alpha in the team colour,
		// keeping their main and normal textures.
		Color normalColor = GetColor();
		normalColor.a = 0.5f;
		Material[] materials = smr.sharedMaterials;
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i].shader = Shader.Find("JCR/MobileChessTransparent");
			materials[i].SetTexture("_MainTex", materials[i].mainTexture);
			if(materials[i].IsKeywordEnabled("Normalmap")){
				materials[i].SetTexture("Normalmap", materials[i].GetTexture("Normalmap"));
			}
			materials[i].SetColor("_Color", normalColor);
		}

		Material mat = objChess.GetComponent<Renderer>().sharedMaterial;
		mat.shader = Shader.Find("JCR/MobileChessTransparent");
		mat.SetTexture("_MainTex", mat.mainTexture);
		if(mat.IsKeywordEnabled("Normalmap")){
			mat.SetTexture("Normalmap", mat.GetTexture("Normalmap"));
		}		
		mat.SetColor("_Color", normalColor);
		
		isKnockBack = true;
	}

	
	public void InactiveKnockback()
	{
		if(!this.isKnockBack) {
			return;
		}

		// The body is restored through the replacer dictionary. The piece gets the normal chess
		// shader directly, then both get the team tint.
		ChangeShader();
		_set_shader_col("_Color", GetColor());
		Material healMat = objChess.GetComponent<Renderer>().sharedMaterial;
		healMat.shader = Shader.Find("JCR/MobileChessNormal");
		healMat.SetColor("_Color", GetColor());
		
		isKnockBack = false;
	}
}
