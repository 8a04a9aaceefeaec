/*
 * A list row for one unit: face slot, name with grade color, and either a nine-slot equipment
 * strip (eInven) or an experience gauge (eExp). SetInfo removes the group the mode does not use,
 * and SetGroup fills the other from the account's unit data. In eExp mode, pressing the row starts
 * ChangeExp. A short tap uses one experience item, and holding keeps adding items faster and
 * faster, previewing the level through RefreshExp and AnimateGauge. On release it sends one
 * request with the total. A static flag lets only one row do this at a time.
 */
using UnityEngine;
using System.Collections;
using UtilSys;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using JClass;


// 리스트에 출력되는 유닛 정보 클래스
public class UnitListElt : UIBehaviour, IPointerDownHandler
{
	/// <summary>
	/// Picks which group SetInfo keeps: eExp keeps the gauge group, eInven keeps the equipment
	/// strip.
	/// </summary>
	public enum EUnitListType
	{
		eNone = 0,
		eExp,			// 경험치 주기
		eInven,			// 유닛 목록 확인
	}

	public int nEltIdx;

	Text	textName;
	Text	textInfo;
	Text	textUseCnt;
	Text	textMax;
	Image	gauge;
	Button	btnEvt;

	DynamicSlot slotFace;
	RectTransform rtItemGroup;
	RectTransform rtGaugeGroup;
	readonly List<AlarmIcon> alarmIcons = new List<AlarmIcon>();

	/// <summary>
	/// RefreshExp compares this with the new level to know how many level-ups AnimateGauge must
	/// play.
	/// </summary>
	int nCurLv = 1;
	bool bNotEnough;
	bool bMaxLv;

	short sExpItemID;
	int nExpItemExp;
	/// <summary>
	/// Items held. The items still available are this minus nExpItemUseCnt.
	/// </summary>
	int nExpItemRemainCnt;
	/// <summary>
	/// Items chosen in the current press but not yet sent to the server.
	/// </summary>
	int nExpItemUseCnt;

	/// <summary>
	/// Gauge fill fraction, 0 to 1, that AnimateGauge settles on.
	/// </summary>
	float rateExpToTarget;

	/// <summary>
	/// Full gauge width, read once in SetGroup before the gauge is first resized. Every gauge width
	/// is this times a fraction.
	/// </summary>
	float gauge_max_size;

	/// <summary>
	/// ChangeExp sets these while the row is held. Update then plays the use sound at most once per
	/// 0.42 seconds.
	/// </summary>
	bool bContinue;					// 사운드 재생이랑 경험치통 사용 로직 에뮬레이션.
	bool playSound;
	float timeToSound;

	EUnitListType eCurType;
	JUnitInfo jUnitInfo;
	PageUnitList.InfoSetUnitList set_info;
	/// <summary>
	/// Indexed by equipment slot index, so indices from the equip data must stay below 9.
	/// </summary>
	readonly DynamicSlot[] itemSlot = new DynamicSlot[9];

	/// <summary>
	/// Time of the last level-up effect, used to show at most one every 0.33 seconds.
	/// </summary>
	float effectTime;

	/// <summary>
	/// Static, so it is shared by every row. A row that starts ChangeExp while it is set quits at
	/// once.
	/// </summary>
	static bool expItemUsing; // 다른 유닛에 경험치 사용하는 걸 막기 위함
	public static bool IsExpItemUsing()
	{
		return expItemUsing;
	}

	protected override void Awake()
	{
		// 캐쉬
		btnEvt		= GetComponent<Button>();

		// 자식 컨트롤 캐시
		Smart.BeginSearch(this);
		
		// 자식 컨트롤 캐시
		slotFace	= Smart.CHILD<DynamicSlot>("DynamicSlot");
		// Child paths are resolved after Smart.BeginSearch(this) above.
		rtItemGroup = Smart.CHILD("ItemGroup") as RectTransform;
		rtGaugeGroup = Smart.CHILD("GaugeGroup") as RectTransform;
		textName	= Smart.CHILD<Text>("Name");
		textInfo	= Smart.CHILD<Text>("Info");
		textUseCnt	= Smart.CHILD<Text>("GaugeGroup/Cnt");
		textMax		= Smart.CHILD<Text>("GaugeGroup/Max");
		gauge		= Smart.CHILD<Image>("GaugeGroup/FrameGauge/Gauge");
		alarmIcons.AddRange(GetComponentsInChildren<AlarmIcon>());

		InitSlot();
	}

	void InitSlot()
	{
		textName.text = string.Empty;
		textInfo.text = string.Empty;

		textUseCnt.gameObject.SetActive(false);
		textMax.gameObject.SetActive(false);
	}

	// 경험치 아이템
	public void SetExpItemInfo( short expItemID, int expItemCount )
	{
		sExpItemID			= expItemID;
		nExpItemRemainCnt	= expItemCount;
		
		nExpItemUseCnt		= 0;
		// Zero or a negative count counts as out of items.
		bNotEnough			= ( nExpItemRemainCnt <= 0 );
		
		nExpItemExp			= Info.ConsumeItem.GetConsumeValue(sExpItemID);
	}

	public void SetInfo( PageUnitList.InfoSetUnitList info, EUnitListType eType )
	{
		if (info == null)
			return;

		eCurType = eType;
		set_info = info;
		
		// 페이스ICON 갱신
		slotFace.SetBtnEnable(false);
		slotFace.slotType = DynamicSlot.ESlotType.UnitInven;

		// 이름 및 보유 파편 갱신
		if (info.bOnlyPiece)
		{
			// The unit is not owned: the face is set by unit ID and the equipment strip is
			// removed.
			slotFace.SetUnitID((short)info.jDict.m_sUnitID, 0, 0);
			Destroy(rtItemGroup.gameObject);
		}
		else
		{
			slotFace.SetUnitUID(info.jUnit.m_nUnitUID);
			// 각성전투용 유닛의 경우 각성! text 표시
			if (info.jUnit.m_sUnitID == Info.jAccountInfo.m_sAwakenTryUnitID)
				slotFace.SetAwakenTryUnitStr();

			if (eType == EUnitListType.eInven)
			{
				Destroy(rtGaugeGroup.gameObject);
				rtGaugeGroup = null;
			}
			else if (eType == EUnitListType.eExp)
			{
				Destroy(rtItemGroup.gameObject);
				rtItemGroup = null;
			}

			// Only an owned eInven row still has the strip here. Nine 52x52 slots are laid left to
			// right with a 2-unit gap, so slot 3 sits at x = (52 + 2) * 3 = 162.
			if (rtItemGroup)
			{
				// Make an Array
				for (int i = 0; i < itemSlot.Length; ++i)
				{
					GameObject go = Instantiate(UIContainer.single.Get("EquipItemSlot_Mini"));
					go.name = "Item" + i.ToString();
					var rt = go.transform as RectTransform;

					// 트랜스폼 설정
					rt.SetParent(rtItemGroup);
					rt.InitTransform();

					// 초기 셋팅
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 52f);
					rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 52f);

					// 위치
					float posx = (rt.rect.width + 2f) * i;
					rt.pivot		= new Vector2(0f, 0f);
					rt.anchorMin	= Vector2.zero;
					rt.anchorMax	= Vector2.zero;
					rt.anchoredPosition = new Vector2(posx, 0f);

					DynamicSlot slot = go.GetComponent<DynamicSlot>();
					slot.slotType = DynamicSlot.ESlotType.EquipItemList;
					slot.SetBtnEnable(false);
					itemSlot[i] = slot;
				}
			}
		}
		slotFace.DestroyGarbageChild();

		if (info.jUnit != null)
		{
			textName.text = info.jDict.m_strName + Info.GetGradeColor( Info.Unit.GetUnitPromotion( (byte)info.jUnit.m_byUpgStep) );
		}
		else
		{
			textName.text = info.jDict.m_strName;
		}

		SetGroup();

		for (int i = 0; i < alarmIcons.Count; i++)
		{
			alarmIcons[i].param = (short)info.jDict.m_sUnitID;
			alarmIcons[i].gameObject.SetActive(eType == EUnitListType.eInven);
		}
	}

	// 그룹 설정
	void SetGroup()
	{
		// 게이지화면 최대치
		if (gauge_max_size <= 0f)
			gauge_max_size = gauge.rectTransform.rect.width;

		// 활성화 설정
		if (!set_info.bOnlyPiece && rtItemGroup	!= null)	rtItemGroup.gameObject.SetActive(eCurType == EUnitListType.eInven);
		// The gauge shows in eExp mode, or as piece progress for an unowned unit.
		if (rtGaugeGroup != null)								rtGaugeGroup.gameObject.SetActive(eCurType == EUnitListType.eExp || set_info.bOnlyPiece);
			
		// 유닛 보유 중이면 레벨 적용
		foreach( JUnitInfo ji in Info.jAccountInfo.m_dictUnit.Values )
		{
			// Keeps the last owned unit with this ID. If none matches, jUnitInfo keeps its earlier
			// value.
			if (ji.m_sUnitID != set_info.jDict.m_sUnitID)
				continue;

			jUnitInfo = ji;
		}

		switch( eCurType )
		{
		// 경험치 주기
		case EUnitListType.eExp:
			nCurLv = Info.Unit.GetUnitLv( (int)jUnitInfo.m_nUnitExp );
			textInfo.text = STR.Get("UI0135", nCurLv.ToString());

			// The level's range runs from GetUnitMaxExp(level - 1) to GetUnitMaxExp(level). For
			// example, with 100 and 250 and 175 exp, the fill is (175 - 100) / (150 - 1) ≈ 0.50.
			int nLvMinExp = Info.Unit.GetUnitMaxExp(nCurLv - 1);
			int nLvUpExp = Info.Unit.GetUnitMaxExp(nCurLv) - nLvMinExp;
			int nTargetExp = (int)jUnitInfo.m_nUnitExp - nLvMinExp;
			float ratePercent = Mathf.Max(0f, nTargetExp / (float)(nLvUpExp-1));
			gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, ratePercent * gauge_max_size );
			
			bNotEnough = ( nExpItemRemainCnt - nExpItemUseCnt ) <= 0;
			int nMaxExp = Info.Unit.GetUnitMaxExp(Info.accountLv);
			// The cap depends on the account level, not on the unit.
			bMaxLv = ( (int)jUnitInfo.m_nUnitExp >= ( nMaxExp - 1 ) );

			textMax.gameObject.SetActive(bMaxLv);
			break;
		
		// 유닛 목록
		case EUnitListType.eInven:
			if (set_info.bOnlyPiece)
			{
				// For example, 3 of 10 pieces gives a 0.3 fill and "3/10". At or above the
				// required count, the gauge is full and a click summons the unit instead of
				// opening the detail view.
				float rate_piece = Mathf.Max( 0f, (float)set_info.nCurPieceCnt / set_info.nReqPieceCnt );
				string text = set_info.nCurPieceCnt.ToString() + "/" + set_info.nReqPieceCnt.ToString();

				if (set_info.nCurPieceCnt >= set_info.nReqPieceCnt)
				{
					rate_piece = 1f;
					text = STR.Get("UI0048");
					btnEvt.onClick.AddListener(()=>UnitSummon());
				}
				else
				{
					btnEvt.onClick.AddListener(()=>ViewOnlyDetail());
				}

				gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rate_piece * gauge_max_size );
				textInfo.text = text;

				slotFace.SetAllGray();
			}
			else
			{
				btnEvt.onClick.AddListener(()=>ViewDetail());

				nCurLv = Info.Unit.GetUnitLv( (int)jUnitInfo.m_nUnitExp );
				textInfo.text = STR.Get("UI0135", nCurLv.ToString() );

				var dict = Info.Item.GetEquipInfo((short)jUnitInfo.m_sUnitID);

				// 가이드가 되는 비어있는 장비들
				foreach (var jinfo in dict.Values)
				{
					// Empty guide slots are filled first, so the equipped items below overwrite
					// the same indices.
					byte idx = jinfo.m_byEquipIdx;
					itemSlot[idx].SetEquipItemDict(jinfo);
				}

				// 유닛이 장착하고 있는 아이템을 무지개로
				foreach (var jinfo in jUnitInfo.m_dictEquipment.Values)
				{
					byte idx = (byte)jinfo.m_byIdx;
					itemSlot[idx].SetEquipItemInfo( jinfo, jUnitInfo.m_nUnitUID, false, true, false);
				}
			}

			textMax.gameObject.SetActive(false);
			break;
		}
	}

	void Update()
	{
		if(!bContinue)
			return;

		if (!playSound)
			return;

		float time = Time.unscaledTime - timeToSound;
		// Plays one sound per 0.42 seconds of a held press, then waits for ChangeExp to request
		// another.
		if (time > 0.42f)
		{
			ContainerSys.SoundContainer.single.Play("UsePotion");
			playSound = false;
			timeToSound = Time.unscaledTime;
		}
	}


	/// <summary>
	/// Started by OnPointerDown with the press time. Unscaled time keeps it working while the game
	/// is paused.
	/// </summary>
	IEnumerator ChangeExp(float timeToPressed)
	{
		if (eCurType != EUnitListType.eExp)
			yield break;
		
		if (jUnitInfo == null)
			yield break;

		if (expItemUsing)
			yield break;
		expItemUsing = true;

		timeToSound = timeToPressed;

		// The parent's height at press time. A scroll moves the parent, so that shift is used to
		// tell a scroll from a press.
		float rect_Y = transform.parent.localPosition.y;

		while (true)
		{
			// For the first 0.3 seconds, releasing uses exactly one item. Moving the parent more
			// than 30 units cancels with no use.
			float time = Time.unscaledTime - timeToPressed;

			// 일정시간 컨트롤 사용시 1회 사용
			if (time < 0.3f)
			{
				// 스크롤이 움직여 조작 취소
				if ( Mathf.Abs(rect_Y - transform.parent.localPosition.y) > 30f )
				{
					// Cleared before leaving, or every row would stay blocked.
					expItemUsing = false;
					yield break;
				}

				// 특정시간 컨트롤 시 1회 사용
				if (!Input.GetMouseButton(0))
				{
					// 경험치요청
					++nExpItemUseCnt;
					ContainerSys.SoundContainer.single.Play("UsePotion");
					break;
				}
				yield return null;
			}
			// 일정시간 이상 될 시 연타 시작
			else
			{
				if (!Input.GetMouseButton(0))
				{
					bContinue = false;
					break;
				}
				
				if (!textUseCnt.gameObject.activeSelf)
					textUseCnt.gameObject.SetActive(true);

				bContinue = true;
				playSound = true;
				// 사용량 갱신
				int count = Mathf.Clamp(Mathf.FloorToInt(time * 0.75f), 1, 10);
				nExpItemUseCnt = Mathf.Min(nExpItemUseCnt + count, nExpItemRemainCnt );
				textUseCnt.text = "+" + nExpItemUseCnt.ToString();
				
				// 경험치 갱신 및 머리 위 부스트 상태 보여줌
				int nExp = (int)jUnitInfo.m_nUnitExp + (nExpItemUseCnt * nExpItemExp);
				RefreshExp(nExp);

				// Stops adding once the items run out or the preview reaches the level cap.
				if (bNotEnough || bMaxLv)
					break;

				// 시작 후 점점 누르는 간격 좁혀짐 200 => 35
				float timeToWait = Mathf.Max(0f, 0.2f - Mathf.Pow(time * 0.025f, 0.6f) );
				yield return new WaitForSeconds(timeToWait);
			}
		}

		// After the loop, the counter is hidden and a single request carries the whole count. The
		// out-of-items message is shown if needed.
		textUseCnt.gameObject.SetActive(false);

		// 특정 조건 정산 후 경험치 부스트 실행
		if (nExpItemUseCnt > 0)
			FenviDex.JNetClient.Obj.UnitExpPotion_REQ(jUnitInfo.m_nUnitUID, sExpItemID, nExpItemUseCnt);

		// 보유중인 경험치 아이템 부족
		if (bNotEnough)
			PageMgr.AddSystemMessage( "UI0126", string.Empty, string.Empty, string.Empty );

		expItemUsing = false;
	}

	public void OnPointerDown(PointerEventData data)
	{
		// Only eExp rows react. A max-level row or a row with no items left only shows a message.
		if (eCurType != EUnitListType.eExp)
			return;

		// 최대레벨 보태봤자 이익 없음
		if (bMaxLv)
		{
			PageMgr.AddSystemMessage( "UI0127", string.Empty, string.Empty, string.Empty );
		}
		// 경험치 아이템 부족
		else if (( nExpItemRemainCnt - nExpItemUseCnt ) <= 0)
		{
			PageMgr.AddSystemMessage( "UI0126", string.Empty, string.Empty, string.Empty );
		}
		else
		{
			// 경험치 주기
			StartCoroutine(ChangeExp(Time.unscaledTime));
		}
	}

	// 유닛 상세보기 페이지로 넘어간다.
	void ViewDetail()
	{
		if (jUnitInfo == null)
			return;

		// -1 marks the other field, the unowned unit ID, as not in use.
		Info.curSelViewUnitUID =jUnitInfo.m_nUnitUID;
		Info.curSelOnlyViewUnitID = -1;
		PageMgr.Add("PopupUnitInfo");
	}

	void ViewOnlyDetail()
	{
		Info.curSelViewUnitUID = -1;
		Info.curSelOnlyViewUnitID = (short)set_info.jDict.m_sUnitID;
		PageMgr.Add("PopupUnitInfo");
	}

	// 유닛 소환
	void UnitSummon()
	{
		if (set_info.jDict.m_sUnitID == -1)
			return;

		FenviDex.JNetClient.Obj.UnitCreate_REQ( (short)set_info.jDict.m_sUnitID );
	}

//-----
	// 경험치 부스터 즉시 사용
	public void RefreshUnitExp( long nUnitUID, int nUnitExp )
	{
		// Called with the unit's new exp, so the pending count goes back to zero before the gauge
		// is redrawn.
		nExpItemUseCnt = 0;
		slotFace.SetUnitUID(nUnitUID);

		RefreshExp(nUnitExp);
	}

	// 경험치 리프레시
	void RefreshExp(int nExp)
	{
		// Reports the items still left to the page and sets the out-of-items flag from that count.
		int nRemainCnt = nExpItemRemainCnt - nExpItemUseCnt;

		// UI0126 : [보유중인 경험치 아이템을 모두 소모하였습니다]
		PageUnitList.obj.RefreshRemainPotion(nRemainCnt);
		bNotEnough = ( nRemainCnt <= 0 );

		// 경험치 갱신
		int nMaxExp = Info.Unit.GetUnitMaxExp(Info.accountLv) - 1;
		// Exp is held one below the cap. Reaching it sets bMaxLv and a full gauge.
		nExp = Mathf.Min(nExp, nMaxExp);

		int lastLevel = nCurLv;
		nCurLv = Info.Unit.GetUnitLv( nExp );

		if (nExp < nMaxExp)
		{
			int nLvMinExp = Info.Unit.GetUnitMaxExp(nCurLv - 1);
			int nLvUpExp = Info.Unit.GetUnitMaxExp(nCurLv) - nLvMinExp;
			int nTargetExp = nExp - nLvMinExp;
			// The denominator here is the level's full span.
			rateExpToTarget = Mathf.Max(0f, nTargetExp / (float)nLvUpExp);
		}
		else
		{
			// 최대레벨 도달
			bMaxLv = true;
			rateExpToTarget = 1f;
		}

		// The difference in level tells AnimateGauge how many times to fill and wrap the gauge.
		StartCoroutine(AnimateGauge(nCurLv - lastLevel));
		textInfo.text = STR.Get("UI0135", nCurLv.ToString());

		textMax.gameObject.SetActive(bMaxLv);
	}

	void BtnEvtEnable(bool bDisable)
	{
		if (bDisable)
		{
			var shine = transform.FindChild("Shine");

			if (shine)
				Destroy(shine.gameObject);
		}
	}

	/// <summary>
	/// For each level gained, the gauge grows each frame by deltaTime * (levels left + 2.5), a
	/// fraction of full width. When full it drops to zero and counts a level. Once no levels are
	/// left, it grows at 1.75 per second up to rateExpToTarget. If the gauge is already past the
	/// target, it snaps to it.
	/// </summary>
	IEnumerator AnimateGauge(int nChange)
	{
		int nTurnCnt = 0;

		while (true)
		{
			if (nChange > 0 && nChange > nTurnCnt)
			{
				float cur_size = gauge.rectTransform.rect.width / gauge_max_size;

				// 반복횟수에 따라 빠르게
				float rate = Mathf.Min( 1f, cur_size+(Time.deltaTime*(nChange-nTurnCnt + 2.5f)) );
				gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rate * gauge_max_size );

				// MAX에 도달하면
				if (rate >= 1f)
				{
					gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, 0f );
					++nTurnCnt;

					// Limits the level-up effect to one per 0.33 seconds when levels wrap quickly.
					if (effectTime + 0.33f < Time.realtimeSinceStartup)
					{
						slotFace.AddEffect("LvUpIcon", "LvUp");
						effectTime = Time.realtimeSinceStartup;
					}
				}
			}
			else
			{
				float cur_size = gauge.rectTransform.rect.width / gauge_max_size;
				float rate = Mathf.Min( rateExpToTarget, cur_size+(Time.deltaTime*1.75f) );
				gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rate * gauge_max_size );

				if (rate >= rateExpToTarget)
					break;
			}
			yield return null;
		}

		// Ensures the final width matches the target exactly.
		gauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rateExpToTarget * gauge_max_size );
	}

	public long GetUnitUID()
	{
		// -1 means no unit is bound to this row.
		if (jUnitInfo == null)
			return -1;

		return jUnitInfo.m_nUnitUID;
	}

	public int GetExpItemUseCount()
	{
		return nExpItemUseCnt;
	}
}
