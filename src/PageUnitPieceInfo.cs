/// <summary>
/// Shows one unit's piece count, up to three transcendence slots and its awakening progress, and
/// turns the player's actions into network requests. Start and ChangeUnit both run RefreshUnitInfo
/// first, which loads the unit in Info.curSelViewUnitUID and closes the page if it can't be found;
/// the transcend and awaken displays are redrawn only when a unit remains. The public refresh
/// methods and CheckAfterAwakeCancel are re-entry points for redrawing or continuing an action.
/// Starting an awakening while another unit is being awakened sends a give-up request first and
/// sets _reserveStart so the start can be retried in CheckAfterAwakeCancel.
/// </summary>
public class PageUnitPieceInfo : PageTiny
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only by the instance it still points at, so
	/// destroying an older instance doesn't wipe a newer one's reference.
	/// </summary>
	public static PageUnitPieceInfo obj;

	public UnitSelectArrow unitSelectArrow;

	public UnityEngine.UI.Text txtUnitName;
	public UnityEngine.UI.Text txtAmount;

	DynamicSlot slotUnit;

	/// <summary>
	/// Three elements built in Awake from children EffectElt0 to EffectElt2 and filled in order by
	/// _refresh_transcend_info.
	/// </summary>
	TranscendEffElt[] transcendElts;

	public TextFit txtPieceVal;
	public TextFit txtAwakenVal;
	public UnityEngine.RectTransform rtPieceGauge, rtAwakenGauge;
	public UnityEngine.UI.Text txtCurAwakenUnit;

	public UnityEngine.GameObject objAwakenUnitPart;
	public UnityEngine.GameObject objShadowAwakenPart;
	public UnityEngine.GameObject objAwakenDonePart;

	public UnityEngine.GameObject objDescPart;
	public UnityEngine.UI.Image imgUnit;
	public System.Collections.Generic.List<AlarmIcon> listAwakenAlarm;

	public UnityEngine.UI.Text txtAwakenDesc;

	string m_curUnitName = string.Empty;
	JClass.JUnitInfo m_curUnit;
	/// <summary>
	/// Piece count cached by RefreshUnitInfo; OnLevelUpTranscend checks the required amount against
	/// this value.
	/// </summary>
	int m_nAmount;

	/// <summary>
	/// Marks a start requested while another awakening was in progress; CheckAfterAwakeCancel
	/// consumes it.
	/// </summary>
	bool _reserveStart;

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

	protected override void Awake()
	{
		base.Awake();
		slotUnit = Any.CHILD<DynamicSlot>(transform, "Board/LeftPanel/Info/SlotUnit");

		transcendElts = new TranscendEffElt[3];
		for (int i = 0; i < transcendElts.Length; i++)
		{
			UnityEngine.Transform board = Any.CHILD(transform, "Board/LeftPanel/EffectElt" + i.ToString());
			transcendElts[i] = new TranscendEffElt();
			transcendElts[i].SetTransform(board);
		}
	}

	// Use this for initialization.
	protected override void Start()
	{
		base.Start();
		RefreshUnitInfo();
		// RefreshUnitInfo leaves m_curUnit null and removes the page when the unit or its data is
		// missing; the later refreshes dereference it, so they are skipped.
		if (m_curUnit == null)
			return;
		_refresh_transcend_info();
		RefreshAwakenInfo();
	}

	public void ChangeUnit(bool bNext)
	{
		// The selection is moved by the unit list, then RefreshUnitInfo reads
		// Info.curSelViewUnitUID again.
		PageUnitList.obj.ChangeUnit(bNext, -1, Info.Unit.GetUnitMaxGrade());
		RefreshUnitInfo();
		if (m_curUnit == null)
			return;
		_refresh_transcend_info();
		RefreshAwakenInfo();
	}

	public void RefreshUnitInfo()
	{
		m_curUnit = Info.GetUnitInfo(Info.curSelViewUnitUID, false);
		if (m_curUnit == null)
		{
			PageMgr.RemoveTop(this);
			return;
		}

		var unitDic = Info.Unit.Get(m_curUnit.m_sUnitID);
		if (unitDic == null)
		{
			// Cleared as well so callers see the same null as when the unit itself is missing.
			m_curUnit = null;
			PageMgr.RemoveTop(this);
			return;
		}

		slotUnit.SetBtnEnable(false);
		slotUnit.SetUnitUID(m_curUnit.m_nUnitUID);

		m_curUnitName = unitDic.m_strName;
		txtUnitName.text = m_curUnitName + Info.GetGradeColor(Info.Unit.GetUnitPromotion(m_curUnit.m_byUpgStep), null, false);

		m_nAmount = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eUnitPiece, unitDic.m_sUnitID);
		txtAmount.text = STR.Get("UI0035", m_nAmount.ToString());
	}

	void _refresh_transcend_info()
	{
		int idx = 0;
		// Slots are filled in the dictionary's enumeration order, with the loop index as slot
		// number; entries past the third are ignored and, with fewer entries, the remaining slots
		// keep their old contents.
		foreach (var item in Info.Transcend.m_dictTranscendInfo.Values)
		{
			if (idx >= transcendElts.Length)
				break;
			transcendElts[idx].SetInfo((byte)idx, m_curUnit, item);
			++idx;
		}
	}

	internal void OnLevelUpTranscend(byte byIdx, int req_amount, byte lv)
	{
		// The max level is checked before the cached piece count; the request is sent only when
		// both checks pass.
		if (Info.Statics.m_sTranscendMaxLevel <= lv)
		{
			PageMgr.AddSystemMessage("UI0127");
			return;
		}

		if (req_amount > m_nAmount)
		{
			PageMgr.AddSystemMessage("UI0140");
			return;
		}

		FenviDex.JNetClient.Obj.Transcend_REQ(Info.curSelViewUnitUID, byIdx);
	}

	public void RefreshAwakenInfo()
	{
		// With tower content off, every awakening panel, the description and the portrait frame
		// are hidden and nothing else runs.
		if (Info.IsOnContent(JClass.ELimitContentType.eTower) == false)
		{
			objAwakenUnitPart.SetActive(false);
			objShadowAwakenPart.SetActive(false);
			objAwakenDonePart.SetActive(false);

			obj.objDescPart.SetActive(false);
			imgUnit.transform.parent.gameObject.SetActive(false);

			return;
		}

		// Exactly one of the three panels ends up active: done when awakened; otherwise the
		// progress panel if this unit is the one being awakened, or the shadow panel if another
		// unit or none (-1) is recorded.
		objAwakenUnitPart.SetActive(!m_curUnit.isAwaken && m_curUnit.m_sUnitID == (UtilSys.JShort)Info.jAccountInfo.m_sAwakenTryUnitID);
		objShadowAwakenPart.SetActive(!m_curUnit.isAwaken && m_curUnit.m_sUnitID != (UtilSys.JShort)Info.jAccountInfo.m_sAwakenTryUnitID);
		objAwakenDonePart.SetActive(m_curUnit.isAwaken);

		var unitInfo = Info.Unit.GetUnit(m_curUnit.m_sUnitID);

		txtAwakenDesc.text = STR.Get(unitInfo.isEpicHero ? "UI1988" : "UI1743") + "\n" + STR.Get("UI1989", Info.Unit.GetUnitAwakenBonusLv(1).ToString());
		// Each alarm receives this unit's ID before its visibility is rechecked.
		for (int i = 0; i < listAwakenAlarm.Count; i++)
		{
			listAwakenAlarm[i].param = m_curUnit.m_sUnitID;
			listAwakenAlarm[i].CheckVisible();
		}

		if (objAwakenUnitPart.activeSelf)
		{
			// Requirements are read for the next awaken grade, one above the current one.
			var nextDic = Info.Unit.GetUnitAwaken((byte)(m_curUnit.m_byAwakenGrade + 1));

			int piece_cnt = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eUnitPiece, Info.jAccountInfo.m_sAwakenTryUnitID);
			int stone_cnt = Info.GetConsumeItemCnt(JDict.EConsumeItemType.eAwakeStone);

			txtPieceVal.SetText(piece_cnt.ToString() + " / " + nextDic.m_nReqPieceCnt.ToString());
			txtAwakenVal.SetText(stone_cnt.ToString() + " / " + nextDic.m_nReqStoneCnt.ToString());
			// Bar width is the parent width times the fill ratio capped at 1; on a 200-wide
			// parent, 30 of 60 pieces gives 100 and 90 of 60 gives 200.
			float piece_w = ((UnityEngine.RectTransform)rtPieceGauge.parent).rect.width * UnityEngine.Mathf.Min(1f, ((float)piece_cnt / (int)nextDic.m_nReqPieceCnt));
			float stone_w = ((UnityEngine.RectTransform)rtAwakenGauge.parent).rect.width * UnityEngine.Mathf.Min(1f, ((float)stone_cnt / (int)nextDic.m_nReqStoneCnt));

			rtPieceGauge.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, piece_w);
			rtAwakenGauge.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, stone_w);
		}

		if (objShadowAwakenPart.activeSelf)
		{
			var info = Info.Unit.GetUnit(Info.jAccountInfo.m_sAwakenTryUnitID);
			if (info != null)
				txtCurAwakenUnit.text = STR.Get("UI1751", info.m_strName);
			else
				txtCurAwakenUnit.text = string.Empty;
		}

		var talkboxImg = Info.TalkBox.GetUnit(m_curUnit.m_sUnitID);
		imgUnit.sprite = ContainerSys.TexContainer.single.GetSprite(talkboxImg.m_strIcon + "_F");
		// Scales from a 1024-wide reference; with width 512 the rate is 0.5, so a full height of
		// 2048 becomes 1024 and an x offset of 200 becomes 100 + 100 = 200.
		float fRate = imgUnit.rectTransform.rect.width / 1024f;
		imgUnit.rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, talkboxImg.m_fFullImageHeight * fRate);
		imgUnit.rectTransform.anchoredPosition = UnityEngine.Vector3.right * (talkboxImg.m_fPosX * fRate + 100);
		// The portrait is dimmed to 0.25 alpha while the progress panel is shown, otherwise 0.8.
		imgUnit.color = new UnityEngine.Color(1f, 1f, 1f, objAwakenUnitPart.activeSelf ? 0.25f : 0.8f);
	}

	public void RefreshTranscendInfo(byte byIdx)
	{
		if (byIdx >= transcendElts.Length)
			return;

		// Plays the level-up effect on the slot's "back" child, then redraws every slot, the unit
		// info page if open, and this page's piece count.
		Any3D.AddGUIEffect(transcendElts[byIdx].m_rawIcon.transform.FindChild("back"), "LvUpSkill", "LvUp", 1f);

		_refresh_transcend_info();

		if (PageUnitInfo.obj)
			PageUnitInfo.obj.RefreshUnitInfo();

		RefreshUnitInfo();
	}

	public void OnAwakenStart()
	{
		var msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		msg_box.SetText(STR.Get("UI1760", m_curUnitName));
		// The yes button carries a command string holding the unit UID.
		msg_box.SetBtnYes("UI0004", "confirm_awake_start," + m_curUnit.m_nUnitUID.ToString());
		msg_box.SetBtnNo("UI0005", null);
	}

	public void ConfirmAwakeStart()
	{
		// -1 means no awakening is in progress; otherwise the current one is given up first and
		// the start is reserved.
		if (Info.jAccountInfo.m_sAwakenTryUnitID != -1)
		{
			_reserveStart = true;
			ConfirmAwakeCancel();
			return;
		}

		FenviDex.JNetClient.Obj.UnitAwakenStart_REQ(m_curUnit.m_nUnitUID);
	}

	public void CheckAfterAwakeCancel()
	{
		if (_reserveStart == false)
			return;

		// The flag is cleared before retrying; if an awakening is still recorded,
		// ConfirmAwakeStart sets it again and resends the give-up.
		_reserveStart = false;
		ConfirmAwakeStart();
	}

	public void ConfirmAwakeCancel()
	{
		var curGiveUp = Info.GetUnitInfoByID(Info.jAccountInfo.m_sAwakenTryUnitID);
		if (curGiveUp == null)
			return;

		FenviDex.JNetClient.Obj.UnitAwakenGiveup_REQ(curGiveUp.m_nUnitUID);
	}

	public void OnAwakenFinish()
	{
		int check_val = Info.Checker_UnitAwaken(m_curUnit.m_nUnitUID, false);

		// A positive check value is shown in the warning and confirmed via the finish_unit_awaken
		// command; zero or less shows nothing.
		if (check_val <= 0)
			return;

		string warn_str = STR.Get("UI1748", check_val.ToString());
		var msgBox = PageMgr.AddMsgBox();
		msgBox.SetTitle("UI1758");
		msgBox.SetText(warn_str);
		msgBox.SetBtnYes("UI0003", "finish_unit_awaken");
		msgBox.SetBtnNo("UI0118", string.Empty);
	}

	public void FinishAwakenFinish()
	{
		// Checked again, with true, right before the completion request.
		int check_val = Info.Checker_UnitAwaken(m_curUnit.m_nUnitUID, true);

		if (check_val <= 0)
			return;

		FenviDex.JNetClient.Obj.UnitAwakenComplete_REQ(m_curUnit.m_nUnitUID);
	}

	public override void UpdateFocus()
	{
		base.UpdateFocus();
		unitSelectArrow.UpdateFocus();
	}

	public void ShowGainPlace_UnitPiece()
	{
		Info.ShowGainPlace(m_curUnit.m_sUnitID, DynamicSlot.ESlotCategory.Unit);
	}

	public void ShowGainPlace_AwakenStone()
	{
		var consumeDics = Info.ConsumeItem.GetConsumeItemListByType(JDict.EConsumeItemType.eAwakeStone);
		// Only the first awaken stone entry is used; nothing opens when there is none.
		if (consumeDics.Count == 0)
			return;

		Info.ShowGainPlace(consumeDics[0].m_sConsumeItemID, DynamicSlot.ESlotCategory.ConsumeItem);
	}
}
