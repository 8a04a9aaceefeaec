/*
 * Fills a popup that ranks donations to one guild war buff. SendREQ asks the server for the donor
 * list. SetInfo takes the reply plus a guild-wide entry and sorts every entry by its value for
 * that buff. It then builds one row per entry, passes each row the largest donation, and sizes the
 * scroll content to fit the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;		// KeyValuePair
using System;							// Comparison

public class PageGuildWarBuffConfirm : PageTiny {
    public static PageGuildWarBuffConfirm obj;

    public Text			textTitle;
    public RectTransform rtScrollRect;
    public GameObject objWaiting;

    void OnEnable() { obj = this; }
    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
	protected override void Awake(){
        base.Awake();
	}

    //////////////////////////////////////////////////////////////////////////
    public void SendREQ( byte byBuffIdx ) {
        FenviDex.JNetClient.Obj.GWarDonateList_REQ(byBuffIdx);
    }
    public void SetInfo( byte byBuffIdx, List<JClass.JGWarDonateInfo> listGWarDonate, JClass.JGWarDonateInfo guildPoint ) {
        objWaiting.SetActive(false);
        JDict.JDictGuildWarBuffInfo buff = Info.Guild.GetGuildWarBuff(byBuffIdx);
        if( null == buff )
            return;

        // The guild entry is tagged with unit id -1 and appended to the caller's list, so it is
        // ranked among the member entries.
        guildPoint.m_sUnitID = -1;
		listGWarDonate.Add(guildPoint);

		listGWarDonate.Sort(delegate(JClass.JGWarDonateInfo x, JClass.JGWarDonateInfo y) {
			int xValue = x.GetValue(byBuffIdx);
			int yValue = y.GetValue(byBuffIdx);

			if( xValue > yValue )
				return -1;
			else
			if( xValue < yValue )
				return 1;

			return 0;
		});

        // Starts at 1, so every row gets a positive maximum even when all values are zero or
        // negative.
        int nMaxDonate = 1;
        for (int idx = 0; idx < listGWarDonate.Count; ++idx) {
            int nValue = listGWarDonate[idx].GetValue( byBuffIdx );
            if( nMaxDonate < nValue )
                nMaxDonate = nValue;
        }

        textTitle.text = STR.Get("UI0756") + " - " + buff.m_strName;

		// prefab칸 몇개를 만들어할까
		int nElement = Mathf.Max(7, listGWarDonate.Count);
		float fY = 0;
        for (int idx = 0; idx < nElement; ++idx) {
			GameObject obj = GameObject.Instantiate( UIContainer.single.Get("GuildWarBuffConfirmElt") );
			obj.name = "Elt" + idx.ToString();

			RectTransform rtElt = (RectTransform)obj.transform;
			rtElt.SetParent(rtScrollRect);
			UtilSys.JUtil.InitTransform(rtElt);
			rtElt.anchorMin = new Vector2(0.5f, 1.0f);
			rtElt.anchorMax = new Vector2(0.5f, 1.0f);

			// Rows stack downward from the top. With a 50-unit row height, row 0 is centred at -29
			// and row 6 at -329, and the final fY of -358 makes the content 358 tall.
			rtElt.anchoredPosition = new Vector2(0.0f, -(idx + 0.5f) * rtElt.rect.height - 4);
			fY = rtElt.anchoredPosition.y - rtElt.rect.height * 0.5f - 4;			// 아래출력 - elt 높이 반 - padding
			
			GuildWarBuffConfirmElt elt = obj.GetComponent<GuildWarBuffConfirmElt>();
			// Rows past the end of the list get null, so a short list still shows seven rows.
			if (idx >= listGWarDonate.Count)
                elt.SetInfo(byBuffIdx, nMaxDonate, null);
			else
                elt.SetInfo(byBuffIdx, nMaxDonate, listGWarDonate[idx]);
		}
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fY);
    }
    //////////////////////////////////////////////////////////////////////////
}
