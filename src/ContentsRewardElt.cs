/*
 * Lays out one row of a ranking reward table: a rank label, or for the Lenus type a league icon,
 * name, rank and score band, followed by a row of reward icons and amounts. SetInfo picks the
 * labels and reward list, then calls SetRewardInfo and SetStandardWidth and resizes the row to
 * fit. Column widths are static and shared by every row. InitStandardWidth clears them, the first
 * rank-1 row records them, and later rows copy them so that columns line up. Call
 * InitStandardWidth before filling a new table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;
using LitJson;

public class ContentsRewardElt : MonoBehaviour
{
	public RectTransform m_rtRankInfo;
	public Text txtRank;
	public Text txtRankMax;

	public RectTransform m_rtLenusRankInfo;
	public Image m_imgLeagueIcon;
	public Text m_txtLeagueName;
	public Text m_txtLeagueRank;
	public Text m_txtLeagueRankScore;

	public RectTransform m_rtRewardList;
	public TextFit[] m_listRewardVal;
	public Image[] m_listRewardIcon;

	public RectTransform m_rtEmpty;

	public GameObject m_objSelected;

	/// <summary>
	/// RankInfo or LenusRank Info
	/// </summary>
	EContentType curType = EContentType.eMax;
	public EContentType CurType { get { return curType; } }

	/// <summary>
	/// Shared by all rows. It stays 0 until a rank-1 row has been laid out, and then holds the
	/// reward list width including 45 units of padding.
	/// </summary>
	static float m_rewardMaxWidth = 0;
	/// <summary>
	/// Per-column widths taken from the rank-1 row, indexed like m_listRewardVal. While it is
	/// empty, rows keep their own fitted sizes.
	/// </summary>
	static List<float> m_standardWidthElt = new List<float> ();

	public static void InitStandardWidth ()
	{
		m_standardWidthElt.Clear ();
		m_rewardMaxWidth = 0;
	}

	void SetStandardWidth (int rank)
	{
		// Only rank 1 sets the standard, and only once: the Count check keeps the first recording
		// until InitStandardWidth clears it.
		if (rank != 1)
			return;

		if (m_standardWidthElt.Count > 0)
			return;
		
		for (int i = 0; i < m_listRewardVal.Length; i++) {
			RectTransform rt = m_listRewardVal [i].transform.parent.GetComponent<RectTransform> ();
			m_standardWidthElt.Add (rt.rect.width);
			// Farthest extent of any column's x offset plus width, later used as the reward list
			// width.
			m_rewardMaxWidth = Mathf.Max (m_rewardMaxWidth, rt.anchoredPosition.x + rt.rect.width);
		}
		// Trailing padding added after the widest column.
		m_rewardMaxWidth += 45f;
	}

	public float GetRewardEltWidth ()
	{
		return (transform as RectTransform).rect.width;
	}

	public void SetInfo (int rank, EContentType type, int league = -1)
	{
		m_rtRankInfo.gameObject.SetActive (type != EContentType.eLenus);
		m_rtLenusRankInfo.gameObject.SetActive (type == EContentType.eLenus);
		m_objSelected.SetActive (false);

		curType = type;

		List<JRewardInfo> rewards = null;

		if (type == EContentType.eLenus) {
			// Rewards start right after whichever info panel is visible.
			m_rtRewardList.anchoredPosition = new Vector2 (m_rtLenusRankInfo.anchoredPosition.x + m_rtLenusRankInfo.rect.width, 0);

			// With a league given, the row shows that league's tier for this rank. A missing entry
			// falls back to a newcomer label and icon, a "-" score and no rewards, so the empty
			// marker shows.
			if (league != -1) {
				JDictLenusLeagueCommon common = Info.Reward.GetLenusLeague ((byte)league, rank);
				if (common != null) {
					m_txtLeagueName.text = common.m_strLeagueName;
					// A positive step is appended straight to the league name. Otherwise the
					// formatted rank is appended after a space.
					if (common.m_byLeagueStep > 0)
						m_txtLeagueName.text += common.m_byLeagueStep.ToString ();
					else
						m_txtLeagueName.text += " " + STR.Get ("UI0474", rank.ToString ());
					
					m_imgLeagueIcon.sprite = ContainerSys.TexContainer.single.GetSprite (common.m_strLeagueIcon);
					m_txtLeagueRank.text = STR.Get ("UI0432");
					m_txtLeagueRankScore.text = Info.lenusMyRankInfo.m_nScore.ToString ();
					rewards = common.m_listReward;
				} else {
					m_txtLeagueName.text = STR.Get ("UI0458");
					m_imgLeagueIcon.sprite = ContainerSys.TexContainer.single.GetSprite ("RankNewbee");
					m_txtLeagueRank.text = STR.Get ("UI0732");
					m_txtLeagueRankScore.text = "-";
				}

			} else if (rank <= Info.Reward.m_nRewardLenusCutLineRank) {
				JDictLenusRankInfo info = null;
				Info.Reward.m_dictLenusRankInfo.TryGetValue (rank, out info);

				rewards = info.getCommon.m_listReward;
				m_imgLeagueIcon.sprite = ContainerSys.TexContainer.single.GetSprite (info.m_strLeagueIcon);
				m_txtLeagueName.text = info.m_strLeagueName;

				m_txtLeagueRankScore.text = STR.Get ("UI0432") + " " + STR.Get ("UI0473", Info.Reward.m_nLenusTopRankerMinScore.ToString ());

				string rankStr = info.m_nRank.ToString ();
				// Ranks above 10 stand for a band of ten: an entry with rank 11 shows "11 ~ 20".
				if (info.m_nRank > 10)
					rankStr = info.m_nRank.ToString () + " ~ " + ((int)(info.m_nRank + 9)).ToString ();
				
				m_txtLeagueRank.text = STR.Get ("UI0474", rankStr);

			} else {
				JDictLenusLeagueInfo info = null;
				// Otherwise rank is matched against the values of the league group map, and the
				// matching key selects the league.
				foreach (KeyValuePair<byte,int> pair in Info.Reward.dicLenusLeagueGroup) {
					if (rank == pair.Value) {
						Info.Reward.m_dictLenusLeagueInfo.TryGetValue (pair.Key, out info);
						break;
					}
				}

				rewards = info.getCommon.m_listReward;
				m_imgLeagueIcon.sprite = ContainerSys.TexContainer.single.GetSprite (info.m_strLeagueIcon);
				m_txtLeagueName.text = info.m_strLeagueName + info.m_byLeagueStep.ToString ();
				m_txtLeagueRank.text = STR.Get ("UI0432");

				// The score label has three cases. At or above the top-ranker minimum, only the
				// minimum is shown. A minimum of 0 or less shows only the maximum. Anything else
				// shows both min and max.
				if (info.m_nScoreMin >= Info.Reward.m_nLenusTopRankerMinScore)
					m_txtLeagueRankScore.text = STR.Get ("UI0473", info.m_nScoreMin.ToString ());
				else if (info.m_nScoreMin <= 0)
					m_txtLeagueRankScore.text = STR.Get ("UI0475", info.m_nScoreMax.ToString ());
				else
					m_txtLeagueRankScore.text = STR.Get ("UI0472", info.m_nScoreMin.ToString (), info.m_nScoreMax.ToString ());
			}

		} else {
			m_rtRewardList.anchoredPosition = new Vector2 (m_rtRankInfo.anchoredPosition.x + m_rtRankInfo.rect.width, 0);

			rewards = Info.Reward.GetRewardInfoBasedOnType (rank, type);

			int maxRank = Info.Reward.GetMaxRankBasedOnType (rank, type);
			// Rank 0 or below shows "-". The max label appears only for a band: rank 4 with
			// maxRank 10 gives a top-aligned rank plus "~10", while a maxRank equal to rank hides
			// it.
			txtRank.text = rank > 0 ? STR.Get ("UI0474", rank.ToString ()) : "-";

			txtRankMax.gameObject.SetActive (maxRank > 0 && rank != maxRank);
			if (txtRankMax.gameObject.activeSelf) {
				txtRank.alignment = TextAnchor.UpperCenter;
				txtRank.resizeTextMaxSize = 30;
				txtRankMax.text = "~" + STR.Get ("UI0474", maxRank.ToString ());
			}
		}

		// The empty marker sits 30 units right of where the reward list starts.
		m_rtEmpty.anchoredPosition = new Vector2 (m_rtRewardList.anchoredPosition.x + 30, 0);

		// SetRewardInfo reads the shared widths before SetStandardWidth records them, so the
		// rank-1 row that records them is laid out from its own sizes.
		SetRewardInfo (rewards);
		SetStandardWidth (rank);
		if (m_rtRewardList.gameObject.activeSelf)
			m_rtRewardList.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, m_rewardMaxWidth);

		TooltipCreator.Add (this, rewards);

		// Row width is the list's x plus the list's width, so the element grows to enclose the
		// reward list.
		float width = m_rtRewardList.anchoredPosition.x + m_rtRewardList.rect.width;
		(transform as RectTransform).SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, width);

		if (type == EContentType.eTower)
			SetTowerTop3Icon (rank);
	}

	void SetRewardInfo (List<JRewardInfo> rewards)
	{
		// A null or empty list shows the empty marker instead and leaves the slots untouched.
		bool isEmpty = rewards == null || rewards.Count <= 0;
		m_rtRewardList.gameObject.SetActive (!isEmpty);
		m_rtEmpty.gameObject.SetActive (isEmpty);

		if (isEmpty)
			return;
		
		// Slots beyond the reward count are hidden: with 2 rewards and 4 slots, slots 2 and 3 are
		// switched off.
		for (int i = 0; i < m_listRewardVal.Length; i++) {
			if (i < rewards.Count) {
				m_listRewardIcon [i].sprite = ContainerSys.TexContainer.single.GetSprite (MoneyInfo.GetIconName (rewards [i].m_eMoneyType, rewards [i].m_sRewardID));

				// Light grey by default. Cubic and gold amounts get their own colours.
				Color c = new Color (0.9f, 0.9f, 0.9f);
				switch (rewards [i].m_eMoneyType) {
				case EMoneyType.eCubic:
					c = new Color (0.86f, 0.31f, 0.90f);
					break;
				case EMoneyType.eGold:
					c = new Color (0.90f, 0.76f, 0.33f);
					break;
				}
				
				m_listRewardVal [i].SetText (rewards [i].m_nRewardValue.ToString ());
				m_listRewardVal [i].SetColor (c);

				// Once standard widths exist, TextFit is turned off and the slot's parent gets the
				// recorded width, so every row's columns match the rank-1 row.
				if (m_standardWidthElt.Count > 0) {
					m_listRewardVal [i].enabled = false;
					RectTransform rt = m_listRewardVal [i].transform.parent as RectTransform;
					rt.sizeDelta = new Vector2 (m_standardWidthElt [i], rt.sizeDelta.y);
				}

			} else {
				m_listRewardVal [i].gameObject.SetActive (false);
				m_listRewardIcon [i].gameObject.SetActive (false);
			}
		}

		m_rtRewardList.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, m_rewardMaxWidth);
	}

	public void SetTowerTop3Icon (int rank)
	{
		string iconName = string.Empty;
		float size = 0;

		// Ranks 1 to 3 replace the first reward icon with a fixed sprite and square size. Other
		// ranks leave it as SetRewardInfo set it.
		switch (rank) {
		case 1: {
				iconName = "CashShopElt3";
				size = 105;
			}
			break;
		case 2: {
				iconName = "CashShopElt2";
				size = 100;
			}
			break;
		case 3: {
				iconName = "CashShopElt1";
				size = 140;
			}
			break;
		}

		if (!string.IsNullOrEmpty (iconName)) {
			m_listRewardIcon [0].sprite = ContainerSys.TexContainer.single.GetSprite (iconName);
			m_listRewardIcon [0].rectTransform.sizeDelta = Vector2.one * size;
		}
	}
}
