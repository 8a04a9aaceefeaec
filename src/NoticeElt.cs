/*
 * Shows one notice's category, title and date, and keeps the notice. On click it passes the
 * notice's title, contents and link fields to the open notice page, or does nothing when none is
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeElt : MonoBehaviour
{
	private JNoticeInfo m_infoNot;
	public Text category;
	public Text title;
	public Text date;
    public void SetInfo(JNoticeInfo infoNot)
	{
		m_infoNot = infoNot;
		category.text = infoNot.category;
		title.text = infoNot.title;
        date.text = infoNot.date;
	}
	public void OnClick()
	{
		if(PageNotice.obj == null) { return; }
		PageNotice.obj.ShowNoticeContents(m_infoNot.title, m_infoNot.contents, m_infoNot.contentsLink, m_infoNot.contentsLinkText);
	}
}
