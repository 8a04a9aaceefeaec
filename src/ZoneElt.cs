using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

/// <summary>
/// One dungeon icon on the zone map (PageSelectZone, "ZoneElt" view, placed by TraceWorldPos):
/// an adventure dungeon, an abyss step or a guild raid dungeon. It shows the name, stars and
/// remaining entries, greys out when the dungeon cannot be played, and a click opens the
/// matching info popup.
/// </summary>
public class ZoneElt : MonoBehaviour
{
	enum EMode { Dun, Abyss, Raid }

	EMode mode = EMode.Dun;
	short m_sDunID = -1;
	EDunType m_eDunType = EDunType.eDunNomal;
	byte m_byAbyssIdx;
	bool m_bLastRaid;
	bool m_bPlayable;

	CanvasGroup group;
	Text textName;
	Text textCount;
	GameObject objLock;
	GameObject[] objStars = new GameObject[3];

	public short sDunID { get { return m_sDunID; } }

	void Awake()
	{
		group = GetComponent<CanvasGroup>();
		Smart.BeginSearch(this);
		textName = Smart.CHILD<Text>("Name");
		textCount = Smart.CHILD<Text>("Count");
		objLock = Smart.CHILD<Transform>("Lock").gameObject;
		for (int i = 0; i < objStars.Length; i++)
			objStars[i] = Smart.CHILD<Transform>("Star/Star" + (i + 1)).gameObject;

		Button btn = GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
	}

	void _show_star(int star)
	{
		for (int i = 0; i < objStars.Length; i++)
			objStars[i].SetActive(i < star);
	}

	void _set_playable(bool playable)
	{
		m_bPlayable = playable;
		objLock.SetActive(!playable);
	}

	public bool SetDunID(short dunID, EDunType eType, int remainClearCnt)
	{
		mode = EMode.Dun;
		m_sDunID = dunID;
		m_eDunType = eType;

		JDictDungeonInfo info = null;
		Info.Dungeon.GetDictDuneonInfo(dunID, ref info);
		textName.text = info != null ? info.m_strDunName : string.Empty;
		_show_star(Info.GetDunStar(dunID));

		// Dungeons open in order: every one up to the current (furthest open) one can be played.
		_set_playable(dunID <= Info.GetCurrentDungeon(eType));
		_show_count(remainClearCnt);
		UpdateShowByType();
		return m_bPlayable;
	}

	public void SetAbyssDun(byte byIdx, JAbyssInfo info)
	{
		mode = EMode.Abyss;
		m_byAbyssIdx = byIdx;
		m_sDunID = -1;

		textName.text = info != null ? info.m_strNick : byIdx.ToString();
		_show_star(0);
		_set_playable(info != null);
		textCount.gameObject.SetActive(false);
	}

	public bool SetRaidDun(short dunID, bool isLast)
	{
		mode = EMode.Raid;
		m_sDunID = dunID;
		m_bLastRaid = isLast;

		JDictDungeonInfo info = null;
		Info.Dungeon.GetDictDuneonInfo(dunID, ref info);
		textName.text = info != null ? info.m_strDunName : string.Empty;
		_show_star(0);
		textCount.gameObject.SetActive(false);
		return RefreshRaidInfo();
	}

	/// <summary>
	/// A raid dungeon can be played once the raid is open and the dungeons before it are done;
	/// in a parallel raid every dungeon but the last (the boss) is open at once.
	/// </summary>
	public bool RefreshRaidInfo()
	{
		bool playable = false;
		JDictGuildRaidInfo raid = Info.Raid.GetGuildRaidInfo(PageSelectZone.playGuildRaidID);
		if (raid != null && PageSelectZone.playGuildRaidUID != -1)
		{
			// The boss comes after the dungeons: its index is the dungeon count.
			int idx = m_sDunID == raid.m_sBossDunID ? raid.m_listDunInfo.Count : raid.m_listDunInfo.FindIndex(d => d.m_sDunID == m_sDunID);
			int progress = PageSelectZone.GetProgressRaidDunIdx();
			if (raid.m_eRaidPattern == ERaidPattern.eInParallel && !m_bLastRaid)
				playable = idx >= 0;
			else
				playable = idx >= 0 && idx <= progress;
		}
		_set_playable(playable);
		return playable;
	}

	public void ChangeAlpha(float alpha)
	{
		if (group != null)
			group.alpha = alpha;
	}

	/// <summary>An adventure dungeon shows only while its type's tab is selected.</summary>
	public void UpdateShowByType()
	{
		if (mode == EMode.Dun)
			gameObject.SetActive(m_eDunType == Info.curAdvDunType);
	}

	public void UpdateEnterCount()
	{
		if (mode == EMode.Dun)
			_show_count(Info.GetRemainDunClearCnt(m_sDunID));
	}

	void _show_count(int remain)
	{
		// Only the limited dungeons (elite, hell) count their entries.
		bool limited = m_eDunType == EDunType.eDunElite || m_eDunType == EDunType.eDunHell;
		textCount.gameObject.SetActive(limited);
		if (limited)
			textCount.text = remain.ToString();
	}

	public void OnClick()
	{
		if (PageSelectZone.obj == null)
			return;
		if (!m_bPlayable)
		{
			PageMgr.AddSystemMessage("UI0139");
			return;
		}

		switch (mode)
		{
			case EMode.Dun:		PageSelectZone.obj.OpenPopupDunInfo(m_sDunID); break;
			case EMode.Abyss:	PageSelectZone.obj.OpenPopupAbyssDunInfo(m_byAbyssIdx); break;
			case EMode.Raid:	PageSelectZone.obj.OpenPopupRaidDunInfo(m_sDunID); break;
		}
	}
}
