/*
 * Popup that lists abyss explore rewards one row at a time. SetResult zeroes the totals, shows the
 * empty note when the list is empty, and starts RefreshList. RefreshList waits until no
 * PageWaiting instance is open, plus half a second. It then instantiates one row per reward,
 * places it below the previous row, grows the scroll content to fit, and adds to the running
 * totals.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class PageAbyssExploreResult : PageTiny
{    
    public static PageAbyssExploreResult obj;

	public TextFit txtTotalGold;
	public TextFit txtTotalAbyssPoiint;

	public GameObject objNoDesc;

	public ScrollRect scrollRect;
	public RectTransform rtScrollRect;

	public bool send_next = false;

	int m_nTotalAbyssPoint;
	int m_nTotalGold;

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

    public void SetResult(System.Collections.Generic.List<JClass.JAbyssRewardInfo> listAbyssRewardInfo)
    {
		m_nTotalAbyssPoint = 0;
		m_nTotalGold = 0;
		
		txtTotalGold.SetText(m_nTotalGold.ToString());
		txtTotalAbyssPoiint.SetText(m_nTotalAbyssPoint.ToString());

		objNoDesc.SetActive(listAbyssRewardInfo.Count <= 0);

		StartCoroutine(RefreshList(listAbyssRewardInfo));
    }

	IEnumerator RefreshList(System.Collections.Generic.List<JClass.JAbyssRewardInfo> listAbyssRewardInfo)
	{
		while (PageWaiting.obj != null)
			yield return null;

		// Rows begin appearing only after this delay.
		yield return new WaitForSeconds(0.5f);		

		float startY = 8f;
		float dist_y = -5f;
		float fScrollPosY = 0f;

		for (int i = 0; i < listAbyssRewardInfo.Count; ++i)
		{
			GameObject objElt = Instantiate(UIContainer.single.Get("AbyssExploreResultElt")) as GameObject;
			objElt.name = "Elt" + i.ToString("000");

			RectTransform rt = objElt.transform as RectTransform;

			rt.SetParent(rtScrollRect);
			UtilSys.JUtil.InitTransform(rt);

			AbyssExploreResultElt elt = objElt.GetComponent<AbyssExploreResultElt>();

			elt.Set(listAbyssRewardInfo[i]);
			
			// Rows stack downward from an 8-unit top margin with a 5-unit overlap. With a row
			// height of 50, row 0 centres at -33 and row 1 at -78.
			float y = -startY - i * (rt.rect.height + dist_y) - rt.rect.height / 2f;

			rt.anchorMin = new Vector2(0.5f, 1f);
			rt.anchorMax = new Vector2(0.5f, 1f);
			rt.anchoredPosition = new Vector2(0, y);

			// The content height runs down to the row's bottom plus margins: for row 0, -33 - 8 -
			// 25 - 8 gives -74, so the height becomes 74.
			fScrollPosY = rt.anchoredPosition.y - startY - (rt.rect.height / 2) - startY;

			rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fScrollPosY);
			// Keeps the view at the bottom so that the newest row is visible.
			scrollRect.verticalNormalizedPosition = 0f;

			m_nTotalAbyssPoint += listAbyssRewardInfo[i].m_nAbyssPoint;
			m_nTotalGold += listAbyssRewardInfo[i].m_nGold;

			txtTotalGold.SetText(m_nTotalGold.ToString());
			txtTotalAbyssPoiint.SetText(m_nTotalAbyssPoint.ToString());

			// Paces the reveal at about one row per 0.3 seconds, after a physics step.
			yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(0.3f);
		}
	}
}
