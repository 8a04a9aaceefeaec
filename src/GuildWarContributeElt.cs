using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the guild war record list (PageGuildWar): result, opposing guild and date. A null
/// record leaves the row as an empty placeholder.
/// </summary>
public class GuildWarContributeElt : MonoBehaviour
{
	Text textGuildName;
	Text textGuildLv;
	Text textDate;
	GameObject objWin;
	GameObject objDraw;
	GameObject objLose;

	void Awake()
	{
		Smart.BeginSearch(this);
		textGuildName = Smart.CHILD<Text>("GuildName");
		textGuildLv = Smart.CHILD<Text>("GuildLv");
		textDate = Smart.CHILD<Text>("Date");
		objWin = Smart.CHILD<Transform>("Win").gameObject;
		objDraw = Smart.CHILD<Transform>("Draw").gameObject;
		objLose = Smart.CHILD<Transform>("Lose").gameObject;
	}

	public void SetInfo(JClass.JGWarRecord info)
	{
		Info.SetEnableElt(info != null, transform);
		if (info == null)
			return;

		textGuildName.text = info.m_strOtherGuildName;
		textGuildLv.text = STR.Get("UI0135", info.m_byOtherGuildLv.ToString());
		textDate.text = info.m_dtRegDate.ToString("yyyy.MM.dd");

		objWin.SetActive(info.m_byResult == (byte)EGWarResult.eWin);
		objDraw.SetActive(info.m_byResult == (byte)EGWarResult.eDraw);
		objLose.SetActive(info.m_byResult == (byte)EGWarResult.eLose);
	}
}
