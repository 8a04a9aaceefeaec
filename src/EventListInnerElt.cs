/*
 * Fills one row of an event list from a JDict.JDictEventInfo entry and lets the player claim its
 * reward. Awake caches the row's child widgets. SetInfo then writes the title, fills the reward
 * slots and picks the row state from its flags. It also sizes the progress gauge and stores the
 * group, type and step that GetReward sends. RefreshGetReward switches only the button to its
 * collected look.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventListInnerElt : MonoBehaviour 
{
	/// <summary>
	/// Copied from the entry at the end of SetInfo and sent by GetReward; the group stays -1 until
	/// then.
	/// </summary>
	public short GroupID { get { return sGroupID; } private set { sGroupID = value; } }
	public byte EventType { get { return byEventType; } private set { byEventType = value; } }
	public byte Step { get { return byStep; } private set { byStep = value; } }
	
	// 인스턴스
	Text			textTitle;
	Text			textProgCnt;
	Text			textBtnDesc;
	Text			textAchieveDesc;
	Image			imgBtn;
	Image			imgBtnIcon;
	Button			btnReward;
	ButtonEffect	btnEffReward;
	CanvasGroup		canvasGroup;
	GameObject		objGauge;
	Image			imgGauge;
	// 정보
	byte			byEventType;
	byte			byStep;
	JDict.JDictEventInfo dictEvt;

	/// <summary>
	/// Bound in Awake to Reward/Slot1 to Reward/Slot4 with their buttons off; _set_reward decides
	/// which ones show items.
	/// </summary>
	DynamicSlot[]	slotReward = new DynamicSlot[4];

	// 초기화
	short			sGroupID = -1;

	void Awake()
	{
		Smart.BeginSearch(this);
		textTitle		= Smart.CHILD<Text>("Title/Text");
		objGauge		= Smart.IN("Title/Gauge").gameObject;
		imgGauge		= Any.CHILD<Image>(objGauge.transform, "ImgGauge");
		Smart.OUT();
		textProgCnt		= Smart.CHILD<Text>("Title/ProgCnt");
		
		for (int i = 0; i < slotReward.Length; ++i)
		{
			slotReward[i] = Smart.CHILD<DynamicSlot>("Reward/Slot" + (i + 1));
			slotReward[i].SetBtnEnable(false);
		}
		textAchieveDesc	= Smart.CHILD<Text>("Reward/Text");

		textBtnDesc		= Smart.CHILD<Text>("BtnReward/Text");
		imgBtn			= Smart.CHILD<Image>("BtnReward");
		imgBtnIcon		= Smart.CHILD<Image>("BtnReward/Icon");
		btnReward		= Smart.CHILD<Button>("BtnReward");
		btnEffReward	= Smart.CHILD<ButtonEffect>("BtnReward");
		canvasGroup		= GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// The flag branches run in order and later ones overwrite earlier text, so a collected row
	/// wins over an achieved one. bOpenFromAccrueConnect then replaces the progress text of
	/// whichever state was chosen.
	/// </summary>
	public void SetInfo(JDict.JDictEventInfo dict_info, bool bGetReward, bool bAchieve, int prog_cnt, 
		bool bOpenFromAccrueConnect = false)
	{
		dictEvt = dict_info;
		_set_title(dict_info);

		// Progress denominator; _set_reward forces it to 1 for some event types.
		int value = _set_reward(dict_info);

		if (bAchieve)
		{
			textProgCnt.text = STR.Get("UI0781");
			textBtnDesc.text = STR.Get("UI0965");
		}

		if (bGetReward)
		{
			imgBtn.enabled				= false;
			btnReward.enabled			= false;
			btnEffReward.enabled		= false;
			textProgCnt.text			= STR.Get("UI0781");
			textBtnDesc.text			= STR.Get("UI0968");
			canvasGroup.alpha = 0.5f;
		}

		if (!bGetReward && !bAchieve)
		{
			textProgCnt.text = prog_cnt + "/" + value;
			textBtnDesc.text = STR.Get("UI0486");
			_change_gray();
		}

		if (bOpenFromAccrueConnect)
		{
			textProgCnt.text = slotReward[0].GetItemName() + " x " +
					slotReward[0].GetAmount();

			// For the new-user bonus, slot 0 moves left to x -55 and slot 1 shows the entry's
			// bonus currency amount.
			if (Info.Statics.m_bSpecialRewardForNewUser)
			{
				RectTransform rt = (RectTransform)slotReward[0].transform;
				rt.anchoredPosition = new Vector2(-55, rt.anchoredPosition.y);
				slotReward[0].transform.parent.FindChild("Text").gameObject.SetActive(true);

				slotReward[1].gameObject.SetActive(true);
				slotReward[1].SetETC(JClass.EMoneyType.eGogi, dict_info.m_sSpecialBonusGogi, true);
			}

			// The branches above disable the button for collected and unachieved rows, so the
			// alarm icon is hidden for them.
			btnReward.transform.FindChild("AlarmIcon").gameObject.SetActive(btnReward.enabled);
		}

		sGroupID = dict_info.m_sGroupID;
		byEventType = dict_info.m_byEventType;
		byStep = dict_info.m_byStep;

		// Fill width is the parent width less the image inset on both sides. For example, a
		// 200-wide parent with inset 5 gives 190, and progress 3 of 4 then fills 142.5.
		float max = ((RectTransform)imgGauge.transform.parent).rect.width - (imgGauge.rectTransform.anchoredPosition.x * 2.0f);
		float rate = Mathf.Clamp((float)prog_cnt / (float)value, 0.0f, 1.0f);
		if (bAchieve)
			rate = 1.0f;

		// Hidden for collected rows and accrue-connect rows, so only a visible gauge is resized.
		objGauge.SetActive(!bGetReward && !bOpenFromAccrueConnect);
		if (objGauge.activeSelf)
			imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * max);
	}

	/// <summary>
	/// Formats the description key with two arguments, by default the goal values as numbers. The
	/// switch swaps in names for event types whose goals are IDs. A failed unit or league lookup
	/// leaves the first argument empty instead of the raw ID.
	/// </summary>
	void _set_title(JDict.JDictEventInfo dict_info)
	{
		string goal1 = dict_info.m_nGoalValue1.ToString();
		string goal2 = dict_info.m_nGoalValue2.ToString();

		switch ((JDict.ELocalEvent)dict_info.m_byEventType)
		{
			case JDict.ELocalEvent.eDunClear:
			case JDict.ELocalEvent.eEliteDunClear:
			{
				goal1 = Info.Dungeon.GetDungeonName((short)dict_info.m_nGoalValue1, true);
			}
			break;
			case JDict.ELocalEvent.eUnitGain:
			{
				goal1 = string.Empty;
				JDict.DictUnitInfo dictUnit = Info.Unit.GetUnit((short)dict_info.m_nGoalValue1);
				if (dictUnit != null)
					goal1 = dictUnit.m_strName;
			}
			break;
			case JDict.ELocalEvent.eUnitUpgStep:
			case JDict.ELocalEvent.eEquipUpgStep:
			{
				goal2 = Info.GetGradeColor(Info.Unit.GetUnitPromotion((byte)dict_info.m_nGoalValue2));
			}
			break;
			case JDict.ELocalEvent.eLenusLeague:
			{
				goal1 = string.Empty;
				JDict.JDictLenusLeagueCommon dictCommon = Info.Reward.GetLenusLeague((byte)dict_info.m_nGoalValue1);
				if (dictCommon != null)
					goal1 = dictCommon.m_strLeagueName + " " + dictCommon.m_byLeagueStep;
			}
			break;
		}
		textTitle.text = STR.Get(dict_info.m_strDesc, goal1, goal2);
	}

	/// <summary>
	/// Dungeon-boss and unit-defeat events use slot 0 for the target unit, hide slot 1 and put the
	/// first two items in slots 2 and 3. Other events put item i in slot i.
	/// </summary>
	int _set_reward(JDict.JDictEventInfo dict_info)
	{
		int value = dict_info.m_nGoalValue1;

		if (dict_info.m_byEventType == (byte)JDict.ELocalEvent.eElitDunDefault ||
			 dict_info.m_byEventType == (byte)JDict.ELocalEvent.eElitDunEvent ||
			 dict_info.m_byEventType == (byte)JDict.ELocalEvent.eUnitDefeat)
		{
			for (int i = 0; i < slotReward.Length - 2; ++i)
			{
				// Slots with no item or with reward type 0 are hidden; for example, one item shows
				// slot 2 and hides slot 3.
				if (i >= dict_info.m_listItem.Count)
				{
					slotReward[i + 2].gameObject.SetActive(false);
					continue;
				}
				if (dict_info.m_listItem[i].m_byRewardType == 0)
				{
					slotReward[i + 2].gameObject.SetActive(false);
					continue;
				}
				slotReward[i + 2].SetRewardInfo(dict_info.m_listItem[i], isNew: true);
				slotReward[i + 2].Optimize();
			}

			slotReward[1].gameObject.SetActive(false);

			string achieveStr = string.Empty;
			if (dict_info.m_byEventType == (byte)JDict.ELocalEvent.eElitDunDefault ||
			 	dict_info.m_byEventType == (byte)JDict.ELocalEvent.eElitDunEvent)
			{
				achieveStr = "UI0970";
				JDict.JDictDungeonInfo dictDun = null;
				if (Info.Dungeon.GetDictDuneonInfo((short)dict_info.m_nGoalValue1, ref dictDun))
				{
					JDict.DictUnitInfo dictBoss = Info.Unit.GetBossMonInfo((short)dictDun.m_sMonGroupID);
					if (dictBoss != null)
					{
						slotReward[0].SetUnitID((short)dictBoss.m_sUnitID);
						// Level is Info.Unit.GetUnitMaxExp of dungeon level plus one, capped at
						// 80, minus one; a level-10 dungeon uses GetUnitMaxExp(11) - 1.
						slotReward[0].SetUnitLv(
							Info.Unit.GetUnitMaxExp(Mathf.Min(80, dictDun.m_nLv + 1)) - 1);
						slotReward[0].SetBossMark(true);
					}
				}
			}
			else if (dict_info.m_byEventType == (byte)JDict.ELocalEvent.eUnitDefeat)
			{
				achieveStr = "UI0969";
				slotReward[0].SetUnitID((short)dict_info.m_nGoalValue1);
			}
			slotReward[0].Optimize();
			TooltipCreator.Add(slotReward[0]);
			textAchieveDesc.text = STR.Get(achieveStr);
			textAchieveDesc.gameObject.SetActive(true);

			// The first goal value holds a dungeon or unit ID here, so progress is shown against 1
			// instead.
			value = 1;
		}
		else 
		{
			if (dict_info.m_byEventType == (byte)JDict.ELocalEvent.eLocalNotice ||
				dict_info.m_byEventType == (byte)JDict.ELocalEvent.eSevenDay)
			{
				value = 1;
			}
				
			for (int i = 0; i < slotReward.Length; ++i)
			{
				if (i >= dict_info.m_listItem.Count)
				{
					slotReward[i].gameObject.SetActive(false);
					continue;
				}
				if (dict_info.m_listItem[i].m_byRewardType == 0)
				{
					slotReward[i].gameObject.SetActive(false);
					continue;
				}
				slotReward[i].SetRewardInfo(dict_info.m_listItem[i], isNew: true);
				slotReward[i].Optimize();
			}
		}

		return value;
	}

	/// <summary>
	/// Each call builds new materials from the UI/Grey shader.
	/// </summary>
	void _change_gray()
	{
		btnReward.enabled = false;
		btnEffReward.enabled = false;
		imgBtn.material = new Material(UnityEngine.Shader.Find("UI/Grey"));
		imgBtnIcon.material = new Material(UnityEngine.Shader.Find("UI/Grey"));
		imgBtnIcon.color = Color.gray;
		textBtnDesc.color = Color.gray;
	}

	/// <summary>
	/// Nothing is sent while Info.CheckMoneyMaxAmount reports true for the reward items.
	/// </summary>
	public void GetReward()
	{
		if (dictEvt != null && Info.CheckMoneyMaxAmount(dictEvt.m_listItem))
		{
			return;
		}

		FenviDex.JNetClient.Obj.EventRewardRecipt_REQ(sGroupID, byEventType, byStep);
	}

	/// <summary>
	/// Unlike the collected branch of SetInfo, this keeps the row's alpha and progress text.
	/// </summary>
	public void RefreshGetReward()
	{
		imgBtn.enabled = false;
		btnReward.enabled = false;
		btnEffReward.enabled = false;
		textBtnDesc.text = STR.Get("UI0968");
	}
}
