/*
 * Static helpers for the game's UI layer, together with the shared play state that pages read and
 * write across scene loads. Most helpers turn dictionary rows (units, items, leagues,
 * achievements, quests) into display text through STR string-table lookups, or grey out and
 * re-enable Unity UI elements. Scene changes go through PageMgr: StartBattle sets World.partyType
 * and EnterContentScene sets zoneType around the LoadScene call, so later scenes can read them
 * back. Some id lists are stored as comma-separated strings in PlayerPrefs. The remaining-HP
 * dictionaries feed getters that return full health (1) when a uid has no entry.
 */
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

		/// <summary>
		/// Neither constructor sets init_final or final, so a new message starts with false and
		/// null.
		/// </summary>
		public bool init_final;

		public string final;

		public DateTime date_time;

		/// <summary>
		/// Every field except init_final and final is assigned before SetStaticStr runs, so that
		/// call sees a fully filled message.
		/// </summary>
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
			SetStaticStr(text);
		}

		// A message that links nothing (link uid -1).
		public ChatContent(JChatMsg.ContentType contTypeTo, ChatFrom fromTo, string nickTo, string textTo, short idTo, short lvTo, DateTime date_timeTo)
			: this(contTypeTo, fromTo, nickTo, textTo, idTo, lvTo, date_timeTo, -1)
		{
		}
	}

	/// <summary>
	/// Joins the names of the floor's two field effects with a space and skips an id that has no
	/// buff row. If neither id has a row, the STR entry UI0237 is returned instead of an empty
	/// string. If only the second buff is found, the result starts with a space.
	/// </summary>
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
		// Substring(8) skips the eight characters of "@BotName", so the marker must open the
		// string and the rest must parse as an int, or int.Parse throws.
		int num = int.Parse(botName.Substring(8));
		// Shifts the number by 33 for each step of the selected server uid and wraps it into
		// 1..botNameCount. For @BotName0005 on server uid 2 with 100 names: (5 - 1 + 66) % 100 + 1
		// = 71, which is looked up as @BotName0071.
		num = (num - 1 + _sSelectServerUID * 33) % Strings.botNameCount + 1;
		return STR.Get("@BotName" + num.ToString("0000"));
	}

	public static string GetLeagueName(byte byLeagueID, int rank, bool nameOnly = false)
	{
		// League id 0 with a rank within the top 100 is looked up as league 12.
		if (byLeagueID == 0 && rank <= 100)
		{
			byLeagueID = 12;
		}
		JDictLenusLeagueCommon lenusLeague = Reward.GetLenusLeague(byLeagueID, rank);
		if (nameOnly)
		{
			return lenusLeague.m_strLeagueName;
		}
		// A step-0 league shows its name plus the UI0474 rank text, except rank 1, which shows the
		// bare name. Any other league gets its step number appended with no space, e.g. the name
		// followed by 3.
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

	/// <summary>
	/// World.partyType is set before the switch, so it changes even for a type that matches no case
	/// and loads no scene.
	/// </summary>
	public static void StartBattle(PartyType type)
	{
		World.partyType = type;
		switch (type)
		{
		// These types load the Battle scene; the arena, tower arena, mine and skirmish types below
		// load BattleTeam instead.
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
		// The custom format prints nothing for zero, hence the explicit "0". Otherwise it shows up
		// to two decimals with current-culture group separators: 1234.5 gives 1,234.5, and 0.5
		// prints as .5.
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
		// Whole number with group separators: 1234567 gives 1,234,567 under a culture that groups
		// with commas.
		return nMoney.ToString("#,##0");
	}

	public static string GetItemName(byte moneyType, short id, int amount)
	{
		string text = string.Empty;
		EMoneyType eMoneyType = (EMoneyType)moneyType;
		// Unit pieces and item pieces get the UI0044 prefix before the name, items and consumables
		// get their plain name, and any other type starts empty.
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
		// Types 52 through 69 take their name from MoneyInfo.GetTypeName, replacing whatever the
		// switch set.
		if ((int)eMoneyType > 51 && (int)eMoneyType < 70)
		{
			text = MoneyInfo.GetTypeName(eMoneyType);
		}
		// A positive amount is appended, so 3 of an item gives the name followed by " x 3"; zero
		// or negative adds nothing.
		if (amount > 0)
		{
			text = text + " x " + amount;
		}
		return text;
	}

	public static string GetRaidFieldName(string fieldName)
	{
		// Matching is by substring and Forest is tested first, so a name containing both words
		// gives UI1142, and a name with neither gives an empty string.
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
	/// Touches only the direct children of tr, not tr itself or deeper descendants. Graphics go
	/// grey or white, and Button and ButtonEffect components are switched with enable.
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

	/// <summary>
	/// A null button is ignored. Disabling turns off the Button and any ButtonEffect, then greys
	/// the background either by tint (use_grey_col) or by a material using the UI/Grey shader.
	/// </summary>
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
				// Each disable builds a new Material. Enabling sets the material to null, which
				// returns the Image to Unity's default UI material.
				btn.image.material = ((!enable) ? new Material(Shader.Find("UI/Grey")) : null);
			}
		}
		// Direct children only: a Text label goes grey or back to the fixed colour (0.94, 0.88,
		// 0.71), any other graphic goes grey or white, and children with no MaskableGraphic are
		// left alone.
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
		// An unlisted training type gives an empty string.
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

	/// <summary>
	/// Folds every list of a drop into listArrangeItem in a fixed order: units, unit pieces, items,
	/// item pieces, consumables, spirit stones. Entries already present are merged by type and id,
	/// so one list can gather several drops. With reverseOrder each new entry is inserted at the
	/// front, so later categories end up first.
	/// </summary>
	public static void ArrangeItemList(ref List<JResultRandomBoxInfo> listArrangeItem, JDropInfo jDropInfo, bool reverseOrder = false)
	{
		for (int i = 0; i < jDropInfo.m_listUnitInfo.Count; i++)
		{
			// Units are added with count 0, so a repeated unit merges into one entry without its
			// count growing.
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

	/// <summary>
	/// Adds count to the first entry with the same reward type and id, then stops; a new entry is
	/// made only when none matches. Example: with (item 10, 2) already present, item 10 x 3 turns
	/// it into (item 10, 5).
	/// </summary>
	private static void ArrangeItemList(ref List<JResultRandomBoxInfo> listArrangeItem, ERandomBoxRewardType type, short id, int count, bool reverseOrder)
	{
		for (int i = 0; i < listArrangeItem.Count; i++)
		{
			if (listArrangeItem[i].m_byRewardType == (byte)type && listArrangeItem[i].m_sRewardID == id)
			{
				listArrangeItem[i].m_nCount += count;
				return;
			}
		}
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
		// text is the ContentPoint label the gate camera zooms to, and text2 is the scene to load.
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
		// The open check comes before the empty-scene check, so an unlisted type that is closed
		// still shows the UI0060 message.
		if (!IsOnContentByContentType(type))
		{
			PageMgr.AddSystemMessage(STR.Get("UI0060"));
			return;
		}
		// A type not in the switch leaves text2 empty and nothing further happens.
		if (text2 == string.Empty)
		{
			return;
		}
		// Guild raid has no label, so it loads its scene without touching the camera.
		if (!string.IsNullOrEmpty(text))
		{
			CameraGate.last_point = text;
			// The zoom runs only on the gate screen while no quest list is open. If no
			// ContentPoint label has the name, StartZoom is passed null.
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
		// These steps run after LoadScene is called. Abyss and guild raid set zoneType, and
		// Heltant defence asks the chat client to switch to HeltantDefEnterChatChannel.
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

	/// <summary>
	/// Unlike SetUIEnable, this acts on tran itself. Its Image becomes half-transparent grey (0.5,
	/// 0.5, 0.5, 0.5) when disabled, and its direct children are hidden or shown as whole
	/// GameObjects.
	/// </summary>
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
		for (int i = 0; i < tran.childCount; i++)
		{
			tran.GetChild(i).gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Returns green UI1562 when curScore beats topScore, red UI1563 when it is below, and grey
	/// UI1564 when they are equal.
	/// </summary>
	public static string GetScoreIndicator(int curScore, int topScore)
	{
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
	/// Grades a rate into colour bands: 0 or less is F, below 0.2 D, below 0.5 C, below 0.8 B,
	/// below 1 A, otherwise S. str replaces the grade letter when it is not empty. A rate of 0.6
	/// gives B in #FFD859.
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
		// A maxScore of 0 or below is divided as 1, so the rate stays finite.
		float rate = (float)curScore / Mathf.Max(1f, maxScore);
		// Both numbers are padded to the digit width of maxScore. For 45 of 120 the width is 3 and
		// the rate 0.375, giving the C colour tag around " 45" followed by " / 120".
		int num = maxScore.ToString().Length;
		string str = string.Format("{0," + num + "}", curScore.ToString());
		string str2 = string.Format("{0,-" + num + "}", maxScore.ToString());
		return GetScoreColorSTR(rate, str) + " / " + str2;
	}

	public static void Vibrate()
	{
		// Vibrates only when the Vibration option is stored as 1.
		if (optionInfo.Get(JOptionInfo.EOptionType.Vibration) == 1)
		{
			Handheld.Vibrate();
		}
	}

	public static bool IsLbyLastFloor(short sLbyID)
	{
		// An id missing from the labyrinth list gives false; otherwise the result is whether its
		// floor equals the progress's lbyMaxFloor.
		if (!Labyrinth.m_dicLabyrinthList.TryGetValue(sLbyID, out JDictLabyrinthInfo value))
		{
			return false;
		}
		return value.m_byFloor == labyrinthProg.lbyMaxFloor;
	}

	public static void ConnectGuildWar()
	{
		// The waiting popup is added with its timeout command set to "nothing" before Connect is
		// called.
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
		// The closing tag is appended whatever the class, so an unknown class yields just
		// "</color>".
		return text + "</color>";
	}

	public static void ShowGainPlace(short id, DynamicSlot.ESlotCategory slotCat)
	{
		// Id -1 opens nothing. The categories map to gain types 3, 2, 5 and 6; any other category
		// logs an error but still opens the popup with type 0.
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
		default:
			Debug.LogError("Unexpected Item Type !!!");
			break;
		}
		PageGainPlace pageGainPlace = (PageGainPlace)PageMgr.Add("PopupGainPlace");
		pageGainPlace.SetGainInfo(id, type);
	}

	/// <summary>
	/// Appends to listUnit, without clearing it, every unit whose equipment needs sItemID in an
	/// evolution grade above the account's upgrade step for that unit (step 0 when the unit is not
	/// owned). The item counts when it is a direct material of that grade's recipe, or a material
	/// in the recipe of one of that recipe's non-piece materials. Example: an owned unit at step 2
	/// is checked from grade 3 upward.
	/// </summary>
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
					// Grades at or below the current step are already passed and are skipped.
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
					// One level down: a material that is a whole item has its own recipe, which is
					// searched for sItemID.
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
					// These Contains checks carry the inner break outward, so a unit is added once
					// and its remaining grades and slots are not searched.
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

	/// <summary>
	/// Keeps a comma-separated list of unit ids under ACHIEVE_UNIT_MOTION_SAVE_KEY. An id already
	/// present is not added again, and the first id creates the key without a leading comma.
	/// </summary>
	public static void SetAchieveUnitMotion(short unitID)
	{
		List<short> achieveUnitMotionList = GetAchieveUnitMotionList();
		if (achieveUnitMotionList.Contains(unitID))
		{
			return;
		}
		string empty = string.Empty;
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
		// A missing key reads as an empty string, which splits into one empty entry and so yields
		// an empty list. short.Parse throws on a stored entry that is not a number.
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
		// Only raises the flag; an empty list leaves isGetRewardAchieve as it was.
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
		// Progress type 0 formats both texts with m_nValue, and its step in brackets is added to
		// the name at the very end.
		if (dictAchieveInfo.m_byProgType == 0)
		{
			achieveName = STR.Get(achieveName, dictAchieveInfo.m_nValue.ToString());
			achieveDesc = STR.Get(achieveDesc, dictAchieveInfo.m_nValue.ToString());
			text = " (" + dictAchieveInfo.m_sStep + ")";
		}
		// Achievement types 2001 to 3000 refer to a chapter whose id is the type minus 2001, so
		// 2005 reads chapter 4. The name gets the chapter name and the description gets a UI0142
		// chapter number plus the name; both fall back to UI1144 when the chapter row is missing.
		if (dictAchieveInfo.m_sAchieveType >= 2001 && dictAchieveInfo.m_sAchieveType <= 3000)
		{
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
		achieveName = achieveName + text;
	}

	public static void SetAchieveStory(bool isChapter, int keyID, short valueID)
	{
		// Narrows keyID to short, so values above 32767 wrap around.
		SetAchieveStory(isChapter, (short)keyID, valueID);
	}

	/// <summary>
	/// Uses the same comma-separated PlayerPrefs scheme as the unit motion list, with one key per
	/// keyID under a chapter or a group prefix. Duplicate values are skipped.
	/// </summary>
	public static void SetAchieveStory(bool isChapter, short keyID, short valueID)
	{
		string empty = string.Empty;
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

	/// <summary>
	/// Reads back the list SetAchieveStory builds; an unset key gives an empty list.
	/// </summary>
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

	/// <summary>
	/// Starts from an empty dungeon row and scans every dungeon of dunType whose level the account
	/// has reached. It takes a row whose level is at least the current pick's and whose id is
	/// higher. The pick depends on the order the dictionary yields its rows, and when none
	/// qualifies the empty row is returned.
	/// </summary>
	public static JDictDungeonInfo GetHighLevelDun(EDunType dunType)
	{
		byte b = (byte)dunType;
		JDictDungeonInfo result = new JDictDungeonInfo();
		foreach (JDictDungeonInfo value in Dungeon.m_dictDunInfo.Values)
		{
			if (accountLv >= value.m_nLv && b == (int)value.m_byDunType && result.m_nLv <= value.m_nLv && result.m_sDunID < value.m_sDunID)
			{
				result = value;
			}
		}
		return result;
	}

	public static long ToWorldRaidScore(long val)
	{
		// Integer division drops the last two digits: 12345 becomes 123.
		return val / 100;
	}

	public static bool IsPointerOverGameObject()
	{
		// The result is false without an EventSystem and also when there are no touches, since
		// only touch finger ids are tested.
		if (!EventSystem.current)
		{
			return false;
		}
		for (int i = 0; i < Input.touches.Length; i++)
		{
			if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the selected UI object, not the pointer: it returns true when that object lies
	/// anywhere below checkRoot. Each step compares a parent with checkRoot, so if the selected
	/// object is checkRoot itself the result is false.
	/// </summary>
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
		for (Transform transform = EventSystem.current.currentSelectedGameObject.transform; transform.parent != null; transform = transform.parent)
		{
			if (transform.parent == checkRoot)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns how many more of a material a recipe needs. For items it is the recipe amount minus
	/// whole items held: 3 needed with 1 held gives 2. For pieces the missing whole items are
	/// multiplied by m_nCompReqPieceCnt, then pieces held are subtracted: 3 needed, 1 held, 10 per
	/// item and 5 pieces held give 20 - 5 = 15.
	/// </summary>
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
			num = (itemCompose.m_dictEvoMaterialItem[matItemID] - jAccountInfo.GetCurAmount(EMoneyType.eItem, matItemID)) * item.m_nCompReqPieceCnt;
			num -= jAccountInfo.GetCurAmount(type, matItemID);
			break;
		}
		// A negative shortfall is clamped to 0; other money types, or a missing recipe or
		// material, also give 0.
		return Mathf.Max(num, 0);
	}

	public static void AutoBattleMsgBox(string str)
	{
		string command = "finish_auto_battle";
		PageMsgBox pageMsgBox = PageMgr.AddMsgBox();
		pageMsgBox.SetTitle("UI0116");
		pageMsgBox.SetText(str);
		pageMsgBox.SetBtnYes("UI0003", command);
		// When a Lenus matching, PVP user info or raid matching page is open, finish_auto_battle
		// runs at once instead of waiting for the yes button.
		if (PageLenusMatching.obj != null || PageLenusPVPUserInfo.obj != null || PageRaidMatchingInfo.obj != null)
		{
			pageMsgBox.ExcuteCommand(command);
		}
	}

	public static void ContinuousDropResult()
	{
		// Without a drop, only the UI2154 message is shown and continuousUseItem is not reset.
		if (!continuousUseItem.m_dropItem.isDrop)
		{
			PageMgr.AddSystemMessage("UI2154");
			return;
		}
		PageMgr.Add("PopupMultipleReward");
		// The reward popup receives m_dropItem before continuousUseItem.Init runs.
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
		// An unlisted state gives an empty string.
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
		// Only the Lenus dungeon type has a hero of the day; every other type gives -1.
		if (eDunType != EDunType.eLenus)
		{
			return result;
		}
		return lenusTodayHeroUnitID;
	}

	#region play state
	public static JGuildWarManager			GuildWarManager				= new JGuildWarManager();
	public static AutoBattleInfo			autoBattleInfo				= new AutoBattleInfo();
	public static PartyList					partyList;
	public static JOptionInfo				optionInfo					= new JOptionInfo();
	public static JStoryHistory				storyHistory				= new JStoryHistory();
	public static AnotherAccountInfo		anotherInfo					= new AnotherAccountInfo();
	public static ContinuousUseItem			continuousUseItem			= new ContinuousUseItem();
	public static SelectTributeItem			curSelTributeItem			= new SelectTributeItem();
	public static bool						dict_loading				= false;	// DictMgrUnity finished the tables
	/// <summary>
	/// EnterContentScene sets this for abyss and guild raid.
	/// </summary>
	public static EZoneType					zoneType					= EZoneType.eDun;
	public static SkirmishState				skirmishState				= SkirmishState.eNone;

	// selections carried from page to page
	public static short						curSelectedDunID			= -1;
	public static EDunType					curAdvDunType				= EDunType.eDunNomal;
	public static short						sNextStartDunID				= -1;
	public static short						sRestartDunID				= -1;
	public static bool						isFromGain					= false;
	public static long						curSelViewUnitUID			= -1;
	public static short						curSelOnlyViewUnitID		= -1;
	public static long						curSelViewSpiritUID			= -1;
	public static short						curSelOnlyViewSpiritID		= -1;
	public static short						curSelViewComposeItemID		= -1;
	public static short						curSelEvoItemID				= -1;
	public static short						curSelEvoMatItemID			= -1;
	public static long						curSelPosionUID				= -1;
	public static byte						byHelpContent				= 0;		// help page content (EHelpType)
	public static EAdContentType			curAdContentType			= EAdContentType.eMax;
	public static ArenaRecordElt			selRevengeRecord			= null;

	// labyrinth
	public static JLabyProgClient			labyrinthProg				= new JLabyProgClient();
	public static JLabyrinthProgInfo		lbyFieldProg				= new JLabyrinthProgInfo();
	public static JLabyrinthBattle			curLbyBattle				= new JLabyrinthBattle();
	/// <summary>
	/// Read-only views of labyrinthProg, so they change whenever that object does.
	/// </summary>
	public static ELbyType					curLbyType					{ get { return labyrinthProg.curLbyType; } }
	public static bool						isLbyNotSelected			{ get { return labyrinthProg.isNotSelected; } }
	public static bool						isLbyFloorClear				= false;
	public static float						lbyPlayTime_for_log			= 0f;

	// arena, tower arena, skirmish (best of three)
	public static JArenaResult				arenaResult					= new JArenaResult();
	public static JArenaResult				towerArenaResult			= new JArenaResult();
	public static JArenaResult				skirmishResult				= new JArenaResult();
	/// <summary>
	/// Round counters start at 1, and the Init methods below put them back there.
	/// </summary>
	public static byte						byCurArenaRound				= 1;
	public static byte						byCurTowerArenaRound		= 1;
	public static byte						byCurSkirmishRound			= 1;
	public static JArenaOtherInfo			jArenaEnemyInfo				= null;
	public static JArenaOtherInfo			jArenaRevengeEnemyInfo		= null;
	public static int						curArenaTopRank				= 0;
	public static int						preArenaTopRank				= 0;
	public static int						curArenaTopScore			= 0;
	public static int						preArenaTopScore			= 0;
	public static int						rewardArenaTopRank			= 0;
	public static float						towerArenaRemainTimeRate	= 0f;
	/// <summary>
	/// HP ratios keyed by unit uid; GetTowerEnemyHPRate reads the enemy map.
	/// </summary>
	public static Dictionary<long, float>	towerArenaRemainHP			= new Dictionary<long, float>();
	public static Dictionary<long, float>	towerArenaRemainHPEnemy		= new Dictionary<long, float>();
	public static Dictionary<long, float>	towerRemainHPEnemy			= new Dictionary<long, float>();
	public static JGuildWarSkirmishEnemyInfo	jSkirmishEnemyInfo		= null;
	public static long						skirmish_final_battle_enemy_uid	= -1;
	public static int						skirmish_final_battle_get_star	= 0;
	public static bool						sendSkirmishList			= false;

	// Lenus
	public static JLenusMyRankInfo			lenusMyRankInfo				= new JLenusMyRankInfo();
	public static JPVPUserInfo				lenusMatchingInfo			= new JPVPUserInfo();
	public static LenusAIInfo				lenusAIInfo					= new LenusAIInfo();
	public static List<long>				listLenusTeam				= new List<long>();
	public static List<long>				listRealEnemyUnitUID		= new List<long>();
	public static short						lenusPlayRemain				= 0;
	public static int						lenusRemainOpenSec			= 0;
	public static int[]						lenusRecord					= new int[2];	// [0] wins, [1] losses
	public static short						lenusTodayHeroUnitID		= -1;
	public static string					lenusFriendlyCode			= string.Empty;
	public static PageLenus.ETabType		lenusTab					= PageLenus.ETabType.Info;
	public static PageLenus.ETabPlayType	lenusRightTab				= PageLenus.ETabPlayType.PVP;
	public static byte						preLenusTopLeague			= 0;
	public static int						preLenusTopRank				= 0;
	public static bool						isHighPingPVP				= false;
	public static bool						isBotPVP					= false;
	public static bool						isAIPVP						= false;
	public static bool						isGoPlayFriendPVP			= false;
	public static bool						leaveLenusBattle			= false;
	public static bool						ReservePopupLenusReplay		= false;
	public static float						fAIPVPHpRatio				= 1f;

	// raids
	public static List<JBossUserInfo>		raidUsers					= new List<JBossUserInfo>();
	public static JArenaTeamInfo			raidPartyInfo				= null;
	public static JArenaTeamInfo			guildRaidHelperPartyInfo	= null;
	public static string					raidDunName					= "FieldRaid";
	public static int						raidRemainOpenSec			= 0;
	public static EWorldRaidState			stateWorldRaid				= EWorldRaidState.eNone;
	public static short						startGuildRaidDunIdx		= -1;
	public static bool						isStartGuildRaidBoss		= false;
	public static bool						checkRaidGuildUser			= false;
	public static Dictionary<long, float>	dictUnitHPRatio				= new Dictionary<long, float>();

	// abyss, helpers, mine robbery
	public static JAbyssInfo				jAbyssInfo					= null;
	public static Dictionary<byte, JAbyssInfo>	dictOtherAbyssInfo		= new Dictionary<byte, JAbyssInfo>();
	public static byte						abyssResetCnt				= 0;
	/// <summary>
	/// Read by GetAbyssHPRate, where a uid with no entry counts as full HP (1).
	/// </summary>
	public static Dictionary<long, float>	dictAbyssRemainHP			= new Dictionary<long, float>();
	public static JHelperUnitInfo			jHelperUnit					= null;
	public static Dictionary<int, JHelperUnitInfo>	dictHelperUnit		= new Dictionary<int, JHelperUnitInfo>();
	public static JGatherAutoInfo			mineRobAutoInfo				= new JGatherAutoInfo();
	public static List<JUnitInfo>			mineRobUnitList				= new List<JUnitInfo>();
	public static JGuildSkillInfo			mineRobGuildSkillInfo		= null;
	public static Dictionary<UtilSys.JShort, UtilSys.JByte>	mineRobAccountSkill	= null;
	public static Dictionary<short, float>	mineRobUnitScore			= null;
	public static Dictionary<long, JSpiritInfo>	mineRobSpiritActive		= null;
	public static byte						mineRobEnemyType			= 0;
	public static string					mineRobEnemyNick			= string.Empty;

	// guild war, Heltant defence
	public static JGWarPVPUserInfo			guildwarPVPEnemyInfo		= null;
	public static List<long>				listGuildWarTeam			= new List<long>();
	public static bool						isStartGuildWar				= false;
	public static bool						auto_move_guildwar			= false;
	public static bool						isHeltantDefReward			= false;
	public static bool						isHeltantDefAlarm			= false;

	// quests, achievements, events
	public static bool						bShowDailyQuest				= false;
	public static bool						isGetRewardQuest			= false;
	public static bool						isGetRewardDaily			= false;
	public static bool						isGetRewardAchieve			= false;
	/// <summary>
	/// Each key is a quest id that CheckQuestAlarm sorts into daily or normal.
	/// </summary>
	public static List<KeyValuePair<short, byte>>	questCompList		= new List<KeyValuePair<short, byte>>();
	public static List<short>				achieveCompList				= new List<short>();
	/// <summary>
	/// PlayerPrefs key of the comma-separated unit id list kept by SetAchieveUnitMotion.
	/// </summary>
	public const string						ACHIEVE_UNIT_MOTION_SAVE_KEY	= "achieve_unit_motion_save_key";
	public static bool						bAccountEventRead			= true;
	public static bool						bEventAchieve				= false;
	public static bool						bCarnivalOpen				= false;
	public static bool						bCarnivalAchieve			= false;
	public static bool						bAccrueConnectOpen			= false;
	public static bool						bAccrueConnectAchieve		= false;
	public static bool						bLuckyEventOpen				{ get { return nLuckyEventUID > 0; } }	// the top bar check names a running one
	public static byte						byLuckyCurStep				= 0;
	public static int						nLuckyEventUID				= 0;
	public static bool						showCouponBtn_IOS			= false;
	public static TimeStamp					tLastPeriodPackUpdate		= new TimeStamp();
	public const float						DELAY_SHOW_PACK_AD			= 0.5f;
	public static short						sVIPCandleRecTime			= 60;		// minutes per candle for VIP

	// Facebook friends (PageFriendList)
	public static List<FBFriendInfo>		FBFriendList				= new List<FBFriendInfo>();
	public static string					FBNextFriendURL				= string.Empty;
	public static string					FBPreviousFriendURL			= string.Empty;

	// Field scenes of the contents without a table entry.
	public const string						ABYSS_MAP_NAME				= "FieldAbyss";
	public const string						LENUS_MAP_NAME				= "FieldLenus";
	public const string						MINE_ROB_MAP_NAME			= "FieldMineRob";
	public const string						SKIRMISH_MAP_NAME			= "FieldSkirmish";
	public const string						ETERNITY_FOREST_MAP_NAME	= "FieldEternityForest";
	#endregion

	// The party is built after every static field of Info is set, in whichever file: it loads the
	// saved slots through GetUnitInfo.
	static Info()
	{
		partyList = new PartyList();
	}

	#region resets
	public static void InitArenaInfo()
	{
		// Empties the result and returns the arena to round 1.
		arenaResult.Init();
		byCurArenaRound = 1;
	}

	public static void InitArenaRevengeInfo()
	{
		jArenaRevengeEnemyInfo = null;
	}

	public static void InitTowerArenaInfo()
	{
		// Also clears the time rate and both tower arena HP maps, so every unit reads as full HP
		// through the getters' fallback.
		towerArenaResult.Init();
		byCurTowerArenaRound = 1;
		towerArenaRemainTimeRate = 0f;
		towerArenaRemainHP.Clear();
		towerArenaRemainHPEnemy.Clear();
	}

	public static void InitSkirmishInfo()
	{
		skirmishResult.Init();
		byCurSkirmishRound = 1;
	}

	// A new labyrinth day: the client forgets the last day's progress.
	public static void LabyrinthUIInit()
	{
		labyrinthProg.InitProg();
		curLbyBattle.Init();
		isLbyFloorClear = false;
	}
	#endregion

	#region remaining HP
	public static float GetAbyssHPRate(long uid)
	{
		float rate;
		// A uid with no entry counts as full HP (1).
		return dictAbyssRemainHP.TryGetValue(uid, out rate) ? rate : 1f;
	}

	// HP left to a unit (or an employed helper) in today's tower.
	public static float GetTowerHPRate(long uid)
	{
		// Lookup order is the player's unit HP, then an employed helper's m_fHP, then full HP (1).
		// With no tower data for today the result is 1.
		JTowerMyInfo today = PageTower.infoToday;
		if (today == null)
			return 1f;
		float rate;
		if (today.m_dicUnitHP != null && today.m_dicUnitHP.TryGetValue(uid, out rate))
			return rate;
		JTowerHelperInfo helper;
		if (today.m_dictHelperInfo != null && today.m_dictHelperInfo.TryGetValue(uid, out helper))
			return helper.m_fHP;
		return 1f;
	}

	public static float GetTowerEnemyHPRate(long uid)
	{
		float rate;
		return towerArenaRemainHPEnemy.TryGetValue(uid, out rate) ? rate : 1f;
	}

	/// <summary>
	/// A tower helper as a unit at the top of its level.
	/// </summary>
	public static JUnitHPInfo CreateTowerHPUnit(JTowerHelperInfo helper)
	{
		JUnitHPInfo unit = new JUnitHPInfo();
		unit.m_nUnitUID = helper.m_nUnitUID;
		unit.m_sUnitID = helper.m_sUnitID;
		// Experience one below the level's maximum keeps the helper at the top of its level: a
		// maximum of 5000 gives 4999, and a maximum of 0 is clamped to 0.
		unit.m_nUnitExp = Mathf.Max(0, Unit.GetUnitMaxExp(helper.m_sUnitLv) - 1);
		unit.m_byUnitGrade = helper.m_byGrade;
		unit.m_byUpgStep = Unit.GetMaxUpgStep(helper.m_sUnitLv, helper.m_sUnitID);
		// A level for each of its skill slots (a battle reads a skill's level from its slot).
		DictUnitInfo dict = Unit.Get(helper.m_sUnitID);
		// Each slot gets the helper's level, at least 1; with no unit row the list stays empty.
		for (int i = 0; dict != null && i < dict.m_listSkill.Count; ++i)
			unit.m_listSkillLv.Add((byte)Mathf.Max(1, helper.m_sUnitLv));
		unit.m_fHP = helper.m_fHP;
		return unit;
	}

	/// <summary>
	/// The enemy team of a tower arena round (1..3): the floor's bots, three per team, with the
	/// HP they kept from earlier rounds.
	/// </summary>
	public static List<JUnitInfo> GetTowerArenaTeamInfo(int nTeam, ref bool bShow)
	{
		List<JUnitInfo> list = new List<JUnitInfo>();
		JTowerFloorMyInfo floor = PageTower.infoCurFloor;
		// With no current floor, an empty list is returned and bShow is left as passed in.
		if (floor == null)
			return list;
		const int TEAM_SIZE = 3;
		// Team n reads bots (n-1)*3 to n*3-1: team 2 reads indices 3 to 5, and with 7 bots team 3
		// gets only index 6. A team number below 1 gives only negative indices, which are skipped,
		// leaving the list empty and bShow false.
		for (int i = (nTeam - 1) * TEAM_SIZE; i < nTeam * TEAM_SIZE && i < floor.m_listBot.Count; ++i)
		{
			if (i < 0)
				continue;
			list.Add(floor.m_listBot[i]);
		}
		bShow = list.Count > 0;
		return list;
	}
	#endregion

	#region units in battle
	public static bool isMyAccount(JBossUserInfo user)
	{
		// A null user is never counted as the player's own account.
		return user != null && user.m_nAccountUID == jAccountInfo.m_nAccountUID;
	}

	/// <summary>
	/// Level of a unit's skill: its slot's level (monsters keep theirs in the same list), 1 when
	/// the unit has no such slot.
	/// </summary>
	public static byte GetSkillLevel(JUnitInfo unitInfo, short sSkillID)
	{
		// The skill's position in the unit's dictionary skill list indexes m_listSkillLv. A
		// missing unit row, an unknown skill or a shorter level list gives 1, and a stored 0 is
		// raised to 1.
		DictUnitInfo dict = Unit.Get((short)unitInfo.m_sUnitID);
		if (dict == null)
			return 1;
		int idx = dict.m_listSkill.FindIndex(id => (short)id == sSkillID);
		if (idx < 0 || idx >= unitInfo.m_listSkillLv.Count)
			return 1;
		return (byte)Mathf.Max(1, (byte)unitInfo.m_listSkillLv[idx]);
	}

	/// <summary>
	/// The unit's skills that its promotion step has opened, in slot order.
	/// </summary>
	public static List<short> GetEnableSkillList(JUnitInfo unitInfo)
	{
		List<short> list = new List<short>();
		DictUnitInfo dict = Unit.Get((short)unitInfo.m_sUnitID);
		if (dict == null)
			return list;
		// The promotion row for the upgrade step gives the skill count; without a row every slot
		// is open. Example: 4 slots with m_bySkillCnt 2 give the first two skills.
		JDictUnitPromotion promotion = Unit.GetUnitPromotion((byte)unitInfo.m_byUpgStep);
		int count = (promotion != null) ? promotion.m_bySkillCnt : dict.m_listSkill.Count;
		for (int i = 0; i < dict.m_listSkill.Count && i < count; ++i)
			list.Add(dict.m_listSkill[i]);
		return list;
	}
	#endregion

	#region time and text
	/// <summary>
	/// Seconds as at most nUnits units, from the first one that is not zero, days down to
	/// seconds ("1d 2h", "3m 20s"); hour_min_only leaves the seconds out.
	/// </summary>
	public static string TimeToString(int nSec, int nUnits = 3, bool hour_min_only = false)
	{
		// Negative input counts as 0. Leading zero units are skipped, but never past the last
		// unit, so 0 s prints 0 with the seconds text (or the minutes text with hour_min_only).
		nSec = Mathf.Max(0, nSec);
		// Days are not wrapped. 93784 s splits into 1 day, 2 h, 3 min and 4 s, of which the first
		// three are printed. Zeros after the first shown unit still print, so 86405 s shows 1 day,
		// 0 hours and 0 minutes.
		int[] values = { nSec / 86400, nSec / 3600 % 24, nSec / 60 % 60, nSec % 60 };
		string[] keys = { "TIME_DAY", "TIME_HOUR", "UI0173", "UI0174" };
		int last = hour_min_only ? 2 : 3;
		int first = 0;
		while (first < last && values[first] == 0)
			++first;
		string result = string.Empty;
		for (int i = first; i <= last && i < first + nUnits; ++i)
			result += (result.Length > 0 ? " " : string.Empty) + values[i].ToString() + STR.Get(keys[i]);
		return result;
	}

	public static string TimeToString_HHMMSS(int nSec)
	{
		nSec = Mathf.Max(0, nSec);
		// Hours are not wrapped at 24: 90061 s gives 25:01:01.
		return (nSec / 3600).ToString("00") + ":" + (nSec / 60 % 60).ToString("00") + ":" + (nSec % 60).ToString("00");
	}

	// Minutes since a friend's or member's last connection; 0 = connected now.
	public static string GetLastConnectStr(short sMinutes)
	{
		// Zero or fewer minutes reads as connected now. Otherwise only the largest unit is shown:
		// 125 minutes is 7500 s and prints 2 hours.
		if (sMinutes <= 0)
			return STR.Get("LAST_CONNECT_NOW");
		return STR.Get("LAST_CONNECT_AGO", TimeToString(sMinutes * 60, 1));
	}

	// Hours since a robbery.
	public static string GetLastRobHourStr(short sHours)
	{
		// Anything below one hour is shown as one hour.
		return STR.Get("LAST_CONNECT_AGO", TimeToString(Mathf.Max(1, (int)sHours) * 3600, 1));
	}

	public static string GetLbyFloorName(short sLbyID)
	{
		JDictLabyrinthInfo info = Labyrinth.GetLabyrinInfo(sLbyID);
		return (info != null) ? info.m_strName : string.Empty;
	}

	public static string GetTowerBuffName(short sBuffID)
	{
		JDictTowerBuffInfo info = Tower.GetBuffInfo(sBuffID);
		return (info != null) ? info.m_strName : string.Empty;
	}
	#endregion

	#region colours
	public static void ChangeGray(Transform tr)
	{
		// Includes inactive descendants (the true argument) and tr's own graphic; nothing here
		// restores the colours.
		foreach (MaskableGraphic graphic in tr.GetComponentsInChildren<MaskableGraphic>(true))
			graphic.color = Color.grey;
	}

	public static Color GuildWarTileCol(GuildWarTile.TileColor eColor)
	{
		switch (eColor)
		{
			case GuildWarTile.TileColor.eWhite:			return new Color(0.85f, 0.85f, 0.85f);
			case GuildWarTile.TileColor.eBlack:			return new Color(0.55f, 0.55f, 0.55f);
			case GuildWarTile.TileColor.eRed:			return new Color(0.8f, 0.3f, 0.3f);
			case GuildWarTile.TileColor.eBlue:			return new Color(0.3f, 0.45f, 0.85f);
			case GuildWarTile.TileColor.eWhite_Red:		return new Color(1f, 0.6f, 0.6f);
			case GuildWarTile.TileColor.eWhite_Blue:	return new Color(0.6f, 0.7f, 1f);
		}
		// Unlisted tile colours give white.
		return Color.white;
	}

	public static Color GuildWarUnitShaderCol(EGuildWarTeam eTeam)
	{
		return (eTeam == EGuildWarTeam.eRed) ? new Color(1f, 0.35f, 0.35f) : new Color(0.35f, 0.55f, 1f);
	}

	public static Color GetArenaTeamColor(byte byTeam)
	{
		Color[] colors = { new Color(1f, 0.4f, 0.4f), new Color(0.4f, 0.6f, 1f), new Color(0.4f, 1f, 0.4f) };
		// Team numbers count from 1, and anything outside 1..3 is clamped, so 0 gives the first
		// colour and 5 the third.
		return colors[Mathf.Clamp(byTeam - 1, 0, colors.Length - 1)];
	}
	#endregion

	#region Lenus
	public static bool IsLenusLeagueChanged
	{
		// Compares the saved previous top league with the current one.
		get { return preLenusTopLeague != lenusMyRankInfo.m_byTopLeague; }
	}

	/// <summary>
	/// Cubic for raising the best Lenus rank from preLenusTopRank to the current top rank: the
	/// top-rank rewards of the ranks passed (the arena top-rank table).
	/// </summary>
	public static int GetLenusTopRankReward()
	{
		int nReward = 0;
		foreach (JDictRewardArenaTopRankInfo info in Reward.m_dictRewardArenaTopRank.Values)
		{
			// Sums m_nCubic over rank rows from the current top rank up to, but not including,
			// preLenusTopRank. A previous rank of 0 counts every row whose rank is at least the
			// current one. Rising from 50 to 45 adds ranks 45 to 49.
			if (info.m_nRank >= lenusMyRankInfo.m_nTopRank && (preLenusTopRank == 0 || info.m_nRank < preLenusTopRank))
				nReward += info.m_nCubic;
		}
		return nReward;
	}

	/// <summary>
	/// A friend battle link: go to Lenus (or use the open page) and match with the code.
	/// </summary>
	public static void GoPlayFriendPVP(string strCode)
	{
		// Below the Lenus level requirement, only the UI0060 message is shown and nothing is
		// stored.
		if (accountLv < Statics.m_byReqLevel_Lenus)
		{
			PageMgr.AddSystemMessage(STR.Get("UI0060"));
			return;
		}
		// The code, flag and tab are set before branching, so they are in place whichever path
		// runs.
		lenusFriendlyCode = strCode;
		isGoPlayFriendPVP = true;
		lenusRightTab = PageLenus.ETabPlayType.Friendly;
		if (PageLenus.obj != null)
			PageLenus.obj.PlayFriendPVP();
		else
			JNetClient.Obj.LenusList_REQ();
	}
	#endregion

	#region GF365
	public static bool JoinGF365()
	{
		// An account counts as joined when its registration id is not empty.
		return !string.IsNullOrEmpty(jAccountInfo.m_strGFGameRegId);
	}

	public static void ErrorMsgBoxGF365(string strErrMsg, string strGFGameRegID)
	{
		PageMsgBox msgbox = PageMgr.AddMsgBox();
		msgbox.SetTitle("UI0000");
		// The error text key is formatted with the registration id; the yes button carries no
		// command.
		msgbox.SetText(STR.Get(strErrMsg, strGFGameRegID));
		msgbox.SetBtnYes("UI0003", null);
	}
	#endregion

	#region Facebook friends
	// The game accounts of the listed Facebook friends (server answer, by Facebook id).
	public static void SetFBFreindList(Dictionary<string, JFriend> dictFriend)
	{
		foreach (FBFriendInfo friend in FBFriendList)
		{
			JFriend jFriend;
			// Friends are matched by strID; any the dictionary lacks keep their current info. The
			// open friend list page is redrawn afterwards.
			if (dictFriend.TryGetValue(friend.strID, out jFriend))
				friend.SetInfo(jFriend);
		}
		if (PageFriendList.obj != null)
			PageFriendList.obj.SetList();
	}

	// One page of the Facebook friend list and its paging links; the ids go to the server.
	public static void SetFBFriendData(FBFriendDataInfo data, List<string> listFriendID)
	{
		// Null paging links become empty strings and a null list becomes an empty one; the ids are
		// sent only when there are some.
		FBNextFriendURL = data.strNextURL ?? string.Empty;
		FBPreviousFriendURL = data.strPreviousURL ?? string.Empty;
		FBFriendList = data.listFriend ?? new List<FBFriendInfo>();
		if (listFriendID != null && listFriendID.Count > 0)
			JNetClient.Obj.FacebookFriend_List_REQ(listFriendID);
	}
	#endregion

	#region quests, shop, misc
	public static void GetQuestNameAndDesc(short sQuestID, byte byStep, int nGoalValue, ref string strName, ref string strDesc)
	{
		GetQuestNameAndDesc(Quest.GetQuestInfo(sQuestID), byStep, nGoalValue, ref strName, ref strDesc);
	}

	/// <summary>
	/// A quest step's name and description with its goal filled in ({0} goal value 1 or the
	/// given nGoalValue when positive, {1} goal value 2).
	/// </summary>
	public static void GetQuestNameAndDesc(JDictQuestInfo info, byte byStep, int nGoalValue, ref string strName, ref string strDesc)
	{
		JDictQuestStepInfo step;
		// A missing quest row or step leaves strName and strDesc as passed in.
		if (info == null || !info.m_dictStep.TryGetValue(byStep, out step))
			return;
		// A positive nGoalValue overrides goal value 1: 7 replaces a table goal of 10.
		string goal1 = (nGoalValue > 0 ? nGoalValue : step.m_nGoalValue1).ToString();
		string goal2 = step.m_nGoalValue2.ToString();
		strName = STR.Get(step.m_strQuestName, goal1, goal2);
		strDesc = STR.Get(step.m_strQuestDesc, goal1, goal2);
	}

	// Completed quests waiting for their reward light the quest alarms.
	public static void CheckQuestAlarm()
	{
		foreach (KeyValuePair<short, byte> pair in questCompList)
		{
			// Only raises flags, so they stay set even after the list empties.
			if (Quest.GetIsDailyQuest(pair.Key))
				isGetRewardDaily = true;
			else
				isGetRewardQuest = true;
		}
	}

	/// <summary>
	/// Loot held that has no further use and is sold for gold: items (and pieces) that no
	/// unit's equipment still needs (GetEquipableUnit) and that have a sell price. Returns the
	/// gold they bring.
	/// </summary>
	public static int GetSellItems(ref List<JRewardInfo> listSell)
	{
		listSell.Clear();
		int nGold = 0;
		List<short> listUnit = new List<short>();
		// needed reuses listUnit and clears it first, since GetEquipableUnit only appends.
		Func<short, bool> needed = id => { listUnit.Clear(); GetEquipableUnit(id, ref listUnit); return listUnit.Count > 0; };
		foreach (JItemInfo item in jAccountInfo.m_dictItem.Values)
		{
			JDictItemInfo dict = Item.GetItem(item.m_sItemID);
			// Items with no sell price, no count, or still needed by some unit are kept. The gold
			// is price times count: 4 held at 30 gives 120. Pieces follow the same rule with
			// m_nPiecePrice.
			if (dict == null || dict.m_nSellPrice <= 0 || item.m_nItemCnt <= 0 || needed(item.m_sItemID))
				continue;
			listSell.Add(new JRewardInfo(EMoneyType.eItem, item.m_sItemID, item.m_nItemCnt));
			nGold += dict.m_nSellPrice * item.m_nItemCnt;
		}
		foreach (JItemPieceInfo piece in jAccountInfo.m_dictItemPiece.Values)
		{
			JDictItemInfo dict = Item.GetItem(piece.m_sItemPieceID);
			if (dict == null || dict.m_nPiecePrice <= 0 || piece.m_nItemPieceCnt <= 0 || needed(piece.m_sItemPieceID))
				continue;
			listSell.Add(new JRewardInfo(EMoneyType.eItemPiece, piece.m_sItemPieceID, piece.m_nItemPieceCnt));
			nGold += dict.m_nPiecePrice * piece.m_nItemPieceCnt;
		}
		return nGold;
	}

	/// <summary>
	/// Opens the pack advertisement of the place just entered, if the account has one to show.
	/// </summary>
	public static void CheckShowPackAd()
	{
		// Nothing happens when the advertisement page is already open or the account has no ad
		// list.
		if (PageAdvertise.obj != null || jAccountInfo.m_listPackAdInfo == null)
			return;
		// Shows the page only for an ad flagged m_bShow whose type equals curAdContentType; the
		// whole ad list is handed over before the page is added.
		if (!jAccountInfo.m_listPackAdInfo.Exists(ad => ad.m_bShow && ad.m_byType == (byte)curAdContentType))
			return;
		PageAdvertise.SetPackAdInfo(jAccountInfo.m_listPackAdInfo);
		PageAdvertise page = PageMgr.Add("PopupAdvertisePack") as PageAdvertise;
		if (page != null)
			page.ShowAd();
	}

	// Portrait of the leader unit.
	public static string GetLeaderSpriteName(bool bSmall)
	{
		// Uses the current leader's m_strIcon; a leader with no unit row gives an empty string.
		DictUnitInfo info = Unit.GetUnit(GetCurrentLeader());
		return (info != null) ? info.m_strIcon : string.Empty;
	}

	// The days a labyrinth kind is open, as its text says.
	public static string GetLbyWeekdayString(ELbyType eType)
	{
		// The key is LBY_WEEKDAY_ followed by the enum member's name.
		return STR.Get("LBY_WEEKDAY_" + eType.ToString());
	}

	public const short MAX_CANDLE_COUNT = 10;

	public static short GetMaxCandleCount()
	{
		return MAX_CANDLE_COUNT;
	}

	public static byte GetDwarvenMineCount()
	{
		// Comes straight from the Statics table value.
		return Statics.m_byMineInitCount;
	}
	#endregion
}
