/*
 * Builds display text for magic effects, reports achievement progress and leaderboard scores to
 * the game service, and assembles temporary effect containers from relationships, spirits,
 * costumes, tower buffs and fixed stun, guard and hero templates. EffectStr fills the tokens of
 * one element description, scaling values by a raid ratio for field effects, while GetMagicEffDesc
 * adds a header and duration text and joins the text of each element. The Create builders start
 * from CreateNewBuffEff and merge copied elements through AddMagicEffectElt, which sums the values
 * of elements of the same type. UpdateGoogleAchieve sends each achievement kind to an unlock path
 * or an increment path, and the increment path keeps a running count for some kinds in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

using JDict;

public partial class Info
{
	// 효과 텍스트 생성
	public static string		EffectStr				(byte type, float valTotal, float valOri, string desc, byte lv = 0, int durSec = 0, bool isLbyEff = false, bool isFieldEff = false, bool showAddVal = true, bool showDecimalPoint = false)
	{
		// With showAddVal false, valOri takes valTotal, so the [val] step below takes its equal
		// branch and prints one number with no bracketed bonus.
		if (!showAddVal)
		{
			valOri = valTotal;
		}
		string str = desc;
		// strUp and valBase are the text keys for the [etc] token: strUp is used when the scaled
		// valTotal is positive, valBase otherwise.
		string strUp = "UI0857";
		string valBase = "UI0775";

		// ChangeHP and SkEnergyChange use another key for positive values, and the three
		// damage-received types swap the two default keys.
		switch ((MagicEffectEltType)type)
		{
			case MagicEffectEltType.ChangeHP:
			case MagicEffectEltType.SkEnergyChange:
				strUp = "UI0774";
				break;

			case MagicEffectEltType.DmgRecvChangeAll:
			case MagicEffectEltType.DmgRecvChangePhy:
			case MagicEffectEltType.DmgRecvChangeMag:
				strUp = "UI0775";
				valBase = "UI0857";
				break;

			default:
				break;
		}

		// pointVal stays 0 unless lv is above 0 or the type is DmgPerReduce, so otherwise [p]
		// prints "0".
		float pointVal = 0f;
		if (lv > 0)
		{
			str = str.Replace("[lv]", STR.Get("UI0862", lv.ToString()) + " ");
			// For an effect with isLbyEff set, the [lv2] and [lv3] tokens are removed instead of
			// filled.
			str = str.Replace("[lv2]", isLbyEff ? string.Empty : STR.Get("UI0858", lv.ToString()) + " ");
			str = str.Replace("[lv3]", isLbyEff ? string.Empty : STR.Get("UI1116", lv.ToString()) + " ");

			// [pr] is valTotal as a percent of the level's point value: with valTotal 30 and
			// Unit.GetEffPointVal(lv) returning 150, pointVal is 20 and prints "20".
			pointVal = (valTotal / Unit.GetEffPointVal(lv)) * 100.0f;
			str = str.Replace("[pr]", STR.Get("UI0864", pointVal.ToString("0.##")) + " ");
		}

		// DmgPerReduce replaces pointVal with valTotal times 100 at any level, so 0.25 becomes 25.
		if (type == (byte)MagicEffectEltType.DmgPerReduce)
		{
			pointVal = valTotal * 100.0f;
		}

		// [p] is written before the raid ratio below is applied, so it shows the unscaled value,
		// and Abs drops its sign.
		str = str.Replace("[p]", Mathf.Abs(pointVal).ToString("0.##"));

		// temp scales both values: field effects use the ratio of the current party type, world
		// raids use GetWorldRaidStatCalcVal, and a raid zone on the zone page uses that page's
		// ratio. Party types not listed leave it at 1.
		float temp = 1f;
		if (World.single && isFieldEff)
		{
			switch (World.partyType)
			{
			case PartyType.Raid:			temp = World.single.raidAbstateRatio;			break;
			case PartyType.GuildRaid:		temp = World.single.guildRaidAbstateRatio;		break;
			case PartyType.WorldRaid_1:
			case PartyType.WorldRaid_2:
			case PartyType.WorldRaid_3:		temp = GetWorldRaidStatCalcVal(ERaidStatCalcType.eAbStateRatio);	break;
			case PartyType.HeltantDef:		temp = World.single.heltantDefAbstateRaito;		break;
			}
		}
		else if (PageSelectZone.obj && zoneType == EZoneType.eRaid)
		{
			temp = PageSelectZone.guildRaidAbstateRatio;
		}
		valOri *= temp;
		valTotal *= temp;

		// [ps] is removed when durSec is 0 and filled with a text and a space otherwise, including
		// for negative durations.
		str = str.Replace("[ps]", durSec == 0 ? string.Empty : STR.Get("UI0861") + " ");

		// A valTotal of exactly 0 counts as not positive, so it takes valBase and the "-"
		// operator.
		str = str.Replace("[etc]", STR.Get((valTotal > 0) ? strUp : valBase));
		str = str.Replace("[oprt]", (valTotal > 0) ? "+" : "-");

		// Equal values print one number. With showDecimalPoint the value is cut toward zero at two
		// decimals (12.349 gives 12.34); otherwise its absolute value is rounded up (12.1 gives
		// 13).
		if (valOri == valTotal)
		{
			if (showDecimalPoint)
			{
				valTotal = ((int)(valTotal * 100f)) / 100f;
				str = str.Replace("[val]", Mathf.Abs(valTotal).ToString());
			}
			else
			{
				str = str.Replace("[val]", Mathf.CeilToInt(Mathf.Abs(valTotal)).ToString());
			}
		}
		else
		{
			// Different values print the base with the difference in brackets: valOri 10 and
			// valTotal 15 give "10 (+5)". Without decimals valOri is cut by the int cast while the
			// difference is rounded up, so 10.6 and 15 give "10 (+5)".
			float val = Mathf.Abs(valTotal - valOri);
			if (showDecimalPoint)
			{
				valOri = ((int)(valOri * 100f)) / 100f;
				val = ((int)(val * 100f)) / 100f;
				str = str.Replace("[val]", Mathf.Abs(valOri) + " (" + (val > 0 ? "+" : string.Empty) + val + ")");
			}
			else
			{
				str = str.Replace("[val]", Mathf.Abs((int)valOri) + " (" + (val > 0 ? "+" : string.Empty) + Mathf.CeilToInt(val) + ")");
			}
		}

		// AddHate gets an extra bracketed note, and only when showAddVal is set.
		if (showAddVal && type == (int)MagicEffectEltType.AddHate)
		{
			str += " (" + STR.Get("UI1455") + ")";
		}
		return str;
	}


	// 마법효과 설명 스트링 반환
	public static string GetMagicEffDesc(SkillType type, JDictMagicEffectInfo info, byte lv, byte grade, bool addHeader = true, bool isRelationEff = false, float fValRatio = 1f)
	{
		string str = string.Empty;

		// A header that contains a newline is a complete multi-line description: it is used as is
		// (only when addHeader is set), and the same test is passed to _get_effectelt_str for each
		// element.
		if (info.m_strDescHeader != null && info.m_strDescHeader.Contains("\n"))
		{
			if(addHeader)
                str = info.m_strDescHeader;
		}
		else
		{
			// Otherwise a default coloured label is set. Special effects use a different label,
			// and effects with no abnormal state replace it with effType, which stays empty when
			// addHeader is false, or when there is no header and the skill is Active.
			str = "<color=#6699cc>" + STR.Get("UI0778") + " </color>";
			if (info.m_bIsSpecial)
			{
				str = "<color=#6699cc>" + STR.Get("UI1311") + " </color>";
			}
			else if (info.m_eAbState == AbnormalState.None)
			{
				string effType = string.Empty;
				if (addHeader)
				{
					if (!string.IsNullOrEmpty(info.m_strDescHeader))
					{
						effType = info.m_strDescHeader + " ";
					}
					else if (type != SkillType.Active)
					{
						effType = "<color=#6699cc>" + (info.m_isParty ? STR.Get("UI0704") : STR.Get("UI0703")) + " </color>";
					}
				}

				str = effType.Replace("[lv]", STR.Get("UI0862", lv.ToString()) + " ");
				str = str.Replace("[lv2]", STR.Get("UI0858", lv.ToString()) + " ");
				str = str.Replace("[lv3]", STR.Get("UI1116", lv.ToString()) + " ");
			}
		}

		// An abnormal state adds a phrase with the level and the state name, ending in ", ".
		if (info.m_eAbState != AbnormalState.None)
		{
			str += STR.Get("UI0714", lv.ToString(), AbStateInfo.getAbnormalStr(info.m_eAbState)) + ", ";
		}

		// Relation effects drop every piece of header text, so only the duration and the element
		// lines remain.
		if (isRelationEff)
		{
			str = string.Empty;
		}

		if (info.m_listElt.Count > 0)
		{
			// An aura duration other than -1 overrides the normal duration. A positive value
			// prints the seconds, 0 prints a separate text, and a negative value prints nothing.
			int durSec = (int)info.m_nDuration;
			if (info.m_nAuraDuration != -1)
			{
				durSec = (int)info.m_nAuraDuration;
			}

			if (durSec > 0)
			{
				str += STR.Get("UI0777", durSec.ToString()) + " ";
			}
			else if (durSec == 0)
			{
				str += STR.Get("UI0776") + " ";
			}

			// isFieldEff is true only in a raid or TWR_Battle world and only for an effect id in
			// that world's field effect list. It is passed down so element values get the raid
			// ratio.
			bool isFieldEff = false;
			if (World.single)
			{
				if (World.single.CheckTypeRaid() || World.single.m_eWorldType == World.Type.TWR_Battle)
				{
                    isFieldEff = World.single.fieldEffIDs.Contains(info.m_sID);
				}
			}

			int idx = 0;
			// Relation effects put each element on its own line, while other effects join them
			// with commas.
			string delimiter = isRelationEff ? "\n" : ", ";
			foreach (JDictMagicEffectElt elt in info.m_listElt)
			{
				str += (idx > 0 ? delimiter : string.Empty) + _get_effectelt_str(elt, lv, grade, durSec, (info.m_strDescHeader != null && info.m_strDescHeader.Contains("\n")), isFieldEff, addHeader, fValRatio);
				idx++;
			}
		}

		return str;
	}

	// 월드레이드 스탯 보정 비율
	public static float		GetWorldRaidStatCalcVal				(ERaidStatCalcType type)
	{
		// Interpolates from t at the required raid level to 1 at level 80: with min 30, accLv 55
		// and t 0.6, ratio is 0.5 and the result is 0.5*0.4+0.6 = 0.8. Below min the ratio is
		// clamped to 0, giving t, but above 80 it is not capped.
		int accLv = accountLv;
		int min = Statics.m_byReqLevel_Raid;
		int max = 80;
		float ratio = Mathf.Max(((float)accLv - (float)min) / ((float)max - (float)min), 0f);

        // A type not in the switch keeps t at 1, so the result is 1 at every level.
        float t = 1f;
        switch (type)
        {
            case ERaidStatCalcType.eAttakRatio:     t = Statics.m_fRaidMinLevelAtkRatio;        break;
            case ERaidStatCalcType.eHPRatio:        t = Statics.m_fRaidMinLevelHpRatio;         break;
			case ERaidStatCalcType.eCooltimeRatio:	t = Statics.m_fRaidMinLevelCooltimeRatio;	break;
			case ERaidStatCalcType.eAbStateRatio:	t = Statics.m_fRaidMinLevelAbStateRatio;	break;
        }

        float rtn = (ratio * (1f - t) + t);

	    return rtn;
    }

	// google achieve
	public static void		UpdateGoogleAchieve					(EGSAchieve eType, int nVal, int nParam = -1, bool overWrite = false)
	{
		// Nothing is sent for the OneStory market or while the game service is disconnected.
		if (BundleHelper.GetMarketType() == (int)BundleHelper.EMarketType.OneStory)
		{
			return;
		}

		if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
        {
            return;
        }

		// The m_bStep flag of the first entry decides whether the whole list is incremental or
		// unlocked in one step.
		List<JDictGSInfo> listInfo = GoogleService.GetInfo((byte)eType);
		if (listInfo == null || listInfo.Count == 0)
		{
			return;
		}

		bool isIncrementType = listInfo[0].m_bStep;
		if (isIncrementType)
		{
			_update_increment(listInfo, nVal, overWrite);
		}
		else
		{
			// eLenusGrade uses the rank-aware unlock path, with nParam as the rank.
			if (eType == EGSAchieve.eLenusGrade)
			{
				_update_unlock_lenus(listInfo, nVal, nParam);
			}
			else
			{
				_update_unlock(listInfo, nVal);
			}
		}
	}


	/// <summary>
	/// Unlocks every entry whose goal is at most nVal and whose progress is not already 100. With
	/// goals 10, 50 and 100 and nVal 60, the first two are unlocked.
	/// </summary>
	private static void		_update_unlock						(List<JDictGSInfo> listInfo, int nVal)
	{
		for (int i = 0; i < listInfo.Count; i++)
		{
			if (listInfo[i].m_nGoalVal > nVal)
			{
				continue;
			}

			string strAchPercent = listInfo[i].m_strID;
			float progress = SA_Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(strAchPercent, false);
			if (progress == 100)
			{
				continue;
			}
			SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(strAchPercent, false);
		} // for (int i = 0; i < listInfo.Count; i++)
	}


	/// <summary>
	/// Entries with goal 100 or goal 1 are rank achievements. They are considered only when nVal
	/// exceeds 2800 and nRank is not 0: goal 100 needs a rank of at most 100, and goal 1 needs rank
	/// 1. Other entries unlock when their goal is at most nVal.
	/// </summary>
	private static void		_update_unlock_lenus				(List<JDictGSInfo> listInfo, int nVal, int nRank)
	{
		for (int i = 0; i < listInfo.Count; i++)
		{
			if(nVal > 2800 && (listInfo[i].m_nGoalVal == 100 || listInfo[i].m_nGoalVal == 1))
			{
				if(nRank == 0)
				{
					continue;
				}
				else
				{
					if(listInfo[i].m_nGoalVal == 100)
					{
						if(listInfo[i].m_nGoalVal < nRank)
						{
							continue;
						}
					}
					else if (listInfo[i].m_nGoalVal == 1)
					{
						if(listInfo[i].m_nGoalVal != nRank)
						{
							continue;
						}
					}
				}
			}
			else
			{
				if(listInfo[i].m_nGoalVal == 100 || listInfo[i].m_nGoalVal == 1)
				{
					continue;
				}
				else if(listInfo[i].m_nGoalVal > nVal)
				{
					continue;
				}
			}

			string strAchPercent = listInfo[i].m_strID;
			float progress = SA_Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(strAchPercent, false);
			if (progress == 100)
			{
				continue;
			}
			SA_Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(strAchPercent, false);
		} // for (int i = 0; i < listInfo.Count; i++)
	}
	

	/// <summary>
	/// Walks the entries in list order as tiers, skipping finished ones and revealing each one it
	/// reaches. The loop moves past a tier only when this update completes it, and then carries the
	/// overflow into the next tier.
	/// </summary>
	private static void		_update_increment					(List<JDictGSInfo> listInfo, int nVal, bool overWrite = false)
	{
		bool isDone = false;
		int replayCount = 0;
		for (int i = 0; i < listInfo.Count; i++)
		{
			string strAchIncrement = listInfo[i].m_strID;
			float progress = SA_Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress(strAchIncrement, false);
			if (progress == 100)
			{
				continue;
			}

			SA_Singleton<UM_GameServiceManager>.Instance.RevealAchievement(strAchIncrement, false);

			EGSAchieve eAchieveType = (EGSAchieve)listInfo[i].m_byType;

			// A completed previous tier carries its goal plus the overflow units into this tier as
			// one increment: 5 extra units over a previous goal of 50, against a goal of 100,
			// increment 55 percent, and then the loop stops.
			if (isDone)
			{
				float incPercent = (float)(replayCount + listInfo[i - 1].m_nGoalVal) / (float)listInfo[i].m_nGoalVal;
				SA_Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(strAchIncrement, incPercent * 100, false);
				break;
			}

			// A stored count of 0 is rebuilt from the service's percentage: a goal of 50 at 40
			// percent gives 20.
			int saveValue = GetPlayerPrefsGoogleAchieve(eAchieveType);
			if (saveValue == 0)
			{
				float clientPer = progress / 100;	
				saveValue = Mathf.CeilToInt(listInfo[i].m_nGoalVal * clientPer);
			}

			// overWrite treats nVal as the new total: nVal becomes the distance from the stored
			// count and the stored count becomes the new total. An unchanged total stops the
			// update.
			if (overWrite)
			{
				if (saveValue == nVal)
				{
					break;
				}

				int newVal = nVal;
				nVal = Mathf.Abs(nVal - saveValue);
				saveValue = newVal;
			}
			else
			{
				saveValue += nVal;
			}
			
			_set_player_prefs_google_achieve(eAchieveType, saveValue);

			// num is the percent that nVal adds and sum is the expected progress. On iOS both
			// become the absolute percent of the stored total.
			float num = (float)nVal / listInfo[i].m_nGoalVal * 100;
			float sum = progress + num;

			if (eLoginType == JClass.ELoginType.eIOS)
			{
				num = (float)saveValue / listInfo[i].m_nGoalVal * 100;;
				sum = num;
			}

			// On reaching 100, the overflow is converted back to units: with goal 50, progress 90
			// and nVal 10, sum is 110, one unit is 2 percent, and replayCount is 5.
			if (sum >= 100f)
			{
				isDone = true;
				int incNum = nVal / nVal;
				float numPerOne = (float)incNum / listInfo[i].m_nGoalVal * 100;
				float remainPer = (sum - 100);
				replayCount = Mathf.CeilToInt(remainPer / numPerOne);
			}

			SA_Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(strAchIncrement, num, false);
			if (!isDone)
			{
				break;
			}
		} // for (int i = 0; i < listInfo.Count; i++)
	}
	

	/// <summary>
	/// Only these six kinds keep a stored count. Others get an empty key, so their count is never
	/// saved and reads as 0, and it is rebuilt from service progress on each update.
	/// </summary>
	private static string	_get_key_for_google_achive			(EGSAchieve eType)
	{
		switch (eType)
		{
			case EGSAchieve.eUnitCount:			return "google_ach_unit_cnt";
			case EGSAchieve.eDimensionPull:		return "google_ach_dimension_pull";
			case EGSAchieve.eLenusPlay:			return "google_ach_lenus_play";
			case EGSAchieve.eLabyrinthPlay:		return "google_ach_labyrinth_play";
			case EGSAchieve.eAbyssPlay:			return "google_ach_abyss_play";
			case EGSAchieve.eArenaPlay:			return "google_ach_arena_play";
		}

		return string.Empty;
	}


	private static void		_set_player_prefs_google_achieve	(EGSAchieve eType, int nVal)
	{
		string strKey = _get_key_for_google_achive(eType);
		if (!string.IsNullOrEmpty(strKey))
		{
			PlayerPrefs.SetInt(strKey, nVal);
		}
	}


	public static int		GetPlayerPrefsGoogleAchieve			(EGSAchieve eType)
	{
		string strKey = _get_key_for_google_achive(eType);
		if (!string.IsNullOrEmpty(strKey))
		{
			return PlayerPrefs.GetInt(strKey, 0);
		}
		return 0;
	}


	/// <summary>
	/// Uses the same market and connection guards as UpdateGoogleAchieve and submits to the single
	/// leaderboard id of GoogleService.
	/// </summary>
	public static void		SubmitScoreLeaderBoard				(long score)
	{
		if (BundleHelper.GetMarketType() == (int)BundleHelper.EMarketType.OneStory)
		{
			return;
		}
		if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
		{
			return;
		}

		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(GoogleService.strLeaderBoardID, score, false);
	}

	/// <summary>
	/// Maps each owned unit id to Dict.GetUnitScore(ji, 0). Without account info the dictionary is
	/// returned empty.
	/// </summary>
	public static Dictionary<short, float>	GetDictUnitScore()
	{
		Dictionary<short, float> dicUnitScore = new Dictionary<short, float>();
		if (jAccountInfo == null)
		{
			return dicUnitScore;
		}

		foreach (JClass.JUnitInfo ji in jAccountInfo.m_dictUnit.Values)
		{
			float fScore = Dict.GetUnitScore(ji, 0);
			dicUnitScore.Add((short)ji.m_sUnitID, fScore);
		}

		return dicUnitScore;
	}

	// 마법효과 생성
	private static JDictMagicEffectInfo		CreateNewBuffEff		(short sID, string strName, string strIcon, int duration = -1, string strEffect = "")
	{
		// The aura duration -1 makes GetMagicEffDesc use m_nDuration, and a default duration of -1
		// prints no duration text. The empty header sends these containers down the single-line
		// header path, and strName is looked up through STR.Get.
		JDictMagicEffectInfo info = new JDictMagicEffectInfo();
		info.m_sID = sID;
		info.m_strName = STR.Get(strName);
		info.m_byParty = 0;
		info.m_eAbState = AbnormalState.None;
		info.m_nDuration = duration;
		info.m_nAuraDuration = -1;
		info.m_strIcon = strIcon;
		info.m_strDescHeader = string.Empty;
		info.m_strEffect = strEffect;
		return info;
	}

	// 마법효과 컨테이너에 마법효과요소 추가
	private static void						AddMagicEffectElt		(JDictMagicEffectInfo info, JDictMagicEffectElt elt)
	{
		// Elements merge by m_eType: a match absorbs the value and growth of elt and elt itself is
		// not kept. Otherwise elt is appended and later merges change it in place.
		for (int i = 0; i < info.m_listElt.Count; i++)
		{
			if (info.m_listElt[i].m_eType == elt.m_eType)
			{
				info.m_listElt[i].m_fValue += elt.m_fValue;
				info.m_listElt[i].m_fGrowth += elt.m_fGrowth;
				return;
			}
		}
		info.m_listElt.Add(elt);
	}

	// 마법효과 컨테이너에 마법효과요소 추가
	private static void						AddMagicEffectElt		(JDictMagicEffectInfo info, byte byType, float fValue, float fGrowth, string strDesc = "")
	{
		// This overload appends without merging, so it can leave two elements of the same type.
		JDictMagicEffectElt elt = new JDictMagicEffectElt();
		elt.m_byType = byType;
		elt.m_fValue = fValue;
		elt.m_fGrowth = fGrowth;
		elt.m_strDesc = strDesc;
		info.m_listElt.Add(elt);
	}

	// 영웅관계 임시 효과 생성
	public static JDictMagicEffectInfo		CreateRelationBuffEff	(short unitID, Dictionary<short, float> dictUnitScore)
	{
		// Returns null when there are no unit scores or no relationship table.
		if (dictUnitScore == null || dictUnitScore.Count == 0)
		{
			return null;
		}

		Dictionary<short, JDictRelationShipInfo> dictInfo = RelationShip.GetRelationShipInfoList();
		if (dictInfo == null || dictInfo.Count == 0)
		{
			return null;
		}

		JDictMagicEffectInfo retInfo = CreateNewBuffEff(-95, "UI1596", "magicRelationShipBuff");
		foreach (JDictRelationShipInfo di in dictInfo.Values)
		{
			int cnt = 0;
			float totalScore = 0f;
			// Counts the members the account owns and sums their scores.
			for (int i = 0; i < di.m_listUnitID.Count; i++)
			{
				if (!dictUnitScore.ContainsKey(di.m_listUnitID[i]))
				{
					continue;
				}

				float u_score = 0;
				dictUnitScore.TryGetValue(di.m_listUnitID[i], out u_score);

				totalScore += u_score;
				cnt++;
			}

			// 소수점 1자리로 라운딩
			totalScore = Mathf.Floor(totalScore / di.m_listUnitID.Count * 10f) / 10f;

			// The average divides by all members, and only relationships whose members are all
			// owned add anything: scores 3.27 and 4.0 average 3.635, which is floored to 3.6.
			if (di.m_listUnitID.Count == cnt)
			{
				JDictMagicEffectInfo subInfo = MagicEff.GetEffect(di.m_sEffID);

				bool isValid = false;
				// eAllUnit applies to any unit, eCollaborationUnit only when unitID is a member of
				// the relationship, and any other range adds nothing.
				switch ((ERelationShipEffRange)di.m_byEffRange)
				{
				case ERelationShipEffRange.eAllUnit:			isValid = true;										break;
				case ERelationShipEffRange.eCollaborationUnit:	isValid = di.m_listUnitID.Contains((UtilSys.JShort)unitID);		break;
				}

				if (isValid)
				{
					for (int k = 0; k < subInfo.m_listElt.Count; k++)
					{
						// The table element is copied before it is scaled by the average score, so
						// the shared effect data is not changed.
						JDictMagicEffectElt addElt = new JDictMagicEffectElt(subInfo.m_listElt[k]);
						addElt.m_fValue = (float)addElt.m_fValue * totalScore;
						AddMagicEffectElt(retInfo, addElt);
					}
				}
			}

		}

		return retInfo;
	}

	// 정령 스킬 임시 효과 생성
	public static JDictMagicEffectInfo		CreateSpiritSkillEff	(Dictionary<long, JClass.JSpiritInfo> dictSpiritActive)
	{
		// Returns null for no active spirits. Null entries are skipped.
		if (dictSpiritActive == null || dictSpiritActive.Count == 0)
		{
			return null;
		}

		JDictMagicEffectInfo retInfo = CreateNewBuffEff(-94, "UI1975", "magicSpirit");
		foreach (JClass.JSpiritInfo info in dictSpiritActive.Values)
		{
			if (info == null)
			{
				continue;
			}

			DictSpiritInfo spiritInfo = Spirit.GetSpirit((short)info.m_sSpiritID);
			JDictSpiritGrade gradeInfo = Spirit.GetSpiritGrade(info.m_bySpiritGrade);

			// The grade caps how many of the spirit's skills apply, and m_listPassiveLv needs at
			// least that many entries.
			int count = Mathf.Min(spiritInfo.m_listSkill.Count, gradeInfo.m_bySkillCnt);
			for (int i = 0; i < count; i++)
			{
				int passiveLv = info.m_listPassiveLv[i];
				JDictMagicEffectInfo subInfo = MagicEff.GetEffect((short)spiritInfo.m_listSkill[i]);
				for (int k = 0; k < subInfo.m_listElt.Count; k++)
				{
					JDictMagicEffectElt addElt = new JDictMagicEffectElt(subInfo.m_listElt[k]);
					// Each value is scaled by passive level times the grade ratio: a value of 10
					// at level 3 with ratio 0.5 becomes 15.
					addElt.m_fValue = (float)addElt.m_fValue * (passiveLv * gradeInfo.m_fSkillRatio);
					AddMagicEffectElt(retInfo, addElt);
				}
			}
		}

		return retInfo;
	}

	// 코스튬 임시 효과 생성
	public static JDictMagicEffectInfo		CreateCostumeEff		(List<UtilSys.JShort> listCostumeID)
	{
		if (listCostumeID == null || listCostumeID.Count == 0)
		{
			return null;
		}

		// Unknown costumes are skipped, and the effect elements of the others are copied unscaled
		// and merged by type.
		JDictMagicEffectInfo retInfo = CreateNewBuffEff(-96, "UI1984", "magicCostume");
		foreach (short sCostumeID in listCostumeID)
		{
			JDictCostumeInfo initInfo = Costume.GetCostumeInfo(sCostumeID);
			if (initInfo == null)
			{
				continue;
			}

			JDictMagicEffectInfo subInfo = MagicEff.GetEffect((short)initInfo.m_sEffectID);
			for (int i = 0; i < subInfo.m_listElt.Count; i++)
			{
				JDictMagicEffectElt addElt = new JDictMagicEffectElt(subInfo.m_listElt[i]);
				AddMagicEffectElt(retInfo, addElt);
			}
		}

		return retInfo;
	}

	// 도전의 탑 버프 임시 효과 생성
	public static JDictMagicEffectInfo		CreateTowerBuffEff		(List<JClass.JTowerShopBuffInfo> listTodayBuff)
	{
		// Buffs and effects that cannot be found are skipped.
		JDictMagicEffectInfo retInfo = CreateNewBuffEff(-97, "UI1399", "magicTowerBuff");
		foreach (JClass.JTowerShopBuffInfo info in listTodayBuff)
		{
			JDictTowerBuffInfo buffInfo = Tower.GetBuffInfo(info.m_sBuffID);
			if (buffInfo == null)
			{
				continue;
			}

			JDictMagicEffectInfo subInfo = MagicEff.GetEffect(buffInfo.m_sMagicEffID);
			if (subInfo == null)
			{
				continue;
			}

			for (int i = 0; i < subInfo.m_listElt.Count; i++)
			{
				JDictMagicEffectElt addElt = new JDictMagicEffectElt(subInfo.m_listElt[i]);
				AddMagicEffectElt(retInfo, addElt);
			}
		}

		// Builds a header from the merged elements at level 1, separated by newlines. Two or more
		// elements give a newline, so GetMagicEffDesc uses it as the full description, while a
		// single element gives a one-line header that is used as a prefix.
		retInfo.m_strDescHeader = string.Empty;
		foreach (JDictMagicEffectElt elt in retInfo.m_listElt)
		{
			if (!string.IsNullOrEmpty(retInfo.m_strDescHeader))
			{
				retInfo.m_strDescHeader += "\n";
			}
			retInfo.m_strDescHeader += EffectStr((byte)elt.m_byType, (float)elt.m_fValue, (float)elt.m_fValue, elt.m_strDesc, 1);
		}

		return retInfo;
	}
	public static JDictMagicEffectInfo		CreatePerfectStunEff	()
	{
		// Lasts 1, carries the PerfectStun abnormal state, and appends its two elements without
		// merging.
		JDictMagicEffectInfo retInfo = CreateNewBuffEff(PERFECT_STUN_EFF, "Perfect Stun", "magicStun", 1, "debuffStun");
		retInfo.m_eAbState = AbnormalState.PerfectStun;

		AddMagicEffectElt(retInfo, (byte)MagicEffectEltType.DmgRecvChangeAll, 80, 80);
		AddMagicEffectElt(retInfo, (byte)MagicEffectEltType.IgnoreAblnormalImmune, 80, 80);

		return retInfo;
	}
	public static JDictMagicEffectInfo		CreatePerfectGuardEff	()
	{
		// Lasts 1 and has no icon. It combines invincibility, ignoring debuff immunity, and a
		// large percent heal.
		JDictMagicEffectInfo retInfo = CreateNewBuffEff(PERFECT_GUARD_EFF, "Perfect Guard", string.Empty, 1);
		AddMagicEffectElt(retInfo, (byte)MagicEffectEltType.Invincible, 1f, 0f);
		AddMagicEffectElt(retInfo, (byte)MagicEffectEltType.IgnoreDebuffImmune, 1f, 0f);
		AddMagicEffectElt(retInfo, (byte)MagicEffectEltType.HealPer, 100000, 100000);

		return retInfo;
	}

	public static JDictMagicEffectInfo		CreateTodayHeroBuff	(JDictMagicEffectInfo effInfo, JClass.JUnitInfo unitInfo, UtilSys.JFloat[] buff)
	{
		// Precondition: effInfo has at least one element, since the value of its first element is
		// the divisor for every stat.
		JDictMagicEffectInfo buffInfo = CreateNewBuffEff(-93, effInfo.m_strName, effInfo.m_strIcon);
		float perVal = (float)effInfo.m_listElt[0].m_fValue;

		int baseLength = System.Enum.GetValues(typeof(BaseStatType)).Length;
		// Index values outside the four mapped stats leave eltType at 0.
		for (int i = 1; i <= baseLength; i++)		// pass BaseStatType.None
		{
			BaseStatType type = (BaseStatType)i;
			int val = Mathf.CeilToInt(Unit.GetUnitBaseStat(unitInfo, type, buff, true));
			// Each stat is rounded up and divided by perVal, rounding up again: a stat of 95 with
			// perVal 10 gives 10.
			int per = Mathf.CeilToInt(val / perVal);
			
			byte eltType = 0;
			switch (type)
			{
			case BaseStatType.STR:				eltType = (byte)MagicEffectEltType.Stat_STR;		break;
			case BaseStatType.DEX:				eltType = (byte)MagicEffectEltType.Stat_DEX;		break;
			case BaseStatType.WIS:				eltType = (byte)MagicEffectEltType.Stat_WIS;		break;
			case BaseStatType.DUR:				eltType = (byte)MagicEffectEltType.Stat_DUR;		break;
			}

			AddMagicEffectElt(buffInfo, eltType, per, 0f);
		}
		return buffInfo;
	}


	// Buff ids of the effects the game builds itself (Buff resolves them).
	public const short PERFECT_STUN_EFF = -99;
	public const short PERFECT_GUARD_EFF = -98;

	// An effect at grade 1.
	public static string GetMagicEffDesc(SkillType type, JDictMagicEffectInfo info, byte lv)
	{
		return GetMagicEffDesc(type, info, lv, 1);
	}

	/// <summary>
	/// What a skill's magic effects do at a level and grade, one effect a line.
	/// </summary>
	public static string GetSkillActionStr(DictSkillInfo info, byte lv, byte grade)
	{
		// Each effect line begins with "\n", so any result starts with a newline, and a skill with
		// no effects found gives an empty string. The skill's type decides the header that
		// GetMagicEffDesc adds.
		string str = string.Empty;
		foreach (UtilSys.JShort effID in info.m_listMagicEffect)
		{
			JDictMagicEffectInfo eff = MagicEff.GetEffect(effID);
			if (eff == null)
				continue;
			str += "\n" + GetMagicEffDesc(info.m_eType, eff, lv, grade);
		}
		return str;
	}

	// "Physic / Near" style: the damage kind and the reach of an attack.
	public static string GetSkillAttrStr(SkillAttrType attrType, SkillRangeType rangeType)
	{
		// Both text keys are built from the enum names.
		return STR.Get("SKILL_ATTR_" + attrType.ToString()) + " / " + STR.Get("SKILL_RANGE_" + rangeType.ToString());
	}

	/// <summary>
	/// Shows over the unit the names of the buffs it just gave (tag and account skills).
	/// </summary>
	public static void ShowBuffMessage(UnitBattle unit, SkillType type, byte lv, byte grade, List<UtilSys.JShort> listBuff)
	{
		// Adds one system message for each effect that has a name, and skips missing or unnamed
		// effects.
		foreach (UtilSys.JShort id in listBuff)
		{
			JDictMagicEffectInfo eff = MagicEff.GetEffect(id);
			if (eff == null || string.IsNullOrEmpty(eff.m_strName))
				continue;
			PageMgr.AddSystemMessage(eff.m_strName);
		}
	}

	/// <summary>
	/// Adds the elements of the unit's opened passive skills (immunities, abnormal resistance
	/// ...) into points, by element kind.
	/// </summary>
	public static void GetUnitAbRegistPoints(JClass.JUnitInfo unitInfo, ref Dictionary<MagicEffectEltType, float> points)
	{
		// An unknown unit leaves points unchanged.
		DictUnitInfo dict = Unit.Get((short)unitInfo.m_sUnitID);
		if (dict == null)
			return;
		JDictUnitPromotion promotion = Unit.GetUnitPromotion((byte)unitInfo.m_byUpgStep);
		// Only the first m_bySkillCnt skills of the promotion step count, or all of them when the
		// step has no promotion info, and only Passive skills add values.
		for (int i = 0; i < dict.m_listSkill.Count; ++i)
		{
			if (promotion != null && i >= promotion.m_bySkillCnt)
				break;
			DictSkillInfo skill = Skill.Get((short)dict.m_listSkill[i]);
			if (skill == null || skill.m_eType != SkillType.Passive)
				continue;
			// The level comes from the unit's list at the same index and defaults to 1 when the
			// list is shorter.
			byte lv = (i < unitInfo.m_listSkillLv.Count) ? (byte)unitInfo.m_listSkillLv[i] : (byte)1;
			foreach (UtilSys.JShort effID in skill.m_listMagicEffect)
			{
				JDictMagicEffectInfo eff = MagicEff.GetEffect(effID);
				if (eff == null)
					continue;
				foreach (JDictMagicEffectElt elt in eff.m_listElt)
				{
					// TryGetValue yields 0 for a new key, so values of the same element type add
					// up across every passive effect.
					float val;
					points.TryGetValue(elt.m_eType, out val);
					points[elt.m_eType] = val + elt.GetLvValue(lv, (byte)unitInfo.m_byUnitGrade);
				}
			}
		}
	}

	/// <summary>
	/// The unit's traits by name: pierce, immunities, woman, concentration, nearest target.
	/// </summary>
	public static string GetUnitAttribute(DictUnitInfo info)
	{
		// Names are added in a fixed order, and a unit without any trait gives an empty string.
		List<string> list = new List<string>();
		if (info.m_bPierceUnit)		list.Add(STR.Get("UNIT_ATTR_PIERCE"));
		if (info.m_bImmuneUnit)		list.Add(STR.Get("UNIT_ATTR_IMMUNE"));
		if (info.m_bPImmuneUnit)	list.Add(STR.Get("UNIT_ATTR_P_IMMUNE"));
		if (info.m_bMImmuneUnit)	list.Add(STR.Get("UNIT_ATTR_M_IMMUNE"));
		if (info.m_bWoman)			list.Add(STR.Get("UNIT_ATTR_WOMAN"));
		if (info.m_bConcentrate)	list.Add(STR.Get("UNIT_ATTR_CONCENTRATE"));
		if (info.m_bNearestAttack)	list.Add(STR.Get("UNIT_ATTR_NEAREST"));
		return string.Join(", ", list.ToArray());
	}

	/// <summary>
	/// The names of the unit's special effects.
	/// </summary>
	public static string GetUnitSpecialThings(DictUnitInfo info)
	{
		List<string> list = new List<string>();
		foreach (UtilSys.JShort effID in info.m_listSpecialEff)
		{
			JDictMagicEffectInfo eff = MagicEff.GetEffect(effID);
			if (eff != null && !string.IsNullOrEmpty(eff.m_strName))
				list.Add(eff.m_strName);
		}
		return string.Join(", ", list.ToArray());
	}

	/// <summary>
	/// What using a consume item gives (exp, stat books, gacha...), from its kind and Value.
	/// </summary>
	public static string GetItemEffect(JDictConsumeItemInfo info)
	{
		// A missing item or a zero value gives an empty string. Otherwise the key is built from
		// the consume type's enum name, with the value as its argument.
		if (info == null || info.m_nValue == 0)
			return string.Empty;
		return STR.Get("ITEM_EFFECT_" + ((EConsumeItemType)info.m_byType).ToString(), info.m_nValue.ToString());
	}
}
