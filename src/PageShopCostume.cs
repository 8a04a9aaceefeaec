/*
 * Runs the costume shop for one hero at a time. SetSellList stores the sale and read lists and
 * builds the sorted list of heroes that have costumes. It opens on the viewed unit's hero when it
 * has one, then RefreshCostumeList rebuilds the rows and previews the worn costume. Rows call back
 * into SelectCostume, BuyCostume and ReadLimitSellCostume. "prev" and "next" step through the
 * heroes with wrap-around.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// "PopupShopCostume": the costume shop, one hero at a time ("prev"/"next"), in 3D beside the list
/// of that hero's costumes on sale or owned (CostumeProductElt rows). A row previews its costume
/// on the model, buys it or puts it on. Limited sales not looked at yet carry a mark until read.
/// </summary>
public class PageShopCostume : PageWorldGUI
{
	public static PageShopCostume obj;

	public RectTransform rtCostumeList;
	[HideInInspector] public CostumeProductElt curPreview;

	Text textUnitName;

	List<JCostumeSellInfo> listSell = new List<JCostumeSellInfo>();
	/// <summary>
	/// Costume IDs of limited sales already looked at; ReadLimitSellCostume adds each ID once.
	/// </summary>
	List<short> listRead = new List<short>();
	List<short> listUnitID = new List<short>();
	List<CostumeProductElt> listElt = new List<CostumeProductElt>();
	/// <summary>
	/// Index into listUnitID; curUnitID reads the hero through it.
	/// </summary>
	int curUnitIdx;

	protected override void Awake()
	{
		obj = this;
		base.Awake();
		textUnitName = Any.CHILD<Text>(transform, "Board/UnitName");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
		// Turns the extra UI camera off on close unless offExtraUICam is set.
		if (!offExtraUICam)
			PageMgr.UseExtraUICam(false);
	}

	public void SetSellList(List<JCostumeSellInfo> sell, List<short> read)
	{
		// Null lists become empty ones, so Find, Exists and Contains below never get null.
		listSell = sell ?? new List<JCostumeSellInfo>();
		listRead = read ?? new List<short>();

		// The heroes that have costumes, the one on the unit page first.
		listUnitID.Clear();
		foreach (JDictCostumeInfo info in Info.Costume.m_dictCostumeInfo.Values)
			if (!listUnitID.Contains(info.m_sUnitID))
				listUnitID.Add(info.m_sUnitID);
		listUnitID.Sort();

		// Falls back to the first hero when the viewed unit is not owned or has no costumes.
		curUnitIdx = 0;
		JUnitInfo unit = Info.GetUnitInfo(Info.curSelViewUnitUID);
		if (unit != null && listUnitID.Contains((short)unit.m_sUnitID))
			curUnitIdx = listUnitID.IndexOf((short)unit.m_sUnitID);

		RefreshCostumeList();
	}

	/// <summary>
	/// -1 when no hero has a costume, which leaves the name empty and the list without rows.
	/// </summary>
	short curUnitID { get { return listUnitID.Count > 0 ? listUnitID[curUnitIdx] : (short)-1; } }

	public void RefreshCostumeList()
	{
		foreach (CostumeProductElt elt in listElt)
			Destroy(elt.gameObject);
		listElt.Clear();

		short unitID = curUnitID;
		DictUnitInfo dictUnit = Info.Unit.GetUnit(unitID);
		textUnitName.text = dictUnit != null ? dictUnit.m_strName : string.Empty;

		float y = 0f;
		foreach (short costumeID in Info.Costume.GetCostumeIDListByUnitID(unitID))
		{
			JDictCostumeInfo info = Info.Costume.GetCostumeInfo(costumeID);
			if (info == null)
				continue;
			JCostumeSellInfo sell = listSell.Find(s => s.m_sCostumeID == costumeID);
			bool have = Info.CheckHaveCostume(costumeID);
			// A costume gets a row only when it is on sale or owned; a sale entry takes precedence
			// over the owned display.
			if (sell == null && !have)
				continue;

			CostumeProductElt elt = _add_elt(ref y);
			if (sell != null)
				elt.SetCostumeInfo(sell);
			else
				elt.SetHaveCostumeInfo(info);
		}
		// y has gone negative by the total row height, so -y is the content height.
		rtCostumeList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);

		// The model starts in the costume the hero wears, or -1 when the hero is not owned.
		CostumePreview(unitID, _worn_costume(unitID));
	}

	CostumeProductElt _add_elt(ref float y)
	{
		GameObject go = Instantiate(UIContainer.single.Get("CostumeProductElt")) as GameObject;
		go.name = "Elt" + listElt.Count.ToString("00");
		RectTransform rt = (RectTransform)go.transform;
		rt.SetParent(rtCostumeList);
		UtilSys.JUtil.InitTransform(rt);
		rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 1f);
		// Anchored at the top centre and stacked downward with a 4-unit gap: rows 100 high sit at
		// -50 and -154, leaving y at -208.
		rt.anchoredPosition = new Vector2(0f, y - rt.rect.height * 0.5f);
		y -= rt.rect.height + 4f;
		CostumeProductElt elt = go.GetComponent<CostumeProductElt>();
		listElt.Add(elt);
		return elt;
	}

	static short _worn_costume(short unitID)
	{
		JUnitInfo unit = Info.GetUnitInfoByID(unitID);
		// -1 when the account has no unit of that hero.
		return unit != null ? (short)unit.m_sCostumeID : (short)-1;
	}

	public void SelectCostume(short unitID, short costumeID)
	{
		// A costume of another hero switches heroes first, so the rows being marked belong to it.
		if (listUnitID.Contains(unitID) && curUnitID != unitID)
		{
			curUnitIdx = listUnitID.IndexOf(unitID);
			RefreshCostumeList();
		}
		foreach (CostumeProductElt elt in listElt)
			elt.selectUI.SetActive(elt.GetCostumeID() == costumeID);
		CostumePreview(unitID, costumeID);
	}

	public void BuyCostume(short unitID, short costumeID)
	{
		// The rows are rebuilt because ownership just changed, then the bought costume is marked
		// and previewed.
		RefreshCostumeList();
		SelectCostume(unitID, costumeID);
	}

	public void CostumePreview(short unitID, short costumeID)
	{
		DictUnitInfo dictUnit = Info.Unit.GetUnit(unitID);
		if (dictUnit == null || world == null || world.worldGUI == null)
			return;
		JUnitInfo unit = Info.GetUnitInfoByID(unitID);
		world.worldGUI.SetUnit(dictUnit, unit != null ? (byte)unit.m_byUpgStep : (byte)0, true, costumeID);
	}

	public bool IsLimitSellReadByCostumeID(short costumeID)
	{
		return listRead.Contains(costumeID);
	}

	public void ReadLimitSellCostume(short costumeID)
	{
		// Added once only.
		if (!listRead.Contains(costumeID))
			listRead.Add(costumeID);
		foreach (CostumeProductElt elt in listElt)
			if (elt.GetCostumeID() == costumeID)
				elt.isAlarmLimitSell = false;

		// The costume mark of the menu goes out once no limited sale is left unread.
		bool unread = listSell.Exists(s => !s.m_bIsAlwaysSell && !listRead.Contains(s.m_sCostumeID) && !Info.CheckHaveCostume(s.m_sCostumeID));
		AlarmIcon.jAlarm.m_bAlramCostume = unread;
	}

	public override void ExcuteCommand(string cmd)
	{
		if ((cmd == "prev" || cmd == "next") && listUnitID.Count > 0)
		{
			// Adding count-1 steps back without going negative: with 5 heroes at index 0, "prev"
			// gives (0+4)%5 = 4.
			curUnitIdx = (curUnitIdx + (cmd == "next" ? 1 : listUnitID.Count - 1)) % listUnitID.Count;
			RefreshCostumeList();
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
