using JClass;
using JDict;
using FenviDex;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Info
{
	public partial class ChatContent
	{
		public JChatMsg.ContentType contType;

		public ChatFrom from;

		public string nick;

		public string text;

		public short id;

		public short lv;

		public long link_uid;

		public bool init_final;

		public string final;

		public DateTime date_time;

		public ChatContent(JChatMsg.ContentType contTypeTo, ChatFrom fromTo, string nickTo, string textTo, short idTo, short lvTo, DateTime date_timeTo, long link_uidTo)
		{
			contType = contTypeTo;
			from = fromTo;
			nick = nickTo;
			text = textTo;
			id = idTo;
			lv = lvTo;
			date_time = date_timeTo;
			link_uid = link_uidTo;
			// Runs after every field is assigned.
			SetStaticStr(text);
		}

		// A message that links nothing (link uid -1).
		public ChatContent(JChatMsg.ContentType contTypeTo, ChatFrom fromTo, string nickTo, string textTo, short idTo, short lvTo, DateTime date_timeTo)
			: this(contTypeTo, fromTo, nickTo, textTo, idTo, lvTo, date_timeTo, -1)
		{
		}
	}

	public static string GetTowerFieldBuff(JDictTowerFloorInfo infoFloor)
	{
		string text = string.Empty;
		JDictTowerBuffInfo buffInfo = Tower.GetBuffInfo(infoFloor.m_sFiledEffID1);
		if (buffInfo != null)
		{
			text += buffInfo.m_strName;
		}
		JDictTowerBuffInfo buffInfo2 = Tower.GetBuffInfo(infoFloor.m_sFiledEffID2);
		if (buffInfo2 != null)
		{
			// With only the second buff, the result starts with a space. With neither buff, UI0237
			// is returned.
			text = text + " " + buffInfo2.m_strName;
		}
		return (!string.IsNullOrEmpty(text)) ? text : STR.Get("UI0237");
	}

	public static string GetBotName(string botName)
	{
		if (!botName.Contains("@BotName"))
		{
			return botName;
		}
		// The digits after the eight-character "@BotName" marker are parsed, so the marker must
		// sit at the start and be followed only by digits, or int.Parse throws.
		int num = int.Parse(botName.Substring(8));
		// Remaps the bot number per selected server so the same bot shows different names on
		// different servers. For example, number 5 on server 2 with 100 names gives (4 + 66) % 100
		// + 1 = 71, which looks up "@BotName0071".
		num = (num - 1 + _sSelectServerUID * 33) % Strings.botNameCount + 1;
		return STR.Get("@BotName" + num.ToString("0000"));
	}

	public static string GetLeagueName(byte byLeagueID, int rank, bool nameOnly = false)
	{
		// League 0 with a rank of 100 or better is shown as league 12.
		if (byLeagueID == 0 && rank <= 100)
		{
			byLeagueID = 12;
		}
		JDictLenusLeagueCommon lenusLeague = Reward.GetLenusLeague(byLeagueID, rank);
		if (nameOnly)
		{
			return lenusLeague.m_strLeagueName;
		}
		// Step 0 leagues show the rank instead of a step, and rank 1 shows the bare name. Other
		// leagues append the step number directly, as in "Name3".
		if (lenusLeague.m_byLeagueStep == 0)
		{
			if (rank == 1)
			{
				return lenusLeague.m_strLeagueName;
			}
			return lenusLeague.m_strLeagueName + " " + STR.Get("UI0474", rank.ToString());
		}
		return lenusLeague.m_strLeagueName + lenusLeague.m_byLeagueStep;
	}

	public static void OpenPageSetParty(PartyType type)
	{
		PageSetParty pageSetParty = (PageSetParty)PageMgr.Add("PopupSetParty");
		pageSetParty.SetPartyType(type);
	}

	public static void StartBattle(PartyType type)
	{
		// The party type is set even for types not listed below, which load no scene.
		World.partyType = type;
		switch (type)
		{
		case PartyType.Battle:
		case PartyType.Labyrinth:
		case PartyType.Abyss:
		case PartyType.Lenus:
		case PartyType.GuildWar:
		case PartyType.Raid:
		case PartyType.TWR_Battle:
		case PartyType.TWR_Abyss:
		case PartyType.LenusSelected:
		case PartyType.GuildWarSelected:
		case PartyType.LenusAI:
		case PartyType.GuildRaid:
		case PartyType.HeltantDef:
		case PartyType.WorldRaid_1:
		case PartyType.EternityForest:
			PageMgr.LoadScene("Battle");
			break;
		case PartyType.Arena_1:
		case PartyType.Arena_2:
		case PartyType.Arena_3:
		case PartyType.DwarvenRob:
		case PartyType.TWR_Arena_1:
		case PartyType.TWR_Arena_2:
		case PartyType.TWR_Arena_3:
		case PartyType.TWR_Mine:
		case PartyType.LettiArena:
		case PartyType.Skirmish_1:
		case PartyType.Skirmish_2:
		case PartyType.Skirmish_3:
			PageMgr.LoadScene("BattleTeam");
			break;
		}
	}

	public static string MoneyToString(float fMoney)
	{
		// With "#" placeholders, zero would format as an empty string, so it is returned
		// explicitly. For example, 1234.5 gives "1,234.5".
		if (fMoney == 0f)
		{
			return "0";
		}
		return fMoney.ToString("#,###.##");
	}

	public static string MoneyToString(long nMoney)
	{
		if (nMoney == 0L)
		{
			return "0";
		}
		return nMoney.ToString("0,000");
	}

	public static string GetItemName(byte moneyType, short id, int amount)
	{
		string text = string.Empty;
		EMoneyType eMoneyType = (EMoneyType)moneyType;
		switch (eMoneyType)
		{
		case EMoneyType.eUnitPiece:
		{
			DictUnitInfo unit = Unit.GetUnit(id);
			text = STR.Get("UI0044") + unit.m_strName;
			break;
		}
		case EMoneyType.eItem:
		case EMoneyType.eItemPiece:
		{
			JDictItemInfo item = Item.GetItem(id);
			text = ((eMoneyType == EMoneyType.eItemPiece) ? (STR.Get("UI0044") + item.m_strName) : item.m_strName);
			break;
		}
		case EMoneyType.eConsumeItem:
		{
			JDictConsumeItemInfo consumeItem = ConsumeItem.GetConsumeItem(id);
			text = consumeItem.m_strName;
			break;
		}
		}
		// Money types 52 to 69 take their name from MoneyInfo, which overrides any name set by the
		// switch above.
		if ((int)eMoneyType > 51 && (int)eMoneyType < 70)
		{
			text = MoneyInfo.GetTypeName(eMoneyType);
		}
		// Amounts of zero or less get no " x N" suffix.
		if (amount > 0)
		{
			text = text + " x " + amount;
		}
		return text;
	}

	public static string GetRaidFieldName(string fieldName)
	{
		if (fieldName.Contains("Forest"))
		{
			return STR.Get("UI1142");
		}
		if (fieldName.Contains("Canyon"))
		{
			return STR.Get("UI1143");
		}
		return string.Empty;
	}

	/// <summary>
	/// Affects only the direct children of tr, not tr itself or deeper descendants.
	/// </summary>
	public static void SetUIEnable(Transform tr, bool enable)
	{
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform child = tr.GetChild(i);
			if (child == null)
			{
				continue;
			}
			MaskableGraphic component = child.GetComponent<MaskableGraphic>();
			if (component != null)
			{
				component.color = ((!enable) ? Color.grey : Color.white);
			}
			Button component2 = child.GetComponent<Button>();
			if (component2 != null)
			{
				component2.enabled = enable;
			}
			ButtonEffect component3 = child.GetComponent<ButtonEffect>();
			if (component3 != null)
			{
				component3.enabled = enable;
			}
		}
	}

	public static void SetButtonDisable(Button btn)
	{
		SetButtonEnable(btn, enable: false);
	}

	public static void SetButtonEnable(Button btn, bool enable = true, bool use_grey_col = false)
	{
		if (btn == null)
		{
			return;
		}
		btn.enabled = enable;
		ButtonEffect component = btn.GetComponent<ButtonEffect>();
		if ((bool)component)
		{
			component.enabled = enable;
		}
		if ((bool)btn.image)
		{
			if (use_grey_col)
			{
				btn.image.color = ((!enable) ? Color.grey : Color.white);
			}
			else
			{
				btn.image.material = ((!enable) ? new Material(Shader.Find("UI/Grey")) : null);
			}
		}
		for (int i = 0; i < btn.transform.childCount; i++)
		{
			Transform child = btn.transform.GetChild(i);
			if (child == null)
			{
				continue;
			}
			MaskableGraphic component2 = child.GetComponent<MaskableGraphic>();
			if (component2 == null)
			{
				continue;
			}
			// Text children get the cream colour when enabled rather than white. Children without
			// a MaskableGraphic are left unchanged.
			Text component3 = child.GetComponent<Text>();
			if (component3 != null)
			{
				component3.color = ((!enable) ? Color.grey : new Color(0.94f, 0.88f, 0.71f));
			}
			else
			{
				component2.color = ((!enable) ? Color.grey : Color.white);
			}
		}
	}

	public static string GetTrainingTypeName(ETrainingType type)
	{
		string result = string.Empty;
		switch (type)
		{
		case ETrainingType.eEasy:
			result = STR.Get("UI1161");
			break;
		case ETrainingType.eNormal:
			result = STR.Get("UI1162");
			break;
		case ETrainingType.eHard:
			result = STR.Get("UI1163");
			break;
		case ETrainingType.eHell:
			result = STR.Get("UI1164");
			break;
		}
		return result;
	}

	public static void ArrangeItemList(ref List<JResultRandomBoxInfo> listArrangeItem, JDropInfo jDropInfo, bool reverseOrder = false)
	{
		for (int i = 0; i < jDropInfo.m_listUnitInfo.Count; i++)
		{
			// Whole units are added with a count of 0.
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eUnit, (short)jDropInfo.m_listUnitInfo[i].m_sUnitID, 0, reverseOrder);
		}
		for (int j = 0; j < jDropInfo.m_listUnitPieceInfo.Count; j++)
		{
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eUnitPiece, jDropInfo.m_listUnitPieceInfo[j].m_sUnitPieceID, jDropInfo.m_listUnitPieceInfo[j].m_nUnitPieceCnt, reverseOrder);
		}
		for (int k = 0; k < jDropInfo.m_listItemInfo.Count; k++)
		{
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eItem, jDropInfo.m_listItemInfo[k].m_sItemID, jDropInfo.m_listItemInfo[k].m_nItemCnt, reverseOrder);
		}
		for (int l = 0; l < jDropInfo.m_listItemPieceInfo.Count; l++)
		{
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eItemPiece, jDropInfo.m_listItemPieceInfo[l].m_sItemPieceID, jDropInfo.m_listItemPieceInfo[l].m_nItemPieceCnt, reverseOrder);
		}
		for (int m = 0; m < jDropInfo.m_listConsumeItemInfo.Count; m++)
		{
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eConsumeItem, jDropInfo.m_listConsumeItemInfo[m].m_sConsumeItemID, jDropInfo.m_listConsumeItemInfo[m].m_nConsumeItemCnt, reverseOrder);
		}
		for (int n = 0; n < jDropInfo.m_listSpiritStoneInfo.Count; n++)
		{
			ArrangeItemList(ref listArrangeItem, ERandomBoxRewardType.eSpiritStone, jDropInfo.m_listSpiritStoneInfo[n].m_sSpiritStoneID, jDropInfo.m_listSpiritStoneInfo[n].m_nSpiritStoneCnt, reverseOrder);
		}
	}

	private static void ArrangeItemList(ref List<JResultRandomBoxInfo> listArrangeItem, ERandomBoxRewardType type, short id, int count, bool reverseOrder)
	{
		for (int i = 0; i < listArrangeItem.Count; i++)
		{
			// Entries with the same reward type and ID are merged by adding counts, and the merged
			// entry keeps its position.
			if (listArrangeItem[i].m_byRewardType == (byte)type && listArrangeItem[i].m_sRewardID == id)
			{
				listArrangeItem[i].m_nCount += count;
				return;
			}
		}
		// New entries go to the front when reverseOrder is set, so later categories and drops end
		// up listed first.
		if (reverseOrder)
		{
			listArrangeItem.Insert(0, new JResultRandomBoxInfo(type, id, count));
		}
		else
		{
			listArrangeItem.Add(new JResultRandomBoxInfo(type, id, count));
		}
	}

	public static void EnterContentScene(EContentType type)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		switch (type)
		{
		case EContentType.eAdventure:
			text = "Adventure";
			text2 = "SelectZone";
			break;
		case EContentType.eGreatMaze:
			text = "GreatMaze";
			text2 = "GreatMaze";
			break;
		case EContentType.eGuild:
			text = "Guild";
			text2 = "Guild";
			break;
		case EContentType.eAbyss:
			text = "Abyss";
			text2 = "SelectZone";
			break;
		case EContentType.eRandomBox:
			text = "RandomBox";
			text2 = "Dimension";
			break;
		case EContentType.eRaid:
			text = "Raid";
			text2 = "Raid";
			break;
		case EContentType.eLenus:
			text = "PVP";
			text2 = "Lenus";
			break;
		case EContentType.eArena:
			text = "TopWar";
			text2 = "Arena";
			break;
		case EContentType.eMine:
			text = "Mine";
			text2 = "DwarvenMine";
			break;
		case EContentType.eTower:
			text = "Tower";
			text2 = "Tower";
			break;
		case EContentType.eLettiArena:
			text = "Letti";
			text2 = "LettiArena";
			break;
		case EContentType.eGuildRaid:
			text = string.Empty;
			text2 = "SelectZone";
			break;
		case EContentType.eHeltantDef:
			text = "HeltantDef";
			text2 = "HeltantDefence";
			break;
		case EContentType.eEternityForest:
			text = "EternityForest";
			text2 = "EternityForest";
			break;
		}
		// The content-open check comes after the switch but before any camera or scene change, so
		// a closed content only shows a message.
		if (!IsOnContentByContentType(type))
		{
			PageMgr.AddSystemMessage(STR.Get("UI0060"));
			return;
		}
		// Content types not in the switch have no scene and return here silently.
		if (text2 == string.Empty)
		{
			return;
		}
		// Guild raid has no content point label, so it skips the camera zoom and only loads the
		// scene.
		if (!string.IsNullOrEmpty(text))
		{
			CameraGate.last_point = text;
			// Zooms only while the gate page is up and the quest list is closed. contentPoint
			// stays null if no label matches.
			if ((bool)PageGate.obj && PageQuestList.obj == null)
			{
				ContentPoint contentPoint = null;
				ContentPoint[] array = UnityEngine.Object.FindObjectsOfType<ContentPoint>();
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].rtLabel.name == text)
					{
						contentPoint = array[i];
						break;
					}
				}
				CameraGate component = Camera.main.GetComponent<CameraGate>();
				component.StartZoom(contentPoint, string.Empty);
			}
		}
		PageMgr.LoadScene(text2);
		// Zone type and chat channel are set after LoadScene is requested.
		switch (type)
		{
		case EContentType.eAbyss:
			zoneType = EZoneType.eAbyss;
			break;
		case EContentType.eGuildRaid:
			zoneType = EZoneType.eRaid;
			break;
		case EContentType.eHeltantDef:
			JChatClient.Obj.ChatChannelChange_REQ(HeltantDefEnterChatChannel);
			break;
		}
	}

	public static void SetEnableElt(bool enable, Transform tran)
	{
		Image component = tran.GetComponent<Image>();
		if ((bool)component)
		{
			component.color = ((!enable) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white);
		}
		Button component2 = tran.GetComponent<Button>();
		if ((bool)component2)
		{
			component2.enabled = enable;
		}
		ButtonEffect component3 = tran.GetComponent<ButtonEffect>();
		if ((bool)component3)
		{
			component3.enabled = enable;
		}
		// Unlike SetButtonEnable, children are hidden entirely rather than greyed.
		for (int i = 0; i < tran.childCount; i++)
		{
			tran.GetChild(i).gameObject.SetActive(enable);
		}
	}

	public static string GetScoreIndicator(int curScore, int topScore)
	{
		// A current score above the top score is shown green, one below it red, and a tie grey.
		if (topScore < curScore)
		{
			return "<color=#00FF00>" + STR.Get("UI1562") + "</color>";
		}
		if (topScore > curScore)
		{
			return "<color=#FF0000>" + STR.Get("UI1563") + "</color>";
		}
		return "<color=#808080>" + STR.Get("UI1564") + "</color>";
	}

	/// <summary>
	/// Grades by rate: at or below 0 is F, below 0.2 is D, below 0.5 is C, below 0.8 is B, below 1
	/// is A, and 1 or more is S. A non-empty str replaces the letter but keeps the colour.
	/// </summary>
	public static string GetScoreColorSTR(float rate, string str = "")
	{
		if (rate <= 0f)
		{
			return "<color=#808080>" + ((!string.IsNullOrEmpty(str)) ? str : "F") + "</color>";
		}
		if (rate < 0.2f)
		{
			return "<color=#FF0000>" + ((!string.IsNullOrEmpty(str)) ? str : "D") + "</color>";
		}
		if (rate < 0.5f)
		{
			return "<color=#FF5E00>" + ((!string.IsNullOrEmpty(str)) ? str : "C") + "</color>";
		}
		if (rate < 0.8f)
		{
			return "<color=#FFD859>" + ((!string.IsNullOrEmpty(str)) ? str : "B") + "</color>";
		}
		if (rate < 1f)
		{
			return "<color=#B4EB37>" + ((!string.IsNullOrEmpty(str)) ? str : "A") + "</color>";
		}
		return "<color=#00ff00>" + ((!string.IsNullOrEmpty(str)) ? str : "S") + "</color>";
	}

	public static string GetScoreSTR(int curScore, int maxScore)
	{
		// Max(1, maxScore) avoids dividing by zero when maxScore is 0 or negative.
		float rate = (float)curScore / Mathf.Max(1f, maxScore);
		// Both numbers are padded to the width of maxScore so the columns line up. For example, 7
		// of 120 gives "  7 / 120", with rate 0.058 coloured as D.
		int num = maxScore.ToString().Length;
		string str = string.Format("{0," + num + "}", curScore.ToString());
		string str2 = string.Format("{0,-" + num + "}", maxScore.ToString());
		return GetScoreColorSTR(rate, str) + " / " + str2;
	}

	public static void Vibrate()
	{
		if (optionInfo.Get(JOptionInfo.EOptionType.Vibration) == 1)
		{
			Handheld.Vibrate();
		}
	}

	public static bool IsLbyLastFloor(short sLbyID)
	{
		// An unknown labyrinth ID counts as not the last floor.
		if (!Labyrinth.m_dicLabyrinthList.TryGetValue(sLbyID, out JDictLabyrinthInfo value))
		{
			return false;
		}
		return value.m_byFloor == labyrinthProg.lbyMaxFloor;
	}

	public static void ConnectGuildWar()
	{
		// The waiting popup is opened before connecting, so it is already up when the connection
		// result arrives.
		PageWaiting pageWaiting = (PageWaiting)PageMgr.Add("PopupWaiting");
		pageWaiting.timeout_cmd = "nothing";
		JGuildClient.Obj.Connect();
	}

	public static string GetSTRSpiritClass(byte byClass)
	{
		string text = string.Empty;
		switch ((ESpiritClass)byClass)
		{
		case ESpiritClass.eCommon:
			text = "<color=#eeeeee>" + STR.Get("UI1876");
			break;
		case ESpiritClass.eRare:
			text = "<color=#53a6dd>" + STR.Get("UI1877");
			break;
		case ESpiritClass.eLegend:
			text = "<color=#c057ed>" + STR.Get("UI1878");
			break;
		}
		return text + "</color>";
	}

	public static void ShowGainPlace(short id, DynamicSlot.ESlotCategory slotCat)
	{
		// -1 means no item, so no popup opens.
		if (id == -1)
		{
			return;
		}
		byte type = 0;
		switch (slotCat)
		{
		case DynamicSlot.ESlotCategory.Item:
			type = 3;
			break;
		case DynamicSlot.ESlotCategory.Unit:
			type = 2;
			break;
		case DynamicSlot.ESlotCategory.ConsumeItem:
			type = 5;
			break;
		case DynamicSlot.ESlotCategory.SpiritStone:
			type = 6;
			break;
		// An unknown category logs an error but still opens the popup with type 0.
		default:
			Debug.LogError("Unexpected Item Type !!!");
			break;
		}
		PageGainPlace pageGainPlace = (PageGainPlace)PageMgr.Add("PopupGainPlace");
		pageGainPlace.SetGainInfo(id, type);
	}

	public static void GetEquipableUnit(short sItemID, ref List<short> listUnit)
	{
		foreach (DictUnitInfo value in Unit.dicUnit.Values)
		{
			byte b = 0;
			JUnitInfo unitInfoByID = GetUnitInfoByID((short)value.m_sUnitID);
			if (unitInfoByID != null)
			{
				b = unitInfoByID.m_byUpgStep;
			}
			Dictionary<byte, JDictEquipInfo> equipInfo = Item.GetEquipInfo((short)value.m_sUnitID);
			if (equipInfo == null)
			{
				continue;
			}
			foreach (JDictEquipInfo value2 in equipInfo.Values)
			{
				foreach (KeyValuePair<byte, short> dictEvolutionGrade in value2.m_dictEvolutionGrade)
				{
					// Only evolution grades above the unit's current upgrade step count. Units the
					// player does not own use step 0.
					if (dictEvolutionGrade.Key < b + 1)
					{
						continue;
					}
					JDictCompExpressionInfo itemCompose = Item.GetItemCompose(dictEvolutionGrade.Value);
					if (itemCompose == null)
					{
						continue;
					}
					if (itemCompose.m_dictEvoMaterialItem.ContainsKey(sItemID))
					{
						listUnit.Add((short)value.m_sUnitID);
						break;
					}
					// Looks one level down. The item also counts if it is a material of a
					// non-piece material.
					foreach (short key in itemCompose.m_dictEvoMaterialItem.Keys)
					{
						JDictItemInfo item = Item.GetItem(key);
						if (item == null)
						{
							continue;
						}
						if (!item.m_bCompPiece)
						{
							JDictCompExpressionInfo itemCompose2 = Item.GetItemCompose(item.m_sCompExpressionID);
							if (itemCompose2 != null && itemCompose2.m_dictEvoMaterialItem.ContainsKey(sItemID))
							{
								listUnit.Add((short)value.m_sUnitID);
								break;
							}
						}
					}
					// This and the check below stop scanning the unit once it has been added, so
					// each call adds a unit at most once. The list is not cleared and keeps
					// whatever the caller passed in.
					if (listUnit.Contains((short)value.m_sUnitID))
					{
						break;
					}
				}
				if (listUnit.Contains((short)value.m_sUnitID))
				{
					break;
				}
			}
		}
	}

	public static void SetAchieveUnitMotion(short unitID)
	{
		List<short> achieveUnitMotionList = GetAchieveUnitMotionList();
		if (achieveUnitMotionList.Contains(unitID))
		{
			return;
		}
		string empty = string.Empty;
		// Stored as comma-separated IDs. The first ID is written without a leading comma, and IDs
		// already present are not appended again.
		if (PlayerPrefs.HasKey(ACHIEVE_UNIT_MOTION_SAVE_KEY))
		{
			empty = PlayerPrefs.GetString(ACHIEVE_UNIT_MOTION_SAVE_KEY);
			PlayerPrefs.SetString(ACHIEVE_UNIT_MOTION_SAVE_KEY, empty + "," + unitID);
		}
		else
		{
			PlayerPrefs.SetString(ACHIEVE_UNIT_MOTION_SAVE_KEY, unitID.ToString());
		}
	}

	public static List<short> GetAchieveUnitMotionList()
	{
		List<short> list = new List<short>();
		// A missing key reads as an empty string, which splits to one empty entry and yields an
		// empty list. A non-numeric entry makes short.Parse throw.
		string[] array = PlayerPrefs.GetString(ACHIEVE_UNIT_MOTION_SAVE_KEY).Split(',');
		for (int i = 0; i < array.Length; i++)
		{
			if (!(array[i] == string.Empty) && array[i] != null)
			{
				list.Add(short.Parse(array[i]));
			}
		}
		return list;
	}

	public static void CheckAchieveAlarm()
	{
		// This only ever sets the flag and never clears it.
		if (achieveCompList.Count != 0)
		{
			isGetRewardAchieve = true;
		}
	}

	public static void GetAchieveNameAndDesc(JDictAchieveInfo dictAchieveInfo, ref string achieveName, ref string achieveDesc)
	{
		achieveName = dictAchieveInfo.m_strName;
		achieveDesc = dictAchieveInfo.m_strDesc;
		string text = string.Empty;
		if (dictAchieveInfo.m_byProgType == 0)
		{
			achieveName = STR.Get(achieveName, dictAchieveInfo.m_nValue.ToString());
			achieveDesc = STR.Get(achieveDesc, dictAchieveInfo.m_nValue.ToString());
			text = " (" + dictAchieveInfo.m_sStep + ")";
		}
		if (dictAchieveInfo.m_sAchieveType >= 2001 && dictAchieveInfo.m_sAchieveType <= 3000)
		{
			// Achievement types 2001 to 3000 map to chapter ID type - 2001, so 2005 refers to
			// chapter 4. UI1144 is the fallback when the chapter is missing.
			int id = dictAchieveInfo.m_sAchieveType - 2001;
			string @string = STR.Get("UI1144");
			string text2 = STR.Get("UI1144");
			JDictChapterInfo chapterInfo = Dungeon.GetChapterInfo((short)id);
			if (chapterInfo != null)
			{
				@string = chapterInfo.m_strName;
				text2 = STR.Get("UI0142", chapterInfo.m_sChapterID.ToString()) + ". " + chapterInfo.m_strName;
			}
			achieveName = STR.Get(achieveName, @string);
			achieveDesc = STR.Get(achieveDesc, text2);
		}
		// The step suffix is added last, after any chapter formatting of the name.
		achieveName = achieveName + text;
	}

	public static void SetAchieveStory(bool isChapter, short keyID, short valueID)
	{
		string empty = string.Empty;
		// Chapter and group progress use separate key prefixes, so the same keyID does not collide
		// between them.
		empty = ((!isChapter) ? ("achieve_story_group_save_key_" + keyID) : ("achieve_story_chapter_save_key_" + keyID));
		List<short> achieveStoryList = GetAchieveStoryList(isChapter, keyID);
		if (achieveStoryList.Contains(valueID))
		{
			return;
		}
		string empty2 = string.Empty;
		if (PlayerPrefs.HasKey(empty))
		{
			empty2 = PlayerPrefs.GetString(empty);
			PlayerPrefs.SetString(empty, empty2 + "," + valueID);
		}
		else
		{
			PlayerPrefs.SetString(empty, valueID.ToString());
		}
	}

	public static List<short> GetAchieveStoryList(bool isChapter, short keyID)
	{
		string empty = string.Empty;
		empty = ((!isChapter) ? ("achieve_story_group_save_key_" + keyID) : ("achieve_story_chapter_save_key_" + keyID));
		List<short> list = new List<short>();
		string[] array = PlayerPrefs.GetString(empty).Split(',');
		for (int i = 0; i < array.Length; i++)
		{
			if (!(array[i] == string.Empty) && array[i] != null)
			{
				list.Add(short.Parse(array[i]));
			}
		}
		return list;
	}

	public static JDictDungeonInfo GetHighLevelDun(EDunType dunType)
	{
		byte b = (byte)dunType;
		JDictDungeonInfo result = new JDictDungeonInfo();
		foreach (JDictDungeonInfo value in Dungeon.m_dictDunInfo.Values)
		{
			// A dungeon replaces the current best only if it is unlocked by account level, its
			// level is not lower and its ID is strictly greater. If nothing matches, a
			// default-constructed info is returned rather than null.
			if (accountLv >= value.m_nLv && b == (int)value.m_byDunType && result.m_nLv <= value.m_nLv && result.m_sDunID < value.m_sDunID)
			{
				result = value;
			}
		}
		return result;
	}

	public static long ToWorldRaidScore(long val)
	{
		// Integer division truncates, so 12345 becomes 123.
		return val / 100;
	}

	public static bool IsPointerOverGameObject()
	{
		if (!EventSystem.current)
		{
			return false;
		}
		// Only touches are checked here, so a mouse pointer never makes this return true.
		for (int i = 0; i < Input.touches.Length; i++)
		{
			if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsPointerOverGameObject(Transform checkRoot)
	{
		if (!EventSystem.current)
		{
			return false;
		}
		if (EventSystem.current.currentSelectedGameObject == null)
		{
			return false;
		}
		// Returns true only when checkRoot is a strict ancestor of the selected object. The
		// selected object being checkRoot itself gives false.
		for (Transform transform = EventSystem.current.currentSelectedGameObject.transform; transform.parent != null; transform = transform.parent)
		{
			if (transform.parent == checkRoot)
			{
				return true;
			}
		}
		return false;
	}

	public static int GetNeedComposeItemCount(EMoneyType type, short compItemID, short matItemID)
	{
		if (type != EMoneyType.eItem && type != EMoneyType.eItemPiece)
		{
			return 0;
		}
		JDictCompExpressionInfo itemCompose = Item.GetItemCompose(compItemID);
		if (itemCompose == null)
		{
			return 0;
		}
		int num = 0;
		if (!itemCompose.m_dictEvoMaterialItem.ContainsKey(matItemID))
		{
			return 0;
		}
		JDictItemInfo item = Item.GetItem(matItemID);
		switch (type)
		{
		case EMoneyType.eItem:
			num = itemCompose.m_dictEvoMaterialItem[matItemID] - jAccountInfo.GetCurAmount(EMoneyType.eItem, matItemID);
			break;
		case EMoneyType.eItemPiece:
			// Missing whole items are converted to pieces before subtracting owned pieces. For
			// example, needing 3, owning 1, at 10 pieces each, with 5 pieces owned gives (3 - 1) *
			// 10 - 5 = 15.
			num = (itemCompose.m_dictEvoMaterialItem[matItemID] - jAccountInfo.GetCurAmount(EMoneyType.eItem, matItemID)) * item.m_nCompReqPieceCnt;
			num -= jAccountInfo.GetCurAmount(type, matItemID);
			break;
		}
		// A surplus gives a negative count, so the result is clamped to zero.
		return Mathf.Max(num, 0);
	}

	public static void AutoBattleMsgBox(string str)
	{
		string command = "finish_auto_battle";
		PageMsgBox pageMsgBox = PageMgr.AddMsgBox();
		pageMsgBox.SetTitle("UI0116");
		pageMsgBox.SetText(str);
		pageMsgBox.SetBtnYes("UI0003", command);
		// While a matching page is open, the box's command runs at once instead of waiting for the
		// yes button.
		if (PageLenusMatching.obj != null || PageLenusPVPUserInfo.obj != null || PageRaidMatchingInfo.obj != null)
		{
			pageMsgBox.ExcuteCommand(command);
		}
	}

	public static void ContinuousDropResult()
	{
		if (!continuousUseItem.m_dropItem.isDrop)
		{
			PageMgr.AddSystemMessage("UI2154");
			return;
		}
		// The continuous-use state is reset only after the popup has been given its drop info.
		PageMgr.Add("PopupMultipleReward");
		PageMultipleReward.obj.SetReward(continuousUseItem.m_dropItem, new List<JMoneyInfo>(), isComplete: false);
		continuousUseItem.Init();
	}

	public static void OpenAnotherUnitInfo()
	{
		PageAnotherUnitInfo pageAnotherUnitInfo = (PageAnotherUnitInfo)PageMgr.Add("PopupAnotherUnitInfo");
		pageAnotherUnitInfo.SetAnotherUnit();
	}

	public static string GetInfoStateName(EUnitInfoOpenState state)
	{
		string result = string.Empty;
		switch (state)
		{
		case EUnitInfoOpenState.eAllOpen:
			result = STR.Get("UI2191");
			break;
		case EUnitInfoOpenState.eGuildOpen:
			result = STR.Get("UI2192");
			break;
		case EUnitInfoOpenState.eClosed:
			result = STR.Get("UI2193");
			break;
		}
		return result;
	}

	public static short GetTodayHeroUnitID(EDunType type)
	{
		short result = -1;
		EDunType eDunType = type;
		// Only Lenus has a hero of the day. Other types get -1.
		if (eDunType != EDunType.eLenus)
		{
			return result;
		}
		return lenusTodayHeroUnitID;
	}
}
