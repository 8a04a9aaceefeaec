/*
 * Fills one replay participant entry from a comma-separated string of nickname, league and points,
 * showing the league icon and colored points only when the league is found.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
class UIReplayUser
{
	Transform m_trRound;
	Text m_txtNick;
	Image m_imgIcon;
	Text m_txtPoint;

	public UIReplayUser(GameObject obj)
	{
		m_txtNick = Any.CHILD<Text>(obj.transform, "Nick");
		m_trRound = Any.CHILD(obj.transform, "Round");
		m_imgIcon = Any.CHILD<Image>(m_trRound, "Icon");
		m_txtPoint = Any.CHILD<Text>(m_trRound, "Point");

		// Hidden until SetInfo finds a league.
		m_trRound.gameObject.SetActive(false);
	}

	public void SetInfo(string str)
	{
		string[] cell = str.Split(','); // 순서대로 닉네임, 리그, 점수
		m_txtNick.text = cell[0];

		// A nickname-only string, e.g. "Name", leaves the league area hidden.
		if (cell.Length <= 1) return;

		// byte.Parse throws if the league field is not a number from 0 to 255.
		byte lengus = byte.Parse(cell[1]);
		var dictLenus = Info.Reward.GetLenusLeague(lengus, 2);
		
		if (dictLenus == null) return;

		m_trRound.gameObject.SetActive(true);

		m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(dictLenus.m_strLeagueIcon);
		m_txtPoint.color = new Color32(dictLenus.m_byRGB[0], dictLenus.m_byRGB[1], dictLenus.m_byRGB[2], 255);
		// The points text is empty when the third field is missing.
		m_txtPoint.text = cell.Length > 2 ? cell[2] : string.Empty;
	}
}
