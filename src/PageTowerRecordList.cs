/*
 * Shows a paged list of tower floor records, ten rows at a time, as instantiated row elements
 * stacked under a list container. SetRankList stores the records, appends a placeholder row for
 * the floor the player is trying today if none exists, then builds the rows and updates the paging
 * buttons. NextPage and PrevPage move the shared start index and rebuild. The start index is
 * static, so every instance shares it and the page position carries over when the page is shown
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageTowerRecordList : PageTiny {
    public Text txtTitle;
    public Text txtPageIdx;
    public Button btnNextPage;
    public Button btnPrevPage;

    public RectTransform rtRecordList;

    static int start_idx = 0;
    int max_row_count = 10;
    List<JClass.JTowerFloorRecord> m_recordList = new List<JClass.JTowerFloorRecord>();

    /// <summary>
    /// Set on enable and cleared on destroy only if it still points at this instance, so a newer
    /// page is not unregistered by an older one.
    /// </summary>
    public static PageTowerRecordList obj = null;
    void OnEnable() {
        obj = this;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this) {
            obj = null;
        }
    }

    public void SetRankList(List<JClass.JTowerFloorRecord> recordList) {
        m_recordList = recordList;
        var nowTryFloor = (byte)(PageTower.infoToday.m_byTodayTopFloor + 1);
        // The placeholder is appended at the end of the list.
        var nowRec = m_recordList.Find(obj => obj.m_byFloor == nowTryFloor);
        if (nowRec == null) {
            m_recordList.Add(new JClass.JTowerFloorRecord(nowTryFloor));
        }
        _RefreshList();
        _refresh_button_enable();
    }

    void _RefreshList() {
        // For example, with 23 records and start_idx 20, this gives 3 rows; with start_idx past
        // the end, it gives 0.
        int eltCnt = Mathf.Clamp(m_recordList.Count - start_idx, 0, max_row_count); // 0 ~ 10개 생성함.

        for (int n = 0; n < rtRecordList.childCount; ++n) {
            var elt = rtRecordList.GetChild(n);
            if (elt != null) {
                Destroy(elt.gameObject);
            }
        }

        // Each row sits 1.05 row heights below the previous one, after a 5-unit top margin.
        float loc_y = 0f;
        for (int n = 0; n < eltCnt; ++n) {
            GameObject obj = (GameObject)Instantiate(UIContainer.single.Get("TowerRecordElt"));
            RectTransform rtObj = (RectTransform)obj.transform;
            rtObj.SetParent(rtRecordList);
            UtilSys.JUtil.InitTransform(rtObj);

            loc_y = -5f - rtObj.rect.height * n * 1.05f;
            rtObj.anchoredPosition = new Vector2(0f, loc_y);

            TowerRecordElt elt = obj.GetComponent<TowerRecordElt>();
            JClass.JTowerFloorRecord rec = m_recordList[start_idx + n];
            if (rec.m_byFloor == (PageTower.infoToday.m_byTodayTopFloor + 1)) {
                elt.SetNow(rec.m_byFloor);
            }
            else {
                elt.SetInfo(rec);
            }

            loc_y = loc_y - rtObj.rect.height * 1.05f;
        }
        // loc_y ends one row below the last row, so the content height is 5 + 1.05·h·rows: with h
        // = 100 and 3 rows, that is 320. With no rows, it is 0.
        rtRecordList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -loc_y);
    }

    void _refresh_button_enable() {
        int startVis = start_idx + 1;
        // The range always spans a full page, even when fewer records remain.
        txtPageIdx.text = STR.Get("UI0085", startVis.ToString()) + " - " + STR.Get("UI0085", (start_idx + max_row_count).ToString());
        Info.SetButtonEnable(btnNextPage, start_idx + max_row_count < m_recordList.Count, false);
        Info.SetButtonEnable(btnPrevPage, start_idx > 0, false);
    }

    public void NextPage() {
        // This is not clamped; it relies on the next button being disabled when no later records
        // exist.
        start_idx += max_row_count;
        _refresh_button_enable();
        _RefreshList();
    }

    public void PrevPage() {
        start_idx = Mathf.Max(0, start_idx - max_row_count);
        _refresh_button_enable();
        _RefreshList();
    }
}
