/*
 * Shows world raid rankings ten rows per page, plus a separate row for the player's own rank.
 * SetInfo stores the list, resets to the first page and fills both parts. NextPage and PrevPage
 * move start_idx by one page and rebuild the page label and rows. Row elements are destroyed and
 * recreated on every refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

public class PageWorldRaidRecordList : PageTiny {
	/// <summary>
	/// Zero-based index of the first ranking row on the current page.
	/// </summary>
	private int start_idx;
	private List<JWorldRaidRankInfo> listRank = new List<JWorldRaidRankInfo>();

	private const int MAX_ROW_COUNT = 10;

	public static PageWorldRaidRecordList obj;
	public Text txtPageIdx;
	public Button btnNextPage;
	public Button btnPrevPage;
	public Transform trMyRank;
	public RectTransform rtScrollRect;
	public ScrollRect scrollRect;
	public GameObject objEmptyMyRank;

	#region BASE
	void OnEnable() { obj = this; }
	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj == this) {
			obj = null;
		}
	}
	#endregion

	#region SET
	public void SetInfo(List<JWorldRaidRankInfo> listInfo, JWorldRaidRankInfo jMyInfo) {
		start_idx = 0;
		listRank = listInfo;

		_refresh_rank_page_btn_enable();
		_refresh_rank_list();

		// An account UID of -1 means the player has no rank, so the empty placeholder shows
		// instead of the own row. The rank is passed minus one because _set_elt_info displays rank
		// + 1.
		if(jMyInfo.m_nAccountUID != -1) {
			_set_elt_info(trMyRank, jMyInfo.m_nRank - 1, jMyInfo, false);
			if(PageRaid.obj) PageRaid.obj.RefreshWorldRaidRewardSlot(jMyInfo.m_nRank);
		}

		objEmptyMyRank.SetActive(jMyInfo.m_nAccountUID == -1);
		trMyRank.gameObject.SetActive(jMyInfo.m_nAccountUID != -1);
	}
	/// <summary>
	/// Fills one row by looking up children by name and skips any child that is missing. Total adds
	/// the two converted scores. The select marker lights up when the row's nickname matches the
	/// player's.
	/// </summary>
	void _set_elt_info(Transform rt, int rank, JWorldRaidRankInfo jRank, bool show_select = true) {
		Smart.BeginSearch(rt);
		Text r = Smart.CHILD<Text>("Rank");
		if(r) r.text = STR.Get("UI0474", (rank + 1).ToString());
		DynamicSlot slot = Smart.CHILD<DynamicSlot>("Slot");
		if(slot) {
			slot.SetBtnEnable(false);
			slot.SetUnitID(jRank.m_sLeaderUnitID);
			slot.Optimize();
		}
		int nLvl = Info.Account.GetAccountLv(jRank.m_nAccountExp);
		r = Smart.CHILD<Text>("Level");
		if(r) r.text = STR.Get("UI0135", nLvl.ToString());
		r = Smart.CHILD<Text>("Name");
		if(r) r.text = jRank.m_strNick;
		r = Smart.CHILD<Text>("PlayCnt");
		if(r) r.text = STR.Get("UI1798", jRank.m_sTotPlayCnt.ToString());
		r = Smart.CHILD<Text>("Damage");
		if(r) r.text = Info.ToWorldRaidScore(jRank.m_nDamage).ToString();
		r = Smart.CHILD<Text>("Donate");
		if(r) r.text = Info.ToWorldRaidScore(jRank.m_nDonate).ToString();
		r = Smart.CHILD<Text>("Total");
		if(r) r.text = (Info.ToWorldRaidScore(jRank.m_nDamage) + Info.ToWorldRaidScore(jRank.m_nDonate)).ToString();
		if(show_select) {
			GameObject objSelect = Smart.CHILD("Select").gameObject;
			if(objSelect) objSelect.SetActive(Info.jAccountInfo.m_strNick == jRank.m_strNick);
		}
	}
	void _refresh_rank_page_btn_enable() {
		int nStart = start_idx + 1;
		// The label spans start_idx+1 to start_idx+10, such as 11 ~ 20 on the second page, even
		// when fewer rows exist. Next is enabled only while entries remain past this page.
		txtPageIdx.text = STR.Get("UI0474", nStart.ToString()) + " ~ " + STR.Get("UI0474", (start_idx + MAX_ROW_COUNT).ToString());
		Info.SetButtonEnable(btnNextPage, start_idx + MAX_ROW_COUNT < listRank.Count, true);
		Info.SetButtonEnable(btnPrevPage, start_idx > 0, true);
	}
	void _refresh_rank_list() {
		int nCnt = Mathf.Clamp(listRank.Count - start_idx, 0, MAX_ROW_COUNT);
		// At least four rows are drawn; rows past the end of the list are disabled.
		nCnt = Mathf.Max(4, nCnt);
		for(int i = 0; i < rtScrollRect.childCount; i++) {
			if(rtScrollRect.GetChild(i) != null) Destroy(rtScrollRect.GetChild(i).gameObject);
		}
		float endPos = 0;
		for(int i = 0; i < nCnt; i++) {
			GameObject objElt = Instantiate(UIContainer.single.Get("WorldRaidRecordElt")) as GameObject;
			objElt.name = "WorldRaidRecordElt_" + i.ToString();

			RectTransform rtElt = (RectTransform)objElt.transform;
			rtElt.SetParent(rtScrollRect);
			UtilSys.JUtil.InitTransform(rtElt);

			rtElt.anchorMin = new Vector2(0.5f, 1);
			rtElt.anchorMax = new Vector2(0.5f, 1);
			// Rows stack downward from the top anchor with a 5-unit margin; with a height of 100,
			// row 0 centers at -55 and row 3 at -355.
			rtElt.anchoredPosition = new Vector2(0, -(rtElt.rect.height / 2) - (rtElt.rect.height * i) - 5);

			int rank = start_idx + i;
			if(rank < listRank.Count) {
				_set_elt_info(rtElt, rank, listRank[rank]);
			}
			else {
				Info.SetEnableElt(false, rtElt);
			}
			// After the last row, endPos is its bottom edge plus 10. For four rows of 100 it is
			// -395, and the content height becomes 405.
			endPos = (rtElt.anchoredPosition.y - rtElt.rect.height / 2) + 10;
		}
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -endPos + 10);
		// Scrolls back to the top after each rebuild.
		scrollRect.verticalNormalizedPosition = 1;
	}
	#endregion

	#region EVENT
	public void NextPage() {
		start_idx += MAX_ROW_COUNT;
		_refresh_rank_page_btn_enable();
		_refresh_rank_list();
	}
	public void PrevPage() {
		// Clamped at zero so going back never passes the first page.
		start_idx = Mathf.Max(0, start_idx - MAX_ROW_COUNT);
		_refresh_rank_page_btn_enable();
		_refresh_rank_list();
	}
	#endregion
}
