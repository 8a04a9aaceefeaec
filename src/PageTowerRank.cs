/*
 * Paged tower ranking popup. Start sets the season title and the player's own rank row.
 * SetRankList resets to the first page. NextPage and PrevPage move start_idx by max_row_count,
 * then refresh the page label, the buttons and the rows.
 */
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageTowerRank : PageTiny {
	public static PageTowerRank	obj;

	public Text		txtTitle;
	public Text		txtPageIdx;

	public Button	btnNextPage;
	public Button	btnPrevPage;

	public RectTransform rtRankList;
	public Transform	trMyRank;

	private int	start_idx;
	/// <summary>
	/// Rows per page and also the page step.
	/// </summary>
	private int max_row_count = 10;

	private List<JTowerFloorRankInfo> m_rankList = new List<JTowerFloorRankInfo>();

	protected void OnEnable() {
		obj			= this;
	}
	
	protected override void OnDestroy() {	
		base.OnDestroy();
		if(obj == this)
			obj = null;
	}

	protected override void Start() {
		base.Start();
		txtTitle.text = STR.Get("UI1390", PageTower.seasonName);

		GameObject go	= (GameObject)GameObject.Instantiate(UIContainer.single.Get("TowerRankElt"));
		RectTransform rt = go.transform as RectTransform;
		rt.SetParent(trMyRank);
		UtilSys.JUtil.InitTransform(rt);
		rt.anchoredPosition = new Vector2(0f, 0f);
		TowerRankElt trElt = go.GetComponent<TowerRankElt>();
		trElt.SetInfo(PageTower.infoToday.m_jSeasonoinfo);
	}

	public void SetRankList(List<JTowerFloorRankInfo> rankList) {
		start_idx = 0;
		this.m_rankList = rankList;
		_RefreshList();
		_refresh_button_enable();
	}

	void _RefreshList() {
		// Rows on this page: 23 entries with start_idx 20 give 3; the clamp stops a negative
		// count.
		int nMaxRow = Mathf.Clamp(m_rankList.Count - start_idx, 0, max_row_count);
		for ( int i = 0 ; i < rtRankList.childCount ; i++ ) {
			Transform tr = rtRankList.GetChild(i);
			if(null != tr)
				GameObject.Destroy(tr.gameObject);
		}

		float y = 0f;
		for(int i=0; i<nMaxRow; ++i) {
			GameObject go = (GameObject)GameObject.Instantiate(UIContainer.single.Get("TowerRankElt"));
			RectTransform rt = go.transform as RectTransform;
			rt.SetParent(rtRankList);
			UtilSys.JUtil.InitTransform(rt);
			// Rows are spaced 1.05 heights apart; with height 40, row 0 sits at -5 and row 1 at
			// -47, and y ends one step below the last row.
			float poxY = -5f - rt.rect.height*i*1.05f;
			rt.anchoredPosition = new Vector2(0f, poxY);
			TowerRankElt trElt = go.GetComponent<TowerRankElt>();
			trElt.SetInfo(this.m_rankList[start_idx+i]);
			y = poxY - rt.rect.height*1.05f;
		}
		rtRankList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
	}

	void _refresh_button_enable() {
		int nStart = start_idx + 1;
		// With start_idx 10 the label reads 11 - 20, each number formatted through UI0474.
		txtPageIdx.text = STR.Get("UI0474", nStart.ToString()) + " - " + STR.Get("UI0474", (start_idx+max_row_count).ToString());

		// Next is enabled only while entries remain past this page: 23 entries at start_idx 10
		// give 20 < 23, at 20 give 30 < 23, false.
		Info.SetButtonEnable(btnNextPage, start_idx+max_row_count < m_rankList.Count, false);
		Info.SetButtonEnable(btnPrevPage, start_idx > 0, false);
	}

	public void NextPage() {
		start_idx += max_row_count;
		_refresh_button_enable();
		_RefreshList();
	}

	public void PrevPage()	{
		// Never goes below the first page.
		start_idx = Mathf.Max(0, start_idx-max_row_count);
		_refresh_button_enable();
		_RefreshList();
	}

	public void OnShowReward() {
		PageContentsRewardList page = (PageContentsRewardList)PageMgr.Add("PopupContentsRewardList");
		page.SetContentsReward(EContentType.eTower);
		
		// The reward list opens first, then this popup is removed.
		PageMgr.RemoveTop(this);
	}

}
