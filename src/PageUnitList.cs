using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// "PopupUnitList": the barracks, a list of the player's units (level, equipment) followed by the
/// units not owned yet, with the pieces collected toward each (UnitListElt rows). A row opens the
/// unit's info page; a full piece row summons the unit. The list order is also the order the
/// unit pages step through (ChangeUnit). As "PopupExpUnitList" (listType eExp) it lists the owned
/// units only, to feed them the bag's exp potion (Info.curSelPosionUID): a row pressed uses it.
/// </summary>
public class PageUnitList : PageTiny
{
	public class InfoSetUnitList
	{
		public bool bOnlyPiece;			// not owned: only its pieces are shown
		public DictUnitInfo jDict;
		public JUnitInfo jUnit;
		public int nReqPieceCnt;
		public int nCurPieceCnt;
	}

	const float ROW_GAP = 4f;

	public static PageUnitList obj;

	public ScrollRect scrollRect;
	public RectTransform rtScrollRect;
	public Text textRemainPotion;
	public UnitListElt.EUnitListType listType = UnitListElt.EUnitListType.eInven;

	PageUnitList m_prev;			// the list this one covers (the barracks under the exp list)

	List<InfoSetUnitList> listInfo = new List<InfoSetUnitList>();
	Dictionary<short, UnitListElt> dicElt = new Dictionary<short, UnitListElt>();

	protected override void Awake()
	{
		m_prev = obj;
		obj = this;
		base.Awake();
		if (textRemainPotion != null)
			textRemainPotion.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
		SetUnitList();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = m_prev;
	}

	void _make_info_list()
	{
		listInfo.Clear();

		List<JUnitInfo> owned = new List<JUnitInfo>(Info.jAccountInfo.m_dictUnit.Values);
		owned.Sort(delegate (JUnitInfo x, JUnitInfo y)
		{
			int lx = Info.Unit.GetUnitLv(x.m_nUnitExp);
			int ly = Info.Unit.GetUnitLv(y.m_nUnitExp);
			if (lx != ly) return ly.CompareTo(lx);
			if (x.m_byUpgStep != y.m_byUpgStep) return ((byte)y.m_byUpgStep).CompareTo((byte)x.m_byUpgStep);
			if (x.m_byUnitGrade != y.m_byUnitGrade) return ((byte)y.m_byUnitGrade).CompareTo((byte)x.m_byUnitGrade);
			return ((short)x.m_sUnitID).CompareTo((short)y.m_sUnitID);
		});
		foreach (JUnitInfo unit in owned)
		{
			DictUnitInfo dict = Info.Unit.GetUnit((short)unit.m_sUnitID);
			if (dict == null)
				continue;
			InfoSetUnitList info = new InfoSetUnitList();
			info.jDict = dict;
			info.jUnit = unit;
			listInfo.Add(info);
		}

		// Heroes not owned yet follow, the nearest to summoning first.
		if (listType == UnitListElt.EUnitListType.eExp)
			return;
		List<InfoSetUnitList> pieces = new List<InfoSetUnitList>();
		foreach (DictUnitInfo dict in Info.Unit.GetAllList().Values)
		{
			if (!dict.isHero || Info.GetUnitInfoByID((short)dict.m_sUnitID) != null)
				continue;
			InfoSetUnitList info = new InfoSetUnitList();
			info.bOnlyPiece = true;
			info.jDict = dict;
			info.nCurPieceCnt = Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)dict.m_sUnitID);
			info.nReqPieceCnt = Mathf.Max(1, Info.GetUnitPieceCount_Max((byte)(dict.m_byCreateGrade - 1)));
			pieces.Add(info);
		}
		pieces.Sort(delegate (InfoSetUnitList x, InfoSetUnitList y)
		{
			float rx = (float)x.nCurPieceCnt / x.nReqPieceCnt;
			float ry = (float)y.nCurPieceCnt / y.nReqPieceCnt;
			if (rx != ry) return ry.CompareTo(rx);
			return ((short)x.jDict.m_sUnitID).CompareTo((short)y.jDict.m_sUnitID);
		});
		listInfo.AddRange(pieces);
	}

	/// <summary>Rebuilds the whole list; sSelUnitID is the unit shown on the info page, if any.</summary>
	public void SetUnitList(short sSelUnitID = -1)
	{
		_make_info_list();

		for (int i = 0; i < rtScrollRect.childCount; i++)
			Destroy(rtScrollRect.GetChild(i).gameObject);
		dicElt.Clear();

		float y = 0f;
		for (int i = 0; i < listInfo.Count; i++)
			y = _create_elt(i, listInfo[i], y);

		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y + ROW_GAP);
	}

	float _create_elt(int idx, InfoSetUnitList info, float y)
	{
		GameObject go = Instantiate(UIContainer.single.Get("UnitListElt")) as GameObject;
		go.name = "Elt" + idx.ToString("000");
		RectTransform rt = (RectTransform)go.transform;
		rt.SetParent(rtScrollRect);
		UtilSys.JUtil.InitTransform(rt);
		rt.anchorMin = new Vector2(0.5f, 1f);
		rt.anchorMax = new Vector2(0.5f, 1f);
		rt.anchoredPosition = new Vector2(0f, y - ROW_GAP - rt.rect.height * 0.5f);

		UnitListElt elt = go.GetComponent<UnitListElt>();
		elt.nEltIdx = idx;
		JConsumeItemInfo potion;
		if (listType == UnitListElt.EUnitListType.eExp && Info.jAccountInfo.m_dictComsumeItem.TryGetValue(Info.curSelPosionUID, out potion))
			elt.SetExpItemInfo(potion.m_sConsumeItemID, potion.m_nConsumeItemCnt);
		elt.SetInfo(info, listType);
		dicElt[(short)info.jDict.m_sUnitID] = elt;

		return y - ROW_GAP - rt.rect.height;
	}

	/// <summary>Redraws the row of one unit; a unit new to the list (just summoned) rebuilds the list.</summary>
	public void RefreshUnitElt(long nUnitUID)
	{
		JUnitInfo unit = Info.GetUnitInfo(nUnitUID);
		if (unit == null)
			return;

		int idx = listInfo.FindIndex(i => !i.bOnlyPiece && i.jUnit != null && i.jUnit.m_nUnitUID == nUnitUID);
		UnitListElt elt;
		if (idx == -1 || !dicElt.TryGetValue((short)unit.m_sUnitID, out elt))
		{
			SetUnitList();
			return;
		}

		listInfo[idx].jUnit = unit;
		RectTransform rtOld = (RectTransform)elt.transform;
		float y = rtOld.anchoredPosition.y + rtOld.rect.height * 0.5f + ROW_GAP;
		Destroy(elt.gameObject);
		_create_elt(idx, listInfo[idx], y);
	}

	public void ChangeUnitExpInfo(Dictionary<long, int> dicExp)
	{
		JConsumeItemInfo potion;
		foreach (KeyValuePair<long, int> exp in dicExp)
		{
			JUnitInfo unit = Info.GetUnitInfo(exp.Key);
			UnitListElt elt;
			// The exp list keeps its rows: the row counts the potions left and fills its gauge.
			if (listType == UnitListElt.EUnitListType.eExp && unit != null && dicElt.TryGetValue((short)unit.m_sUnitID, out elt)
				&& Info.jAccountInfo.m_dictComsumeItem.TryGetValue(Info.curSelPosionUID, out potion))
			{
				elt.SetExpItemInfo(potion.m_sConsumeItemID, potion.m_nConsumeItemCnt);
				elt.RefreshUnitExp(exp.Key, exp.Value);
			}
			else
				RefreshUnitElt(exp.Key);
		}
	}

	public void RefreshRemainPotion(int nRemainCnt)
	{
		if (textRemainPotion == null)
			return;
		textRemainPotion.gameObject.SetActive(true);
		textRemainPotion.text = STR.Get("UI0035", nRemainCnt.ToString());
	}

	/// <summary>
	/// Moves the unit shown on the unit pages to the next or previous owned unit of the list.
	/// minUpgStep and minGrade (-1 for none) skip units below that upgrade step or grade.
	/// </summary>
	public void ChangeUnit(bool bNext, int minUpgStep, int minGrade)
	{
		List<JUnitInfo> units = new List<JUnitInfo>();
		foreach (InfoSetUnitList info in listInfo)
		{
			if (info.bOnlyPiece || info.jUnit == null)
				continue;
			if (minUpgStep != -1 && (byte)info.jUnit.m_byUpgStep < minUpgStep)
				continue;
			if (minGrade != -1 && (byte)info.jUnit.m_byUnitGrade < minGrade)
				continue;
			units.Add(info.jUnit);
		}
		if (units.Count == 0)
			return;

		int cur = units.FindIndex(u => u.m_nUnitUID == Info.curSelViewUnitUID);
		int next = cur == -1 ? 0 : (cur + (bNext ? 1 : units.Count - 1)) % units.Count;

		Info.curSelViewUnitUID = units[next].m_nUnitUID;
		Info.curSelOnlyViewUnitID = -1;
	}
}
