using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JClass;
using JDict;
using FenviDex;

/// <summary>
/// Tower mode page. Static state (today info, current floor, helper HP cache, reserved floor)
/// outlives the page so it can be set before the page exists and read by other screens.
/// </summary>
public class PageTower : PageMgr
{
	public static PageTower obj;
	public	Text		m_txtSeason;			// 시즌이름
	public	Text		m_txtFlagFloor;			// 현재층
	private DynamicSlot	m_slot;					// 다이아몬드 UI
	public	Text		m_txtUserNick;			// 닉네임
	public TextFit		m_txtTowerPoint;		// 시즌 포인트
	public Text			m_txtTodayTopFloor;		// 일일 최대표
	public Button		m_btnOtherFloor;		// 다른 층 기록 보기
	public Image		m_imgFade;				// 층 올라가기 연출을 위한 Fade Image
	public UIColorAnim	m_aniFade;				// 층 이동간 연출
	public UIColorAnim	m_aniFadeFloor;			// 층 이동간 연출
	public UIColorAnim	m_aniFadeBeam;			// 층 이동간 연출
	RectTransform						m_rtTowerBuildingUI;	// Tower UI
	public TowerBuildingUI				m_uiTowerBuilding;		// Tower Building
	public GameObject					m_objFloorInfo;			// 현재 진행 층수의 정보
	public Text							m_txtFlr_Info;			// 층 정보
	public Text							m_txtFlr_BestScore;		// 층 최고 점수
	public Text							m_txtFlr_SweepPoint;	// 현재 층 스윕 보상
	public Button						m_btnFlrSweep;
	public Image						m_imgBtnFlrSweep;
	public Text							m_txtBtnFlrSweep;
	public Text							m_txtTowerMoney;		// 타워 릴레이 코어
	public GameObject					m_objShopInfo;			// 상점 이벤트
	public GameObject					m_objShopClose;			// 상점 이벤트.닫기버튼
	public Text							m_txtOpenCubic;			// 상자 가격
	public GameObject					m_objFree;				// 무료표시
	public Button						m_btnRewardBox;			// 상자 열기
	public Text							m_txtRewardText;		// 상자열기/초기화 텍스트
	public Button						m_btnShopOpen;			// 버프상점 Open 버튼
	public Text							m_txtSnRank;			// 시즌 최고 순위
	public Text							m_txtSnBestScore;		// 시즌 최고 점수
	public Text							m_txtSnTotalScore;		// 시즌 누적 점수
	public Text							m_txtSnTopFloor;		// 시즌 최고 층
	public RectTransform				m_rtSnGauge;			// 시즌 종료 남은 시간 사각형
	public Text							m_txtSnRemain;			// 시즌 종료 남은 시간 표시
	public Text							m_txtEnterRemain;		// 입장 남은 횟수
	public Text							m_txtEnterDesc;			// 입장에 관한 설명 텍스트
	public Button						m_btnEnter;				// 층 입장하기 버튼
	public Text							m_txtBtnEnter;			// 입장하기 버튼 텍스트
	public Button						m_btnBuyEnter;			// 입장횟수 구매 버튼
	/// <summary>
	/// Zero means "not yet placed": the next _SetCurFloor snaps the building to the floor instead
	/// of animating a climb. Static, so it survives the page being destroyed until InitForEnter
	/// resets it.
	/// </summary>
	static byte m_befFloor					= 0;	// 이전 층, 현재 타워가 몇층에 있는지 알기위해
	public bool isFadeMove;
	/// <summary>
	/// Floor height at the reference layout; Start scales it by the bottom image height over 512 to
	/// get m_moveY.
	/// </summary>
	float m_floorHeight_ori					= 112;	// 층의 원본 높이
	float m_posY_base						= -1;	// 동 이미지가 두 개임을 이용하여 위치 재배치를 위한 값
	float m_moveY							= -1;	// 층마다 올라가는 높이
	bool m_onMoving;							// 현재 이동중인지
	/// <summary>
	/// Target floor of a running multi-floor sweep; zero when no sweep is in progress. While
	/// curFloor is below it, input handlers return early.
	/// </summary>
	byte m_skipFloorTo;						// 소탕으로 최대로 얻을 수 있는 층
	bool onWaiting								// 소탕이나 이동 중이면 true
	{ get { return curFloor < m_skipFloorTo || m_onMoving; } }
	public byte skipFloorTo	{ get { return m_skipFloorTo; } }
	public static byte curFloor			// 현재 층		
	{ get { return m_infoFloor != null ? m_infoFloor.m_byFloor : (byte)0; } }
	public static byte nextFloor		// 다음 층
	{ get { return (byte)(curFloor+1); } }
	public static byte curEnterBuyCount	// 오늘 구매한 입장 횟수	
	{ get { return m_infoToday != null ? m_infoToday.m_byBuyEnterCnt : Info.Tower.maxBuyEnterCount; } }
	public static short seasonIdx 
	{ get { return m_infoToday != null ? m_infoToday.m_jSeasonoinfo.m_sSeasonIdx : (short)-1; } }
	public static string seasonName
	{ get { return STR.Get( "UI1353", (m_infoToday != null && m_infoToday.m_jSeasonoinfo != null && m_infoToday.m_jSeasonoinfo.m_sSeasonIdx > 0) ? m_infoToday.m_jSeasonoinfo.m_sSeasonIdx.ToString() : string.Empty ); } }

	static JTowerMyInfo m_infoToday;
	public static JTowerMyInfo infoToday										// 타워 정보
	{ get { return m_infoToday; }
		// Assigning a null value throws, since the helper dictionary is read before any null
		// check.
		set{
			m_infoToday = value;		// 오늘의 타워 정보
			// 도우미 정보 갱신
			var dict = m_infoToday.m_dictHelperInfo;
			// Keeps the helper HP cache in step with the server list: unemployed helpers are
			// dropped, newly employed ones added, and HP copied only when it differs so existing
			// entries keep their identity.
			foreach(var hi in dict.Values){
				if (hi.m_bIsEmploy == false) {
					m_dicHelperUnits.Remove(hi.m_nUnitUID);
					continue;
				}
				JUnitHPInfo hpinfo;
				if (!m_dicHelperUnits.TryGetValue(hi.m_nUnitUID, out hpinfo)) {
					hpinfo = Info.CreateTowerHPUnit(hi);
					m_dicHelperUnits.Add(hpinfo.m_nUnitUID, hpinfo);
				}
				if (hpinfo.m_fHP != hi.m_fHP)
					hpinfo.m_fHP = hi.m_fHP;
			}
		}  }
	/// <summary>
	/// With no page open it reserves the floor and loads the tower scene, where Start plays the
	/// reserve. While a sweep target is ahead it requests the next skip instead of animating, so a
	/// sweep advances one server round trip per floor.
	/// </summary>
	static void MoveToFloor()							// 다음 층으로 이동
	{
		if (obj == null) {
			ReserveFloor(m_infoFloor.m_byFloor);
			Info.EnterContentScene( EContentType.eTower );
		} else {
			if (curFloor < obj.skipFloorTo)
			{
				JNetClient.Obj.TowerSkip(curFloor, seasonIdx);
			}
			else
				obj.MoveFloorTo( m_infoFloor.m_byFloor );
		}
	}

	static JTowerFloorMyInfo m_infoFloor;
	public static JTowerFloorMyInfo infoCurFloor						// 현재 층의 정보
	{
		get { return m_infoFloor; }
		set { m_infoFloor = value; }
	}

	public static string enemyName
	{ get { 
			var dictFloor = Info.Tower.GetFloorInfo( curFloor );
			return dictFloor == null ? "Floor " + curFloor.ToString() + "F" : dictFloor.m_strFloorName;
		} }

	public static JScoreInfo floorTopScore
	{ get { return m_infoFloor.m_jTopScore; } }

	static Dictionary<long, JUnitHPInfo> m_dicHelperUnits = new Dictionary<long, JUnitHPInfo>();	// 도우미 유닛 정보
	public static JUnitHPInfo GetHelperUnitHPInfo(long unitUID)			// 도우미 유닛 정보 반환
	{
		if (m_dicHelperUnits == null)
			return null;
		JUnitHPInfo hpinfo;
		return m_dicHelperUnits.TryGetValue(unitUID, out hpinfo) ? hpinfo : null;
	}

	public static bool IsHelperUID(long unitUID)						// 도우미 UID?
	{
		return GetHelperUnitHPInfo(unitUID) != null;
	}

	/// <summary>
	/// Add throws if the UID is already cached, so this expects a helper not yet employed.
	/// </summary>
	public static void HelperEmploy(long unitUID)						// 도우미 고용
	{
		JTowerHelperInfo ji;
		if (m_infoToday.m_dictHelperInfo.TryGetValue(unitUID, out ji))
		{
			ji.m_bIsEmploy = true;
			var hpinfo = Info.CreateTowerHPUnit(ji);
			m_dicHelperUnits.Add(hpinfo.m_nUnitUID, hpinfo);
		}
	}

	public static void AddMsgBoxTowerHelperEmploy(long unituid)		// 타워 도우미 고용 메세지
	{
		JTowerHelperInfo ji;
		if (!m_infoToday.m_dictHelperInfo.TryGetValue(unituid, out ji))
			return;
		int nPrice = Info.Tower.GetHelperEmployPrice(ji);
		var unit = Info.Unit.GetUnit(ji.m_sUnitID);
		var msg = AddMsgBox();
		msg.SetTitle("UI0000");
		msg.SetText(STR.Get("UI1465", nPrice.ToString(), unit.m_strName));
		// The command string carries the UID and price, comma separated, for the Yes handler to
		// parse.
		msg.SetBtnYes("UI0004", "tower_hire_other_unit," + unituid + "," + nPrice);
		msg.SetBtnNo("UI0005", null);
	}

	public static JDictMagicEffectInfo GetTodayMagicEffect()	// 오늘의 버프 마법효과 정보
	{
		return Info.CreateTowerBuffEff(m_infoToday.m_listTodayBuff);
	}

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	/// <summary>
	/// Forces the next floor display to snap rather than animate.
	/// </summary>
	public static void InitForEnter()			// Enter 하면 타워 리로드 필요함
	{
		m_befFloor = 0;
	}

	protected override void Awake()
	{
		base.Awake();
		m_slot = Any.CHILD<DynamicSlot>( transform, "Board/UserSlot");
		if (m_slot)
		{
			m_slot.slotType = DynamicSlot.ESlotType.UnitIconOnly;
			m_slot.SetBtnEnable(false);
			m_txtUserNick.text = Info.jAccountInfo.m_strNick;
			m_slot.SetUnitID( Info.jAccountInfo.m_sUnitID, 0, 0);
		}
		else
			Debug.LogError("null reference exception m_slot is null");

		m_rtTowerBuildingUI = (RectTransform)m_uiTowerBuilding.transform;
	}

	protected override void Start()
	{
		base.Start();
		
		ContainerSys.MusicContainer.single.Play("the.sorcerer");

		// 512 is the reference height of the bottom image; e.g. a 256-high bottom gives scaleRate
		// 0.5 and m_moveY 56.
		float scaleRate = m_uiTowerBuilding.rtBottom.rect.height/512;
		m_posY_base = m_rtTowerBuildingUI.anchoredPosition.y;
		m_moveY = m_floorHeight_ori * scaleRate;

		_RefreshTodayInfo();
		_RefreshFloorMyInfo();

		if (m_infoToday != null)
			RefreshSeasonInfo();

		// m_floorTo is zero unless ReserveFloor ran, in which case _SetCurFloor returns at once.
		StartCoroutine(_SetCurFloor(m_floorTo));
	}

	Vector2 GetTowerPos( byte byFloor )
	{
		// Alternate floors sit at different x offsets so the building appears to zigzag.
		float posX = byFloor % 2 == 0 ? -528 : -480;

		// Above floor 8 the vertical slot cycles through 4..7 (floor 9 gives 5, floor 12 gives 4),
		// so the two repeating building images keep the offset bounded; after the decrement floor
		// 1 sits at the base.
		int nSinFloor = byFloor > 8 ? (byFloor % 4) + 4 : byFloor;
		--nSinFloor;

		float posY = m_posY_base - (m_moveY * nSinFloor);
		return new Vector2(posX, posY );
	}

	Vector2 GetTowerPosMove( byte curFloor, byte moveTo )
	{
		Vector2 nextFloor = GetTowerPos( moveTo );
		// Moves relative to the current position by the floor difference, not to the absolute
		// slot, so the tween climbs continuously before _RefreshTowerBuildingPos snaps to the
		// wrapped slot.
		float fMoveTo = m_rtTowerBuildingUI.anchoredPosition.y + ((curFloor-moveTo)*m_moveY) ;
		return new Vector2(nextFloor.x, fMoveTo );
	}

	static byte m_floorTo = 0;
	public static void ReserveFloor(byte floorTo)		// 가고자 하는 Floor를 배치
	{
		m_floorTo = floorTo;
	}

	public void MoveFloorTo(byte floorTo)						// 현재 층에서 입력받은 층으로 이동한다 (이미 진행하고 있는 층은 베이스 씬에서 처리)
	{
		StartCoroutine(_SetCurFloor(floorTo));
	}
	// 처음 들어왔을 때 기존 층으로 붙여주거나 올라갈 때의 연출
	IEnumerator _SetCurFloor( byte byCurFloor )
	{
		if (byCurFloor == 0)
			yield break;

		var dictFloor = Info.Tower.GetFloorInfo(byCurFloor);
		if (dictFloor == null)
		{
			JLog.FATAL("Invalid floor! " + byCurFloor.ToString());
			yield break;
		}
			
		// Jumping from the record list: fade to cover, then reset m_befFloor so the target is
		// snapped rather than climbed.
		if (isFadeMove) {
			if (PageTowerRecordList.obj != null)
				PageMgr.RemoveTop( PageTowerRecordList.obj );
			isFadeMove = false;
			m_aniFade.FadeIn(0.3f);
			m_befFloor = 0;
			yield return new WaitForSeconds(0.3f);
		}

		if (m_befFloor == 0)
		{
			m_befFloor = byCurFloor;
			RefreshUI();
			_RefreshTowerBuildingPos();
			m_aniFade.FadeOut(0.3f);
		}
		else
		{
			yield return StartCoroutine( _moveToNextFloor(byCurFloor) );
		}

		m_floorTo = 0; // 초기화
		// Clears the sweep target once the sweep reaches it, re-enabling input.
		if (curFloor == m_skipFloorTo) // 소탕을 끝냈다면 초기화
			m_skipFloorTo = 0;
	}

	public void	RefreshUI()											// 화면 새로고침
	{
		_RefreshFloorMyInfo();
		_RefreshTodayInfo();
		_RefreshFloorUI();
	}
	void _RefreshTowerBuildingPos()										// 타워 층 변화시 타워 위치 재배치
	{
		m_rtTowerBuildingUI.anchoredPosition = GetTowerPos(curFloor);
		m_uiTowerBuilding.SetFloor( curFloor );
	}
	void _RefreshFloorUI()												// 층 정보 UI 갱신
	{
		var dictFloor = Info.Tower.GetFloorInfo(curFloor);
		if (dictFloor == null)
		{
			JLog.FATAL("Invalid floor! " + curFloor.ToString());
			return;
		}

		m_txtFlagFloor.text = STR.Get( "UI0085", dictFloor.m_byFloor.ToString() );

		bool bShop = (dictFloor.m_eBattleType == JDict.ETwrFloorType.Shop);
		m_objShopInfo.SetActive(bShop);
		// Shop stays open only on the floor just after today's top floor; revisiting an earlier
		// shop floor shows it closed.
		m_objShopClose.SetActive(bShop && (curFloor != m_infoToday.m_byTodayTopFloor + 1));

		Info.SetButtonEnable(m_btnRewardBox, !m_objShopClose.activeSelf && m_infoFloor.m_byRewardOpenCnt < Info.Tower.maxBoxOpenCount, false);
		Info.SetButtonEnable(m_btnShopOpen, !m_objShopClose.activeSelf, false);
		m_txtRewardText.text = m_infoFloor.m_byRewardOpenCnt < Info.Tower.maxBoxOpenCount ? STR.Get( "UI1359" ) : STR.Get("UI1443");
		
		// The top floor gets its own label and the enter button is disabled there.
		m_txtBtnEnter.text = (curFloor == Info.Tower.maxFloor) ? STR.Get( "UI1434" ) : bShop ? STR.Get( "UI0989" ) : STR.Get( "UI1374" );

		Info.SetButtonEnable(m_btnEnter, curFloor != Info.Tower.maxFloor, false);

		_refresh_enter_button();
	}

	void _RefreshFloorMyInfo()											// 현재 층에 대한 나의 정보 갱신
	{
		if (m_infoFloor == null)
			return;

		// A floor can be swept once, and only after it has been scored.
		bool bSweepEnable = m_infoFloor.m_nTopScore > 0 && !m_infoFloor.m_bUseSkip;

		m_txtFlr_Info.text = STR.Get( "UI1354", m_infoFloor.m_byFloor.ToString() );

		m_txtFlr_BestScore.text = m_infoFloor.m_nTopScore > 0 ? STR.Get( "UI0434", m_infoFloor.m_nTopScore.ToString() ) : STR.Get( "UI1407" );
		m_txtFlr_SweepPoint.text = bSweepEnable ? STR.Get( "UI1356", Info.Tower.CalGetMoney( curFloor, m_infoFloor.m_nTopScore).ToString() ) :
			m_infoFloor.m_bUseSkip ? STR.Get( "UI1425" ) : STR.Get( "UI1409" );
		Info.SetButtonEnable(m_btnFlrSweep, bSweepEnable, false);
		m_imgBtnFlrSweep.sprite = ContainerSys.TexContainer.single.GetSprite( bSweepEnable ? "BtnNorBlue" : "BtnNorBlack" );
		m_txtBtnFlrSweep.text = bSweepEnable ? STR.Get("UI1485", _GetSkipFloorTo().ToString()) : STR.Get( "UI1408" );

		// The first box open is free; later opens show their price.
		m_objFree.SetActive(m_infoFloor.m_byRewardOpenCnt <= 0);
		m_txtOpenCubic.gameObject.SetActive( m_infoFloor.m_byRewardOpenCnt > 0 );
		m_txtOpenCubic.text = "X " + Info.Tower.GetBoxOpenPrice(m_infoFloor.m_byRewardOpenCnt);
	}

	public void RefreshTowerMoney()
	{
		if (m_infoToday == null)
			return;

		m_txtTowerMoney.text = "X " + m_infoToday.m_sTodayMoney;
	}


	void _RefreshTodayInfo()											// 오늘의 내 정보 갱신
	{
		if (m_infoToday == null)
			return;

		m_txtSeason.text = seasonName;		// 시즌 이름
		m_txtTowerPoint.SetText(STR.Get( "UI0434", m_infoToday.m_nTodayScore.ToString() ));		// 종합 점수
		m_txtEnterRemain.text = STR.Get( "UI1370", m_infoToday.m_sRemainEnterCnt.ToString() );	// 입장 남은 횟수
		m_txtTodayTopFloor.text = STR.Get( "UI1416", (m_infoToday.m_byTodayTopFloor+1).ToString());	// 금일 최대표

		RefreshTowerMoney();
		_refresh_enter_button();
	}

	void _refresh_enter_button()
	{
		var finfo = Info.Tower.GetFloorInfo( curFloor );
		bool is_shop = finfo == null || finfo.m_eBattleType == JDict.ETwrFloorType.Shop;

		if (m_infoToday.m_sRemainEnterCnt > 0 || is_shop) {
			// The time text is fixed, not read from server data.
			m_txtEnterDesc.text = STR.Get( "UI1371", "05:00"); // 5시 초기화
		}
		else {
			if (m_infoToday.m_byBuyEnterCnt < Info.Tower.maxBuyEnterCount) {
				int nRefreshPrice = Info.GetVIPRefreshPrice( ERefreshBuyType.eBuyTowerPlayCnt, -1 );
				m_txtEnterDesc.text = nRefreshPrice.ToString() + " " + STR.Get("UI1372");
			} else {
				m_txtEnterDesc.text = STR.Get("UI1373");
			}
		}

		m_btnBuyEnter.gameObject.SetActive(m_infoToday.m_sRemainEnterCnt <= 0 && !is_shop);
	}

	public void RefreshSeasonInfo()										// 현재 시즌 정보 갱신
	{
		m_txtSnRank.text = STR.Get("UI0431", m_infoToday.m_jSeasonoinfo.m_nBestRank.ToString());	// 타워 최고 순위
		m_txtSnBestScore.text = STR.Get("UI0434", m_infoToday.m_jSeasonoinfo.m_nBestScore.ToString());	// 최고 점수
		m_txtSnTotalScore.text = STR.Get("UI0434", m_infoToday.m_jSeasonoinfo.m_nTotalScore.ToString());	// 누적 점수
		m_txtSnTopFloor.text = STR.Get("UI0085", m_infoToday.m_jSeasonoinfo.m_byTopFloor.ToString());	// 최고 층

		// 시즌 종료 남은 시간 표시
		var tr = (RectTransform) m_rtSnGauge.parent;
		// Subtracts 6 from the parent width, presumably for the frame, before scaling.
		float total_width = tr.rect.width - 6;
		// Clamped to 0..1 so a remaining time above the season length or below zero keeps the
		// gauge within its frame.
		float upper = Mathf.Clamp( (float)m_infoToday.m_jSeasonoinfo.m_nSnRemainSec / (float)Info.Tower.totalSeasonSec, 0f, 1 );
		m_rtSnGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, total_width*upper);
		m_txtSnRemain.text = STR.Get("UI1368", Info.TimeToString(m_infoToday.m_jSeasonoinfo.m_nSnRemainSec, 2, true));
	}

	IEnumerator _moveToNextFloor(byte floorTo)						// 다음 층으로 이동
	{
		// Waits only one frame if a loading page is shown.
		if (PageLoading.obj != null)
		{
			yield return null;
		}

		// A second call while a climb is running is dropped.
		if (m_onMoving)
		{
			yield break;
		}
		m_onMoving = true;

		m_aniFadeFloor.FadeIn(0.3f);			// 각각
		m_aniFadeBeam.FadeOut(0.3f);			// 연출
		yield return new WaitForSeconds( 0.4f );// 때문

		Vector2 nextFloorPos = GetTowerPosMove(m_befFloor, floorTo);
		// Tween time grows with distance but is capped: 1 floor 0.5s, 3 or more floors 1.5s.
		float movTime = 0.5f * Mathf.Clamp(Mathf.Abs(floorTo-m_befFloor), 1, 3);
		
		TweenUIPosition twPos = m_rtTowerBuildingUI.gameObject.AddComponent<TweenUIPosition>();
		twPos.autoDestory = true;
		twPos.Add(new TweenPoint(nextFloorPos.x, nextFloorPos.y, movTime));
		twPos.algType = TweenUI.Alg.Slower;
		twPos.BeginTween();
		// FinishMove clears m_onMoving, which releases the wait loop below.
		twPos.next_function = FinishMove;

		while (m_onMoving)
		{
			yield return null;
		}
		
		RefreshUI();
		_RefreshTowerBuildingPos();
		m_aniFadeFloor.FadeOut(0.3f);
		yield return StartCoroutine(m_aniFadeFloor.OnChanging());
		
		m_aniFadeBeam.FadeIn(0.5f);
		yield return StartCoroutine(m_aniFadeBeam.OnChanging());
	}

	public void FinishMove()
	{
		m_onMoving = false;
		m_befFloor = curFloor;
		if (m_imgFade.color.a > 0)
			m_aniFade.FadeOut( 0.3f );
	}

	public static bool buffExist { get { return m_infoToday != null && m_infoToday.m_listTodayBuff != null && m_infoToday.m_listTodayBuff.Count > 0; } }

	// 시즌 최고 순위
	public void OnSeasonRank()									// 시즌 순위
	{
		if (onWaiting)
			return;
		JNetClient.Obj.TowerRank();
	}

	// 보물상자 열기
	public void OnOpenRewardBox()									// 층 보상 보기
	{
		if (onWaiting)
			return;

		// A count of exactly 1 asks for confirmation before the paid open; the check comes before
		// the limit test.
		if (m_infoFloor.m_byRewardOpenCnt == 1) {
			var msg = AddMsgBox();
			msg.SetTitle("UI0000");
			msg.SetText("UI1459");
			msg.SetBtnYes(STR.Get("UI0004"), "finish_tower_reward_open," + seasonIdx);
			msg.SetBtnNo(STR.Get("UI0005"), null);
			return;
		}

		if (m_infoFloor.m_byRewardOpenCnt >= Info.Tower.maxBoxOpenCount) {
			AddSystemMessage("UI1443", string.Empty, string.Empty, string.Empty);
			return;
		}

		JNetClient.Obj.TowerRewardOpen(seasonIdx);
	}

	// 버프 상점
	public void OnTowerShop()			// 버프 상점
	{
		if (onWaiting)
			return;
		JNetClient.Obj.TowerShopBuffList(seasonIdx);
	}

	byte _GetSkipFloorTo()
	{
		// Sweeps up to the next multiple of 5, but never beyond one past the season top floor.
		// E.g. curFloor 7, top floor 20: min(21, 10) = 10; top floor 8: min(9, 10) = 9.
		return (byte) Mathf.Min(m_infoToday.m_jSeasonoinfo.m_byTopFloor + 1,
			(byte) Mathf.FloorToInt((float) (curFloor / 5)) * 5 + 5);
	}
	// 층 소탕
	public void OnSweepFloor()			// 현재 층 소탕
	{
		if (onWaiting)
			return;

		// Floors above the season top floor have never been cleared and cannot be swept.
		if (curFloor > m_infoToday.m_jSeasonoinfo.m_byTopFloor)
		{
			AddSystemMessage(STR.Get("UI1013"), string.Empty, string.Empty, string.Empty);
			return;
		}
		// 5단계 단위로 최대층 + 1까지만 소탕을 할수 있습니다.
		m_skipFloorTo = _GetSkipFloorTo();
		JNetClient.Obj.TowerSkip(curFloor, seasonIdx);
	}

	// 타워 층 입장
	public void OnEnter()				// 타워 입장
	{
		if (onWaiting)
			return;

		var dictFloor = Info.Tower.GetFloorInfo(curFloor);
		if (dictFloor == null)
			return;

		if (dictFloor.m_eBattleType == JDict.ETwrFloorType.Shop) // 상점
		{
			// A shop floor requires at least one box open before moving on.
			if ( infoCurFloor.m_byRewardOpenCnt <= 0 ) // 상자를 안열었을 경우
			{
				var msg = PageMgr.AddMsgBox();
				msg.SetTitle("UI0000");			// 알림
				msg.SetConfirm("UI1445", null);
				return;
			}
			else if ( !m_objShopClose.activeSelf)
			{
				// 상점에서 아이탬을 안 사고 나갈 경우 확인 메세지
				var msg = PageMgr.AddMsgBox();
				msg.SetTitle("UI0000");					// 알림
				msg.SetText("UI1400");
				msg.SetBtnYes( STR.Get( "UI0004" ), "tower_next_floor"  );		// '확인'버튼 제어
				msg.SetBtnNo( STR.Get( "UI0005" ), null );		// '취소'버튼 제어
				return;
			}
			else
			{
				JNetClient.Obj.TowerFloorEnter( (byte)(nextFloor) );
			}
		}
		else	// 타워 전투?
		{
			PageMgr.Add("PopupTowerFloorInfo");
		}
	}

	// 타워 층 입장횟수 구매
	public void OnBuyEnterCount()		// 타워 입장 횟수 구매하기
	{
		var nRefreshPrice = Info.GetVIPRefreshPrice( ERefreshBuyType.eBuyTowerPlayCnt, -1 );

		var strBuyCnt = m_infoToday.m_byBuyEnterCnt + "/" + Info.Tower.maxBuyEnterCount;
		var msg = AddMsgBox();
		msg.SetTitle("UI0000");

		if (m_infoToday.m_byBuyEnterCnt >= Info.Tower.maxBuyEnterCount) {
			msg.SetConfirm(STR.Get("UI1414", Info.Tower.maxBuyEnterCount.ToString(), strBuyCnt), null);
			return;
		}

		msg.SetText( STR.Get( "UI1406", nRefreshPrice.ToString(), strBuyCnt ) );
		msg.SetBtnYes( STR.Get( "UI0004" ), "finish_buy_tower_enter_count" );		// '구매하기'버튼 제어
		msg.SetBtnNo( STR.Get( "UI0005" ), null );		// '취소'버튼 제어
	}

	// 다른 층 기록 보기
	public void OnOtherFloor()			// 다른 층 기록 보기
	{
		JNetClient.Obj.TowerMyAllRecord();
	}

	public void CallHelpPopup()
	{
		PageMgr.AddHelp(JDict.EHelpType.eTower);
	}
}
