/*
 * A scrolling map page for an area-capture mode. On Awake it builds one zone marker per area from
 * Info.HeltantDef and a dotted line for each linked pair. Per-area state arrives in the static
 * listAreaInfo and jMyInfo, which other code fills; RefreshInfo then recolours the links and
 * redraws the zones. RefreshInfo also animates the user icon to its new area, or snaps it back to
 * the ally base when the move is not to a neighbour. Each frame, Update requests the list again
 * when the timer asks, moves the camera from drag input with inertia, tops up attack tickets and
 * watches the play period. Auto-move state is shared through static fields: stackAutoMoveInfo
 * holds the remaining path, moveAreaIdx the area to move onto and enterZoneIdx the area to fight.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using JClass;
using JDict;
using ContainerSys;
using EffectSys;
using UtilSys;
using FenviDex;

public class PageHeltantDefence : PageMgr
{
	/// <summary>
	/// The ordinals 0, 1 and 2 are what HeltantDefList receives as an int and casts back, so
	/// reordering the members changes which button does what.
	/// </summary>
	private enum EListType { eRewardList, eRewardInfo, eRankList, }

	/// <summary>State of an area (JHeltantDefAreaInfo.m_byAreaState): 0 nothing on it, 1 occupied (to be fought).</summary>
	public enum eHELTANT_DEF_AREA_STATE { DEF_EMPTY = 0, OCCUPY = 1, }

	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only while it still points at this instance; other
	/// code reaches the page through it, and it is null when no page exists.
	/// </summary>
	public static PageHeltantDefence obj;

	public Transform trZoneGroup; //! 지역 위치 그룹
	public Transform trLineGroup; //! 링크 표시 그룹
	public Transform trAtkLineGroup; //! 공격권 표시 그룹
	public Transform trMoveLineGroup; //! 자동 이동 표시 그룹

	public Text textMyRank; //! 유저 정보 - 순위
	public Text textPlayCntRemainTime; //! 유저 정보 - 도전권 충전까지 남은 시간
	public Text textPlayCnt; //! 유저 정보 - 도전권 정보 ( 현재 / 최대 )
	public Text textPlayRemainTime; //! 유저 정보 - 도전기간 남은 시간

	public RectTransform rtWorld; //! 월드
	public RectTransform rtMyPos; //! 유저 아이콘
	public GameObject objBlackPanel; //! 도전기간 체크용 패널

	public GameObject objZoneLinkPt; //! 공격 루트 도트 오브젝트
	public GameObject objZoneLinkArrow; //! 루트 방향 표시 오브젝트

	public Text textDailyBonus; //! 일일보상 - 점령한 지역 정보 ( "20/128 ( 15% )" )
	public Text textDailyBonusDesc; //! 일일보상 - 최소 기준 달성 정보 ( "점령하지 못했습니다. 10%이상 점령해야 보상이 있습니다." )

	/// <summary>
	/// Set in Start to 30% of the world size. Drag deltas in pixels are divided by it, so a 60 px
	/// drag in 0.02 s on a 2000 px wide world gives 60 / 600 / 0.02 = 5 rate units per second.
	/// </summary>
	private Vector2 rateScr = Vector2.one; //! 카메라 이동 값을 적용하기 위한 비율화
	private Vector2 posMouse = Vector2.zero; //! 현재 프레임의 마우스 위치
	private Vector2 posBaseArea; //! 자신이 점령한 본진의 위치
	private Vector2 speedRate = Vector2.zero; //! 현재 프레임의 카메라 속도
	/// <summary>
	/// The two previous frame speeds are kept because, on release, the fling speed is their average
	/// and not the last frame's value.
	/// </summary>
	private Vector2 speedRatePrev = Vector2.zero; //! 이전 프레임의 카메라 속도
	private Vector2 speedRatePrevPrev = Vector2.zero; //! 이전이전 프레임의 카메라 속도
	/// <summary>
	/// posStart and posEnd are the camera anchored positions at rate 0 and rate 1; every camera
	/// placement interpolates between them.
	/// </summary>
	private Vector3 posStart; //! 카메라 컬링을 위한 시작 위치
	private Vector3 posEnd; //! 카메라 컬링을 위한 끝 위치
	private Vector2 camPosRate = Vector2.zero; //! 카메라의 비율 위치
	private bool inDrag = false; //! 드래그 여부
	private Camera cam;
	private Color LINK_BASE_COL = new Color(0f, 0f, 0f, .75f); //! 일반 링크의 색상
	public static Color LINK_MOVABLE_COL = new Color(.75f, .75f, .75f, .75f); //! 이동 이벤트시 바뀌는 링크의 색상
	public static Color LINK_AUTO_MOVE_COL = new Color(0f, .9f, 0f, .75f); //! 자동 경로 찾기 링크의 색상
	public static float ZONE_LINK_POINT_GAP = 32f; //! 링크 점간 거리


	/// <summary>
	/// Compared with jMyInfo.m_sCurAreaIdx in RefreshInfo to detect that the server moved the user.
	/// </summary>
	private short m_sPrevAreaIdx = -1; //! 이전 위치

	// Event
	public static short enterDunID = -1;
	/// <summary>
	/// Area the auto route should fight in; -1 when unset.
	/// </summary>
	public static short enterZoneIdx = -1;
	public static bool isAtkDun = false;
	/// <summary>
	/// Area the auto route moves onto; -1 when unset.
	/// </summary>
	public static short moveAreaIdx = -1;
	/// <summary>
	/// Remaining auto route; the next step is on top and is taken with Pop.
	/// </summary>
	public static Stack<JHeltantDefAreaInfo> stackAutoMoveInfo = new Stack<JHeltantDefAreaInfo>();
	public static List<short> listBorderLineAreaIdx = new List<short>();
	public static List<short> listDefNotBorderLineAreaIdx = new List<short>();

	/// <summary>
	/// Keyed by MakeZoneLinkKey, so each unordered pair of areas has at most one entry.
	/// </summary>
	private Dictionary<int, JZoneLinkPtr> m_dicZoneLinkPtr = new Dictionary<int, JZoneLinkPtr>(); //! 지역별 루트 핸들
	private Dictionary<short, HeltantDefZone> m_dicHeltantDefZones = new Dictionary<short, HeltantDefZone>(); //! 헬탄트 침공 지도 스테이지 정보

	/// <summary>
	/// Values of 0 or below display the UI0237 text instead of a rank.
	/// </summary>
	public static int nRank = -1; //! 자신의 순위
	public static List<JHeltantDefAreaInfo> listAreaInfo = new List<JHeltantDefAreaInfo>(); //! 헬탄트 침공 지역 별 정보
	public static JHeltantDefUserInfo jMyInfo = new JHeltantDefUserInfo(); //! 내 정보

	public static short remainPlay { get { return jMyInfo.m_sPlayRemainCnt; } set { jMyInfo.m_sPlayRemainCnt = value; } } //! 유저의 남은 공격권
	public static byte buyPlayCount { get { return jMyInfo.m_byBuyPlayCnt; } } //! 유저의 "공격권 구매"를 한 횟수 ( 결과적으로 이동,기타 행동은 계산 안된 결과 )

	public HeltantDefPathFinder pathFinder; //! 자동 경로 찾기 핸들러
	private bool isMoving = false; //! 자동 이동중인가?
	private List<Image> listMoveLinePt = new List<Image>(); //! 이동 루트 도트

	private const float MIN_RATE = .0f;
	private const float MAX_RATE = 1f;
	/// <summary>
	/// While dragging, the camera rate may range over 0..1; after release it is eased back into
	/// 0.05..0.95.
	/// </summary>
	private const float MIN_FIELD_RATE = .05f;
	private const float MAX_FIELD_RATE = .95f;

	/// <summary>
	/// Kept so that a new auto path can stop the previous follow coroutine before starting another.
	/// </summary>
	private Coroutine coroutineFollowCamera;

	// object values get/set . /////////////////////////////////////////
	#region Functions of Common

	public bool UpdateAutoMovePath() {
		stackAutoMoveInfo.Clear();
		moveAreaIdx = -1;
		enterZoneIdx = -1;

		List<short> listMovePath = null;
		pathFinder.updateRefAreaList();
		pathFinder.FindArea(out listMovePath);

		for(int i=0; i<listMovePath.Count; ++i) {
			stackAutoMoveInfo.Push(FindAreaInfo(listMovePath[i]));
		}

		if(stackAutoMoveInfo.Count == 0) {
			Debug.LogError("not find area path");
			return false;
		}

		// refreshAreaIdxForAuto pops a second entry when this area is not occupied, so in that
		// case the route needs at least two steps.
		JHeltantDefAreaInfo info = stackAutoMoveInfo.Pop();	// 1ST - CUR POSITION
		refreshAreaIdxForAuto(info);

		// move camera. . .
		if(coroutineFollowCamera != null) {
			StopCoroutine(coroutineFollowCamera);
		}

		coroutineFollowCamera = StartCoroutine(followCamera());
		return true;
	}

	/// <summary>
	/// Phase one eases the camera from its current rate to the icon over one unscaled second. With
	/// rate = sin(t·π/2), half a second in gives about 0.707 of the way. Phase two tracks the icon
	/// every frame while PageAutoBattle.obj exists, and ends when it is gone.
	/// </summary>
	IEnumerator followCamera() {
		float elapsedTime = 0f;
		// The target is taken once, so icon motion during phase one is only picked up in phase
		// two.
		Vector2 pos = getCameraRateByPos();
		Vector2 prevPos = new Vector2(camPosRate.x, camPosRate.y);

		while(true) {
			elapsedTime = Mathf.Min(1f, elapsedTime + Time.unscaledDeltaTime);
			float rate = Mathf.Sin(elapsedTime * Mathf.PI * 0.5f);

			camPosRate.x = Mathf.Lerp(prevPos.x, pos.x, rate);
			camPosRate.y = Mathf.Lerp(prevPos.y, pos.y, rate);
			updateCameraRateOnAuto();

			// Mathf.Min caps elapsedTime at exactly 1f, so this equality check is reached.
			if(elapsedTime == 1f) break;
			yield return null;
		}

		// follow my position during auto battle. . .
		while(true) {
			if(null != PageAutoBattle.obj) {
				RectTransform rtCam = cam.transform as RectTransform;
				// Same mapping as getCameraRateByPos. For example, icon x 1000, camera width 1280
				// and world width 2000 give (1000 − 640) / 720 = 0.5.
				camPosRate.x = Mathf.Clamp((rtMyPos.anchoredPosition.x - rtCam.rect.width * 0.5f) / (rtWorld.rect.width - rtCam.rect.width), MIN_FIELD_RATE, MAX_FIELD_RATE);
				camPosRate.y = Mathf.Clamp((-rtMyPos.anchoredPosition.y - rtCam.rect.height * 0.5f - 50f) / (rtWorld.rect.height - rtCam.rect.height), MIN_FIELD_RATE, MAX_FIELD_RATE);
				updateCameraRateOnAuto();

			} else break;
			yield return null;
		}
	}

	/// <summary>
	/// Maps the icon position to a camera rate that centres the icon horizontally. The y value is
	/// negated because anchored y runs negative downward from the top edge, and the 50 px term
	/// shifts it further. Both axes are clamped to the 0.05..0.95 field range.
	/// </summary>
	private Vector2 getCameraRateByPos() {
		RectTransform rtc = cam.transform as RectTransform;
		return new Vector2() {
			x = Mathf.Clamp((rtMyPos.anchoredPosition.x - rtc.rect.width * 0.5f) / (rtWorld.rect.width - rtc.rect.width), MIN_FIELD_RATE, MAX_FIELD_RATE),
			y = Mathf.Clamp((-rtMyPos.anchoredPosition.y - rtc.rect.height * 0.5f - 50f) / (rtWorld.rect.height - rtc.rect.height), MIN_FIELD_RATE, MAX_FIELD_RATE),
		};
	}

	/// <summary>
	/// Applies camPosRate the same way as the end of _update_control, but without input, inertia or
	/// easing.
	/// </summary>
	private void updateCameraRateOnAuto() {
		RectTransform rtc = cam.transform as RectTransform;
		float camPosX = posStart.x * (1f - camPosRate.x) + posEnd.x * camPosRate.x;
		float camPosY = posStart.y * (1f - camPosRate.y) + posEnd.y * camPosRate.y;
		rtc.anchoredPosition = new Vector2( camPosX, camPosY );
	}
	
	/// <summary>
	/// Returns early while the target pair still holds: both areas exist, and the fight area is
	/// either not the user's or is the user's and still occupied. If either area is missing, or the
	/// route is empty, the whole route is recomputed. Otherwise the fight area has been captured,
	/// and the user advances onto it with the next step as the new target.
	/// </summary>
	public void refreshAreaIdxForAuto() {
		// check now calcuate path idx -
		JHeltantDefAreaInfo infoEnter = listAreaInfo.Find(_x =>{ return _x.m_sAreaIdx.Equals(enterZoneIdx); });
		JHeltantDefAreaInfo infoMove = listAreaInfo.Find(_x =>{ return _x.m_sAreaIdx.Equals(moveAreaIdx); });
		bool invalid = infoMove == null || null == infoEnter;
		bool equalCurState = !invalid && infoEnter.m_bUserArea && (int)eHELTANT_DEF_AREA_STATE.OCCUPY == infoEnter.m_byAreaState;

		if(!invalid) {
			if(equalCurState || !infoEnter.m_bUserArea) {
				// no problem. . .
				return;
			}
		}

		// is need recalc. . .
		if(invalid || stackAutoMoveInfo.Count == 0) {
			UpdateAutoMovePath();
		} else {
			refreshAreaIdxForAuto(infoEnter);
		}
	}

	/// <summary>
	/// Looks up the enterZoneIdx area; attack is possible while either its m_sRemainDefCnt or its
	/// m_sUserDefRemainCnt is above zero.
	/// </summary>
	public bool isEnableAttack() {
		JHeltantDefAreaInfo info = listAreaInfo.Find(_x =>{ return _x.m_sAreaIdx.Equals(enterZoneIdx); });
		return 0 < info.m_sRemainDefCnt || 0 < info.m_sUserDefRemainCnt;
	}

	/// <summary>
	/// An occupied area is both the move and the fight target. Otherwise the next stack entry
	/// becomes the fight target, which needs the stack to be non-empty, since Stack.Pop throws on
	/// an empty stack.
	/// </summary>
	private void refreshAreaIdxForAuto(JHeltantDefAreaInfo _info) {
		moveAreaIdx = _info.m_sAreaIdx;

		if(_info.m_byAreaState == (int)eHELTANT_DEF_AREA_STATE.OCCUPY) {
			enterZoneIdx = _info.m_sAreaIdx;
		} else {
			enterZoneIdx = stackAutoMoveInfo.Pop().m_sAreaIdx;
		}
	}

	#endregion


	#region Functions of Native

    private void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The identity check keeps a newer instance's registration from being wiped when an older
        // one is destroyed.
        if (obj == this)
        {
            obj = null;
        }
    }

    /// <summary>
    /// posStart is fixed at (−40, 80). posEnd is the world size minus the page size, widened by 40
    /// and 80. For example, a 2000×1500 world on a 1280×720 page gives (760, −860). m_sPrevAreaIdx
    /// is seeded before RefreshInfo can compare against it.
    /// </summary>
    protected override void Awake()
	{
		base.Awake();
		RectTransform rt = transform as RectTransform;
		posStart = new Vector3(-40f, 80f);
		posEnd = new Vector3(Mathf.Max(0f, rtWorld.rect.width - rt.rect.width) + 40f, Mathf.Min(0f, rt.rect.height - rtWorld.rect.height) - 80f);
		m_sPrevAreaIdx = jMyInfo.m_sCurAreaIdx;

		_create_def_zone();
	}

	public float GetMapWidth() { return rtWorld.rect.width; }

	protected override void Start()
	{
		base.Start();
		MusicContainer.single.Play("the.sorcerer");
		// Both camera rate and drag speed depend on this, so it is set before the first Update.
		rateScr.x = rtWorld.rect.width * 0.3f;
		rateScr.y = rtWorld.rect.height * 0.3f;
		// cam must be assigned before _calc_cam_start_pos and before Update uses it.
		cam = Camera.main;

		pathFinder.gameObject.SetActive(false);
		_set_info();
		_calc_cam_start_pos();

		if(Info.autoBattleInfo.m_bAuto) {
			PageMgr.Add("PopupAutoBattle");
		}
	}

	/// <summary>
	/// On "back", when this is the only open page and chat is in the enter channel, it asks to
	/// switch to the exit channel. Every command, "back" included, is then passed to the base
	/// class.
	/// </summary>
	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "back":
			if (PageMgr.onlyRootPage)//! 하나만 열려있으면 채널 재입장( 월드 채팅 활성화 )
			{
				if( Info.sCurChatChannel == Info.HeltantDefEnterChatChannel)
				{
					JChatClient.Obj.ChatChannelChange_REQ( Info.HeltantDefExitChatChannel );
				}
			}
			break;
		}
		base.ExcuteCommand(cmd);
	}

	#endregion


	#region Functions for Control

	/// <summary>
	/// The key does not depend on argument order: (12, 5) and (5, 12) both give 5 × 10000 + 12 =
	/// 50012. Keys are distinct for indices 0..9999.
	/// </summary>
	private int MakeZoneLinkKey(short idx1, short idx2)
	{
		int sIdx1 = Mathf.Min( (int)idx1, (int)idx2 );
		int sIdx2 = Mathf.Max( (int)idx1, (int)idx2 );
		return sIdx1 * 10000 + sIdx2;
	}

	/// <summary>
	/// Destroy removes the old children only at the end of the frame, so they still count as
	/// children during this method.
	/// </summary>
	private void _create_def_zone()//! 헬탄트 침공 지도 지도 초기화
	{
		for (int i = 0; i < trZoneGroup.childCount; ++i)
		{
			Destroy(trZoneGroup.GetChild(i).gameObject);
		}

		for (int i = 0; i < trLineGroup.childCount; ++i)
		{
			Destroy(trLineGroup.GetChild(i).gameObject);
		}

		for (int i = 0; i < trAtkLineGroup.childCount; ++i)
		{
			Destroy(trAtkLineGroup.GetChild(i).gameObject);
		}

		List<RectTransform> list = new List<RectTransform>();
		// Each area's normalized x and y become a position under the top-left anchor. y = 1 lands
		// at the top edge and y = 0 at −height; for example, (0.25, 0.75) on a 2000×1500 world
		// gives (500, −375).
		foreach (JDictHeltantDefArea area in Info.HeltantDef.m_dictHeltantDefAreaInfo.Values)
		{
			GameObject o = GameObject.Instantiate(UIContainer.single.Get("HeltantDefZone"));
			o.name = "DefZone_" + area.m_sAreaNum.ToString();

			RectTransform rt = o.transform as RectTransform;
			rt.SetParent(this.trZoneGroup);
			JUtil.InitTransform(rt);
			rt.pivot = new Vector2(.5f, 0f);
			rt.anchorMin = new Vector2(0f, 1f);
			rt.anchorMax = new Vector2(0f, 1f);
			
			rt.anchoredPosition = new Vector2 ( area.x * rtWorld.rect.width, (area.y - 1f) * rtWorld.rect.height );

			list.Add(rt);

			HeltantDefZone stageElt = rt.GetComponent<HeltantDefZone>();

			if (jMyInfo.m_sCurAreaIdx == area.m_sAreaIdx)
			{ // 나의 위치 일 경우
				rtMyPos.anchoredPosition = rt.anchoredPosition;
				stageElt.ShowZoneGlow(pathFinder.rtZoneGlow);//! 만약 자신의 위치라면 글로우 효과를 적용 함
			}
			if (Info.HeltantDef.m_sAllyBaseIdx == area.m_sAreaIdx)
			{ // 본진 일 경우
				posBaseArea = rt.anchoredPosition;
			}

			// Dictionary.Add throws on a repeated key, so area indices must be unique.
			m_dicHeltantDefZones.Add(area.m_sAreaIdx, stageElt);

			for (int i = 0; i < area.m_listMoveAreaIdx.Count; i++)
			{
				short _sIdx = area.m_listMoveAreaIdx[i];
				int key = MakeZoneLinkKey( area.m_sAreaIdx, _sIdx);
				if(m_dicZoneLinkPtr.ContainsKey( key) == true) continue;

				HeltantDefZone referenceStageElt;
				// Dots are drawn only toward areas whose zone already exists. Each link is
				// therefore built when the later of its two areas is processed, and the key check
				// stops a second build.
				if (m_dicHeltantDefZones.TryGetValue( _sIdx, out referenceStageElt) == false) continue;

				RectTransform referenceStageRT = referenceStageElt.transform as RectTransform;
				Vector2 dir = ( referenceStageRT.anchoredPosition - rt.anchoredPosition ).normalized;
				Vector2 pos = rt.anchoredPosition;
				float distancePrev = Vector2.Distance( rt.anchoredPosition, referenceStageRT.anchoredPosition ); //! 처음 위치와 마지막 위치의 거리
				float distanceElapsed = 0f; //! 루트 표시 루프에서 해당 타일이 실제로 걸리는 거리
				int repeatCount = 0; //! 루프 회수 
				float distanceLoop = 0; //! 반복 루프 체크를 위한 거리
				// The dot count rounds distance / gap, using the ceiling unless the remainder is
				// below 0.5. For 100 px with a 32 px gap: f = 3.125 and remainder 4, so
				// repeatCount is 4 and the step is 25 px. Two zones at the same point get an empty
				// link.
				if(distancePrev > 0)
				{
					float f = distancePrev / ZONE_LINK_POINT_GAP;
					float mod =  distancePrev % ZONE_LINK_POINT_GAP;
					repeatCount = mod >= 0.5f ? Mathf.CeilToInt(f) : Mathf.FloorToInt(f);
					distanceLoop = distancePrev / repeatCount;
				}
				
				JZoneLinkPtr zoneLinkPtr = new JZoneLinkPtr( area.m_sAreaIdx, _sIdx);
				int iCount = 0;
				while (distanceElapsed < distancePrev)
				{
					// No dot is placed at the start zone, and the loop breaks at repeatCount
					// before reaching the end zone. The 100 px example thus gets dots at 25, 50
					// and 75.
					if (iCount > 0)
					{
						GameObject ptr = GameObject.Instantiate(this.objZoneLinkPt);
						RectTransform rtPtr = ptr.transform as RectTransform;
						rtPtr.SetParent(this.trLineGroup);
						JUtil.InitTransform(rtPtr);
						zoneLinkPtr.Add(ptr.GetComponent<Image>());
						rtPtr.pivot = new Vector2(.5f, .5f);
						// Dots copy the zone's anchors so that their anchoredPosition shares the
						// same coordinate space.
						rtPtr.anchorMin = rt.anchorMin;
						rtPtr.anchorMax = rt.anchorMax;
						rtPtr.anchoredPosition = pos;
					}

					pos += dir * distanceLoop;

					distanceElapsed = Vector2.Distance(pos, rt.anchoredPosition);
					iCount ++;
					if (iCount == repeatCount)
					{
						break;
					}
				}

				m_dicZoneLinkPtr.Add(key, zoneLinkPtr );

			}
		}

        // Zones are sorted by ascending y, then ascending x, and each in turn is made the first
        // sibling. The topmost zone ends up drawn first, so lower zones render over upper ones.
        list.Sort(delegate(RectTransform x, RectTransform y)
        {
            if (x.anchoredPosition.y > y.anchoredPosition.y) return 1;
            else if (x.anchoredPosition.y < y.anchoredPosition.y) return -1;
            else
            {
                if (x.anchoredPosition.x > y.anchoredPosition.x) return 1;
                else if (x.anchoredPosition.x < y.anchoredPosition.x) return -1;
                else return 0;
            }
        });

        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetAsFirstSibling();
        }
	}

	/// <summary>
	/// Redraws every zone from listAreaInfo and counts those with m_bUserArea set. Each zone needs
	/// a matching entry, because the result is used without a null check.
	/// </summary>
	private void _set_info() { // 최초 Open 된 경우 실행
		int nOccupyCnt = 0; // 점령한 지역 수

		foreach (KeyValuePair<short, HeltantDefZone> kv in m_dicHeltantDefZones)
		{
			JHeltantDefAreaInfo info = FindAreaInfo(kv.Key);
			kv.Value.RefreshInfo(info);

			if(info.m_bUserArea)
				nOccupyCnt++;
		}

		_refresh_info( nOccupyCnt );
	}

	/// <summary>
	/// The start rate is clamped to 0..1 rather than the field range; _update_control then eases it
	/// inside once no drag is active.
	/// </summary>
	private void _calc_cam_start_pos()
	{

		RectTransform rtc = cam.transform as RectTransform; // 카메라
		camPosRate.x = Mathf.Clamp((rtMyPos.anchoredPosition.x - rtc.rect.width * 0.5f) / (rtWorld.rect.width - rtc.rect.width), 0f, 1f);
		camPosRate.y = Mathf.Clamp((-rtMyPos.anchoredPosition.y - rtc.rect.height * 0.5f - 50f) / (rtWorld.rect.height - rtc.rect.height), 0f, 1f);
	}

	public void RefreshInfo()
	{
		if (m_sPrevAreaIdx != jMyInfo.m_sCurAreaIdx)
		{ // 나의 이동이 있을 경우
			// Checks whether the previous area is in the neighbour list of the new area. A
			// neighbour gets an animated move; any other jump shows UI2090, stops auto move and
			// snaps the icon to the ally base.
			if (CheckMoveIdx(m_sPrevAreaIdx, jMyInfo.m_sCurAreaIdx))
			{ // 이동이 가능한 경우
				StartCoroutine(MoveMyPos(m_sPrevAreaIdx, jMyInfo.m_sCurAreaIdx));
			}
			else
			{ // 이동이 불가능한 경우
				PageMgr.AddSystemMessage("UI2090");
				StopAutoMove();
				rtMyPos.anchoredPosition = posBaseArea;
			}
		}
		m_sPrevAreaIdx = jMyInfo.m_sCurAreaIdx;

		// Clears the attack-line children on every refresh.
		for (int i = 0; i < trAtkLineGroup.childCount; ++i)
		{
			Destroy(trAtkLineGroup.GetChild(i).gameObject);
		}

		int nOccupyCnt = 0;
		foreach (KeyValuePair<short, HeltantDefZone> kv in m_dicHeltantDefZones)
		{
			JHeltantDefAreaInfo info = FindAreaInfo(kv.Key);
			if (info == null) continue;

			if (info.m_bUserArea)
				nOccupyCnt++;

			kv.Value.RefreshInfo(info);
		}
		_refresh_info( nOccupyCnt );
	}

	private void _refresh_info( int occupy_cnt)
	{
		// The rank text is rebuilt every time, even when nRank has not changed.
		string strRank = nRank > 0 ? STR.Get("UI0474", nRank.ToString()) : STR.Get("UI0237");
		textMyRank.text = strRank;

		_refresh_daily_bonus_desc(occupy_cnt);
		_refresh_zone_link_ptr();
		RefreshPlayCnt();
	}

	/// <summary>
	/// With 64 of 128 areas occupied, the rate is 0.5. With a minimum of 0.1 and a maximum of 0.5,
	/// rewardRate = (0.5 − 0.1) / 0.9 × 0.5 ≈ 0.222, shown as 22. Below the minimum, the UI2086
	/// text with the minimum percentage is shown instead.
	/// </summary>
	private void _refresh_daily_bonus_desc( int occupy_cnt)
	{
		int maxZoneCnt = Info.HeltantDef.m_nMaxHeltantDefAreaCnt;
		float occupyRate = (float)occupy_cnt / (float)maxZoneCnt;
		textDailyBonus.text = STR.Get("UI2084", occupy_cnt.ToString(), maxZoneCnt.ToString(), ((int)(occupyRate * 100)).ToString());

		float conquerMinRate = Info.Statics.m_fHelDefRewardConquerMinRate;
		float conquerMaxRate = Info.Statics.m_fHelDefRewardBonusMaxRate;
		float rewardRate = Mathf.Max(0f, occupyRate - conquerMinRate) / (1f - conquerMinRate) * conquerMaxRate;
		string desc = STR.Get("UI2085", ((int)(rewardRate * 100)).ToString());

		if(occupyRate < conquerMinRate) {
			desc = STR.Get("UI2086", (conquerMinRate * 100f).ToString());
		}

		textDailyBonusDesc.text = desc;
	}

	/// <summary>
	/// Colours every link once per pair: grey when both areas belong to the user, dark otherwise.
	/// Pairs for which pathFinder.CheckAutoMoveIdx returns true are left as they are, so the
	/// auto-route colour survives.
	/// </summary>
	private void _refresh_zone_link_ptr()
	{
		List<int> listLink = new List<int>();
		foreach (JDictHeltantDefArea area in Info.HeltantDef.m_dictHeltantDefAreaInfo.Values)
		{
			for (int i = 0; i < area.m_listMoveAreaIdx.Count; i++ )
			{
				JHeltantDefAreaInfo info = FindAreaInfo(area.m_sAreaIdx);
				JHeltantDefAreaInfo compareInfo = FindAreaInfo(area.m_listMoveAreaIdx[i]);

				int key = MakeZoneLinkKey(info.m_sAreaIdx, compareInfo.m_sAreaIdx);
				if (listLink.Contains(key) == true) continue;
				if (pathFinder.CheckAutoMoveIdx( info.m_sAreaIdx, compareInfo.m_sAreaIdx)) continue;

				Color col = info.m_bUserArea && compareInfo.m_bUserArea ? LINK_MOVABLE_COL : LINK_BASE_COL;
				
				listLink.Add(key);
				ChangeColZoneLinkPtr(info.m_sAreaIdx, compareInfo.m_sAreaIdx, col);
			}
		}
	}

	/// <summary>
	/// 도전권 스트링 갱신용
	/// </summary>
	public void RefreshPlayCnt()
	{
		string strRemainTime = string.Empty;
		// At the maximum, UI0392 is shown instead of a countdown.
		if (jMyInfo.m_sPlayRemainCnt >= Info.Statics.m_sHelDefMaxUserAttackCnt)
		{
			strRemainTime = STR.Get("UI0392");
		}
		else
		{
			int nTime = RemainTime.Get(RemainTime.EType.eLoop_HeltantDefPlayCnt);
			int min = nTime / 60;
			// For 125 s this gives min 2 and sec 5, shown as 2, UI0173, then "05" and UI0174;
			// below a minute, the seconds appear unpadded.
			int sec = nTime % 60;
			string _strTime = string.Empty;
			if (min > 0)
			{
				_strTime = min.ToString() + STR.Get("UI0173") + " " + sec.ToString("00") + STR.Get("UI0174");
			}
			else
			{
				_strTime = sec.ToString() + STR.Get("UI0174");
			}

			strRemainTime = STR.Get("UI0391", _strTime);
		}
		// Text is assigned only when it differs, because this runs every frame while tickets are
		// below the maximum.
		if (textPlayCntRemainTime.text != strRemainTime)
		{
			textPlayCntRemainTime.text = strRemainTime;
		}

		string strPlayCnt = STR.Get("UI2088", jMyInfo.m_sPlayRemainCnt.ToString() + "/" + Info.Statics.m_sHelDefMaxUserAttackCnt.ToString());
		if (textPlayCnt.text != strPlayCnt)
		{
			textPlayCnt.text = strPlayCnt;
		}
	}

	/// <summary>
	/// Returns null when the two areas share no link; GetImgs receives the pair in the caller's
	/// order.
	/// </summary>
	public List<Image> GetZoneLinkPtr(short idx1, short idx2)
	{
		int key = MakeZoneLinkKey( idx1, idx2);
		if (m_dicZoneLinkPtr.ContainsKey(key) == false) return null;
		return m_dicZoneLinkPtr[key].GetImgs( idx1, idx2 );
	}

	public void ChangeColZoneLinkPtr(short idx1, short idx2, Color col)
	{
        List<Image> list = GetZoneLinkPtr(idx1, idx2);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
            	list[i].color = col;
            }
        }
	}	

	protected override void Update()
	{
		base.Update();

		// RemainTime.Check gates a periodic resend of the list request.
		if (RemainTime.Check(RemainTime.EType.eRpeat_HeltantDefList))//! 정보 새로 고침
		{
			JNetClient.Obj.HeltantDefList_REQ();
		}

		_update_control();
		_update_time();
	}

	/// <summary>
	/// Input is honoured only while this is the only page, or while a loading page exists. A drag
	/// starts only when the pointer is over no UI object or is over rtWorld.
	/// </summary>
	private void _update_control() {
		bool fInputable = PageMgr.onlyRootPage || PageLoading.obj != null;
		if (inDrag) {
			if (Input.GetMouseButton(0) && fInputable) {
				speedRatePrevPrev = speedRatePrev;
				speedRatePrev = speedRate;
				// Horizontal drag is inverted, so moving the mouse left scrolls the view right;
				// both axes use rate units per second.
				speedRate.x = (posMouse.x - Input.mousePosition.x) / rateScr.x / Time.unscaledDeltaTime;
				speedRate.y = (Input.mousePosition.y - posMouse.y) / rateScr.y / Time.unscaledDeltaTime;
				posMouse = Input.mousePosition;
			}
			else {
				// The fling uses the average of the two earlier frame speeds instead of the
				// release frame's speed.
				speedRate = (speedRatePrevPrev + speedRatePrev) * 0.5f;
				inDrag = false;
			}
		}
		else {
			if (Input.GetMouseButtonDown(0) && fInputable) {
				if (!Info.IsPointerOverGameObject() || Info.IsPointerOverGameObject(rtWorld)) {
					inDrag = true;
					posMouse = Input.mousePosition;
				}
			}
		}

		if (!inDrag) {
			// Out-of-range rates move 20 × dt of the gap per frame toward the edge, and Min/Max
			// stop them from overshooting.
			if (camPosRate.x < MIN_FIELD_RATE) {
				camPosRate.x = Mathf.Min(MIN_FIELD_RATE, camPosRate.x + (MIN_FIELD_RATE - camPosRate.x) * Time.unscaledDeltaTime * 20f);
			}
			else if (camPosRate.x > MAX_FIELD_RATE) {
				camPosRate.x = Mathf.Max(MAX_FIELD_RATE, camPosRate.x + (MAX_FIELD_RATE - camPosRate.x) * Time.unscaledDeltaTime * 20f);
			}

			if (camPosRate.y < MIN_FIELD_RATE) {
				camPosRate.y = Mathf.Min(MIN_FIELD_RATE, camPosRate.y + (MIN_FIELD_RATE - camPosRate.y) * Time.unscaledDeltaTime * 20f);
			}
			else if (camPosRate.y > MAX_FIELD_RATE) {
				camPosRate.y = Mathf.Max(MAX_FIELD_RATE, camPosRate.y + (MAX_FIELD_RATE - camPosRate.y) * Time.unscaledDeltaTime * 20f);
			}
		}

		// Damping factor per frame; at 60 fps it is about 1 − 8/60 ≈ 0.867, and a dt of 1/8 s or
		// more stops motion at once.
		float rate = Mathf.Max(0f, 1f - Time.unscaledDeltaTime * 8f);
		camPosRate.x = Mathf.Clamp(camPosRate.x + speedRate.x * Time.unscaledDeltaTime, 0f, 1f);
		// Hitting either end of 0..1 zeroes that axis's speed, so inertia does not push against
		// the edge.
		if (camPosRate.x == 0f || camPosRate.x == 1f)
			speedRate.x = 0f;

		camPosRate.y = Mathf.Clamp(camPosRate.y + speedRate.y * Time.unscaledDeltaTime, 0f, 1f);
		if (camPosRate.y == 0f || camPosRate.y == 1f)
			speedRate.y = 0f;

		speedRate *= rate;

		float camPosX = posStart.x * (1f - camPosRate.x) + posEnd.x * camPosRate.x;
		float camPosY = posStart.y * (1f - camPosRate.y) + posEnd.y * camPosRate.y;
		RectTransform rtc = cam.transform as RectTransform; // 카메라
		rtc.anchoredPosition = new Vector2 (camPosX, camPosY);
	}

	private void _update_time()
	{
		// playCntCheck
		if (jMyInfo.m_sPlayRemainCnt < Info.Statics.m_sHelDefMaxUserAttackCnt)
		{
			// Adds the number of full refill loops elapsed since the last check, capped at the
			// maximum, and then updates the alarm flags.
			int nLoopCnt = RemainTime.GetLoop(RemainTime.EType.eLoop_HeltantDefPlayCnt);
			if (nLoopCnt > 0)
			{
				jMyInfo.m_sPlayRemainCnt = (short)Mathf.Min(jMyInfo.m_sPlayRemainCnt + nLoopCnt, Info.Statics.m_sHelDefMaxUserAttackCnt);
				RefreshHeltantDefAlarm( Info.isHeltantDefReward);
			}
			RefreshPlayCnt();
		}
		int nRemainTimePlay = RemainTime.Get(RemainTime.EType.eHeltantDefPlayRemainTime);

		if( nRemainTimePlay > 0 )
		{
			// The panel is hidden while the play period has time left. When it reaches zero, the
			// panel is shown once, together with the exit message and the popup closing; the
			// activeSelf check keeps that from repeating.
			if( objBlackPanel.activeSelf)
			{
				objBlackPanel.SetActive(false);
			}
		}
		else
		{
			if( objBlackPanel.activeSelf == false )
			{
				objBlackPanel.SetActive( true );
				PageMgr.AddSystemMessage("eFRET_HEL_DEF_EXIT");
				_all_close_popup();
			}
		}

		// Exactly zero shows UI1645; any other value is formatted by Info.TimeToString.
		string strPlayRemainTime = nRemainTimePlay == 0 ? STR.Get( "UI1645" ) : Info.TimeToString( nRemainTimePlay, 3, true);
		if (strPlayRemainTime != textPlayRemainTime.text)
		{
			textPlayRemainTime.text = strPlayRemainTime;
		}
	}

	/// <summary>
	/// Copies the link's dots into trMoveLineGroup in the auto-move colour, replacing any earlier
	/// copy.
	/// </summary>
	private void MakeCurMoveLine ( short sStartIdx, short sEndIdx)
	{
		ClearCurMoveLine();

		List<Image> list = obj.GetZoneLinkPtr(sStartIdx, sEndIdx);
		if (list == null || list.Count <= 0) return;

		for (int i = 0; i < list.Count; ++i)
		{
			RectTransform rt = list[i].rectTransform;
			GameObject objPtr = GameObject.Instantiate(PageHeltantDefence.obj.objZoneLinkPt);
			objPtr.name = "MoveLinePtr " + sStartIdx.ToString() + "->" + sEndIdx.ToString();
			RectTransform rtPtr = objPtr.transform as RectTransform;
			rtPtr.SetParent(PageHeltantDefence.obj.trMoveLineGroup);
			JUtil.InitTransform(rtPtr);
			rtPtr.pivot = rt.pivot;
			rtPtr.anchorMin = rt.anchorMin;
			rtPtr.anchorMax = rt.anchorMax;
			rtPtr.anchoredPosition = (Vector2)rt.anchoredPosition;
			Image img = rtPtr.GetComponent<Image>();
			img.color = LINK_AUTO_MOVE_COL;
			listMoveLinePt.Add(img);
		}
	}

	public void ClearCurMoveLine()
	{
		for ( int i = 0; i < listMoveLinePt.Count; ++i )
		{
			Destroy(listMoveLinePt[i].gameObject);
		}
		listMoveLinePt.Clear();
	}

	public bool CheckMoving()
	{
		return isMoving;
	}

	/// <summary>
	/// Lerps the icon between the two zones over m_sHelDefMoveCooltime seconds of
	/// timeSinceLevelLoad. With n dots, dot i is hidden once the rate passes (i + 1) / (n + 1); for
	/// three dots and a rate of 0.6, only the third dot is still shown. isMoving stays true until
	/// the move finishes.
	/// </summary>
	IEnumerator MoveMyPos(short sStartIdx, short sEndIdx) // 내 캐릭터 이동
	{
		isMoving = true;
		MakeCurMoveLine( sStartIdx, sEndIdx);
		// When the path finder is inactive, the glow moves at the start of the move.
		if( pathFinder.gameObject.activeSelf == false )
		{
			ShowGlowMyPos();
		}

		HeltantDefZone startZoneElt = FindZoneElt(sStartIdx);
		HeltantDefZone endZoneElt = FindZoneElt(sEndIdx);
		Vector2 startPos = (startZoneElt.transform as RectTransform).anchoredPosition;
		Vector2 endPos = (endZoneElt.transform as RectTransform).anchoredPosition;
		float timeToStart = Time.timeSinceLevelLoad;

		while(true) {
			float elapsed = Time.timeSinceLevelLoad - timeToStart;
			float rate = Mathf.Min(1f, elapsed / Info.Statics.m_sHelDefMoveCooltime);
			rtMyPos.anchoredPosition = Vector2.Lerp(startPos, endPos, rate);

			for (int i = 0; i < listMoveLinePt.Count; ++i)
			{
				if ( ( (float)( i + 1 ) / (float)(listMoveLinePt.Count + 1 )) > rate)
				{
					listMoveLinePt[i].gameObject.SetActive(true);
				}
				else
				{
					listMoveLinePt[i].gameObject.SetActive(false);
				}
			}


			if(rate >= 1f) {
				rtMyPos.anchoredPosition = endPos;
				break;
			}
			yield return null;
		}

		ClearCurMoveLine();
		isMoving = false;
    }

    /// <summary>
    /// Closes the message box, the area info popup and the party setup if any of them is open.
    /// </summary>
    private void _all_close_popup()
	{
		if ((bool)PageMsgBox.obj)
		{
			PageMgr.RemoveTop(PageMsgBox.obj);
		}
		if ((bool)PageHeltantDefDunInfo.obj)
		{
			PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);
		}
		if((bool)PageSetParty.obj)
		{
			PageMgr.RemoveTop(PageSetParty.obj);
		}
	}

	public void ShowGlowMyPos()
	{
		HeltantDefZone zoneElt = FindZoneElt(jMyInfo.m_sCurAreaIdx);
		zoneElt.ShowZoneGlow(pathFinder.rtZoneGlow);
	}

	/// <summary>
	/// When the user stood in this area, they are moved to the ally base first. The area is then
	/// reset to a non-user area in state 0 with no attack time. Since the current area has changed,
	/// RefreshInfo then either animates or snaps the icon to the base.
	/// </summary>
	public void ChangeEnemyStateArea(short sIdx)
	{
		if (jMyInfo.m_sCurAreaIdx == sIdx)
		{
			jMyInfo.m_sCurAreaIdx = Info.HeltantDef.m_sAllyBaseIdx;
			ShowGlowMyPos();
		}

		JHeltantDefAreaInfo areaInfo = FindAreaInfo(sIdx);
		if (areaInfo == null) return;

		areaInfo.m_bUserArea = false;
		areaInfo.m_byAreaState = 0;
		areaInfo.m_nAttackRemainTime = 0;
		RefreshInfo();
	}

	/// <summary>
	/// Raises the remaining defence count by one, capped at m_sMaxDefCnt. The zone is redrawn only
	/// when the value actually changed.
	/// </summary>
	public void EnemyRecovery(short sIdx)
	{

		JHeltantDefAreaInfo areaInfo = FindAreaInfo(sIdx);
		if (areaInfo == null) return;
		int nPrevDefRemainTime = areaInfo.m_sRemainDefCnt;
		areaInfo.m_sRemainDefCnt ++;
		if (areaInfo.m_sRemainDefCnt > areaInfo.m_sMaxDefCnt)
		{
			areaInfo.m_sRemainDefCnt = areaInfo.m_sMaxDefCnt;
		}
		if (nPrevDefRemainTime == areaInfo.m_sRemainDefCnt) return;

		if (m_dicHeltantDefZones.ContainsKey(areaInfo.m_sAreaIdx))
			m_dicHeltantDefZones[areaInfo.m_sAreaIdx].RefreshInfo(areaInfo);
	}

	/// <summary>
	/// A base of −1 means the user's current area. Returns true only when sCheckIdx is in the base
	/// area's neighbour list, and false when the base area is unknown.
	/// </summary>
	public bool CheckMoveIdx(short sCheckIdx, short sBaseIdx = -1)
	{
		if (sBaseIdx == -1)
		{
			sBaseIdx = jMyInfo.m_sCurAreaIdx;
		}

		JDictHeltantDefArea area = Info.HeltantDef.GetHeltantDefAreaInfo(sBaseIdx);
		if (area == null) return false;
		bool isBorderLine = false;

		for (int i = 0; i < area.m_listMoveAreaIdx.Count; i++)
		{

			if (sCheckIdx == area.m_listMoveAreaIdx[i])
			{
				isBorderLine = true;
				break;
			}
		}

		return isBorderLine;
	}

	/// <summary>
	/// Linear search returning the first entry with this index, or null.
	/// </summary>
	public JHeltantDefAreaInfo FindAreaInfo(short idx)
	{
		if (listAreaInfo.Count == 0) return null;

		for (int i = 0; i < listAreaInfo.Count; i++)
		{
			JHeltantDefAreaInfo info = listAreaInfo[i];
			if (info.m_sAreaIdx != idx) continue;

			return listAreaInfo[i];
		}
		return null;
	}

	public HeltantDefZone FindZoneElt(short idx)
	{
		if (m_dicHeltantDefZones.ContainsKey(idx) == false) { return null; }
		return m_dicHeltantDefZones[idx];
	}
	
	public void StartAutoMove( short end_idx)
	{
		this.pathFinder.Move(end_idx);
	}

	public void StopAutoMove()
	{
		this.pathFinder.Stop();
	}

	/// <summary>
	/// Measured from the user's current area.
	/// </summary>
	public int GetMovePathLength(short end_idx)
	{
		return this.pathFinder.GetPathLength(jMyInfo.m_sCurAreaIdx, end_idx);
	}

	/// <summary>
	/// War messages first have the Info.NO_HISTORY_PARSER marker removed. The marker found is
	/// UI2094, and sub begins one character before it. The area number runs from just after the
	/// marker to the first "]": with a 5-character marker and "]" at index 8, that is Substring(6,
	/// 2). The bracketed part is removed from the text shown, and strIdx must parse as a short.
	/// </summary>
	public void ShowChat(Info.ChatContent chat, bool is_war)
	{

		if( is_war == true)
		{
			chat.text = chat.text.Replace( Info.NO_HISTORY_PARSER, string.Empty);
		}

		string str = STR.Get("UI2094");
		int nStartIdx = chat.text.IndexOf(str); // ex ) "어드벤쳐 [12]" 라는 텍스트에서 "어드벤쳐 [" 을 찾는다
		if (nStartIdx == -1) return;
		string sub = chat.text.Substring(nStartIdx - 1);// 받은 텍스트에서 시작 인덱스 (nStartIndx) 를 이용하여 "12]" 까지 잘라낸다
		int nEndIdx = sub.IndexOf("]");
		if (nEndIdx == -1) return;
		string strIdx = sub.Substring(str.Length + 1, nEndIdx - str.Length - 1);
		string strParse = sub.Substring(0, nEndIdx + 1);
		string strMsg = chat.text.Replace(strParse, string.Empty);
		short sNum = short.Parse(strIdx);

		foreach (KeyValuePair<short, HeltantDefZone> kv in m_dicHeltantDefZones)
		{
			// Zones are matched by GetAreaNum, not by area index, and only the first match is
			// shown.
			if (kv.Value.GetAreaNum() != sNum) continue;
			kv.Value.ShowChatAlarm( chat.nick, strMsg, is_war);
			break;
		}
	}

	public void OpenDunInfo(short sAreaIdx)
	{
		// The info popup opens only for zones in state DEF_EMPTY. An existing popup is closed
		// first, so at most one is open.
		if (m_dicHeltantDefZones[sAreaIdx].GetState() != (int)eHELTANT_DEF_AREA_STATE.DEF_EMPTY)
		{
			return;
		}

		if ((bool)PageHeltantDefDunInfo.obj)
		{
			PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);
		}
		PageHeltantDefDunInfo popup = PageMgr.Add("PopupHeltantDefDunInfo") as PageHeltantDefDunInfo;
		popup.RefreshInfo(sAreaIdx);
		return;
	}

	public void BuyHeltantDefPlayCnt()
	{
		// Blocked at the maximum. Otherwise a confirm box is shown whose yes button carries the
		// command "finish_heltant_def_buy_play_cnt".
		if (jMyInfo.m_sPlayRemainCnt >= Info.Statics.m_sHelDefMaxUserAttackCnt )
		{
			PageMgr.AddSystemMessage("eFRET_BUY_COUNT_NOT_ENOUGH");
			return;
		}

		int nCheckCubic = Info.Statics.m_nHelDefCooltimeInitCubic;
		PageMsgBox popup = PageMgr.AddMsgBox();
		popup.SetTitle("UI0669");
		popup.SetText(STR.Get( "UI1971" , nCheckCubic.ToString()));
		popup.SetBtnYes("UI0003", "finish_heltant_def_buy_play_cnt");
		popup.SetBtnNo("UI0118", "nothing");
	}

	public void FinishHeltantDefBuyPlayCnt()
	{
		// Stops when the count is above the maximum or the cubic balance is below the cost.
		// Otherwise only the request is sent; no local value changes here.
		if (jMyInfo.m_sPlayRemainCnt > Info.Statics.m_sHelDefMaxUserAttackCnt)
		{
			PageMgr.AddSystemMessage("eFRET_BUY_COUNT_NOT_ENOUGH");
			return;
		}

		int nCheckCubic = Info.Statics.m_nHelDefCooltimeInitCubic;

		if ( Info.jAccountInfo.m_nCubic < nCheckCubic )
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}

		JNetClient.Obj.HeltantDefCooltimeInit_REQ();

	}

	/// <summary>
	/// 0 requests the reward list, 1 opens the reward info popup and 2 requests the ranking. Any
	/// other value does nothing.
	/// </summary>
	public void HeltantDefList( int nListType) // List Open
	{


		switch ((EListType)nListType)
		{
			case EListType.eRewardList :
				JNetClient.Obj.HeltantDefRewardList_REQ();
				break;
			case EListType.eRewardInfo :
				PageContentsRewardList popupContentsRewardList = PageMgr.Add("PopupContentsRewardList") as PageContentsRewardList;
				popupContentsRewardList.SetContentsReward(EContentType.eHeltantDef);
				break;
			case EListType.eRankList :
				JNetClient.Obj.HeltantDefRank_REQ();
				break;
			default:
				break;
		}
	}

	public void OpenPopupHelp()
	{
        PageMgr.AddHelp( JDict.EHelpType.eHeltantDef);
	}

	/// <summary>
	/// Static, so it can run without a page. The alarm is on when tickets are full or a reward
	/// exists.
	/// </summary>
	public static void RefreshHeltantDefAlarm( bool existReward)
	{
		Info.isHeltantDefReward = existReward;
		Info.isHeltantDefAlarm = jMyInfo.m_sPlayRemainCnt >= Info.Statics.m_sHelDefMaxUserAttackCnt ||
									existReward;
	}
    #endregion

    /// <summary>
    /// Vector2 is a struct, so callers get a copy and cannot move the camera through it.
    /// </summary>
    public Vector2 GetCamPosRate() { return camPosRate; }
}
