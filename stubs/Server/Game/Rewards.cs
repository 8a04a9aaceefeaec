// Stand-in for the game server: paying and granting money and items on an account, in the form the replies carry them.
using System;
using System.Collections.Generic;
using JClass;

namespace Server
{
	/// <summary>
	/// Money and items of an account as the replies carry them: a JMoneyInfo holds the type's new
	/// total (JAccountInfo.InsertMoney stores the total; m_nGetValue is the change), a JDropInfo
	/// entry holds the item's UID and the count added (JAccountInfo.InsertItem adds it). Type bytes
	/// are JClass.EMoneyType (2 unit piece, 3 item, 4 item piece, 5 consume item, 6 spirit stone,
	/// 52.. money) and 1 = a whole unit (granted through NewUnit, which the Units handlers set).
	/// </summary>
	public static class Rewards
	{
		/// <summary>Makes a new unit of an id for the account (set by the Units handlers); null = whole units are not granted.</summary>
		public static Func<Account, short, JUnitInfo> NewUnit;

		public static bool IsMoney(byte type)
		{
			return type > (byte)EMoneyType.eStart && type < (byte)EMoneyType.eMoneyMax;
		}

		/// <summary>The account's amount of a money type or of an item id.</summary>
		public static int Amount(Account a, byte type, short id)
		{
			JAccountInfo d = a.Data;
			switch ((EMoneyType)type)
			{
				case EMoneyType.eVIPPoint: return d.m_nVIPCubic;
				case EMoneyType.eMineCandle: return d.m_sCandleCnt;
				case EMoneyType.eGuildDonatePoint: return 0;
			}
			if (IsMoney(type))
				return d.GetMoneyVal((EMoneyType)type);
			int n = 0;
			switch ((EMoneyType)type)
			{
				case EMoneyType.eUnitPiece: foreach (JUnitPieceInfo i in d.m_dictUnitPiece.Values) if (i.m_sUnitPieceID == id) n += i.m_nUnitPieceCnt; break;
				case EMoneyType.eItem: foreach (JItemInfo i in d.m_dictItem.Values) if (i.m_sItemID == id) n += i.m_nItemCnt; break;
				case EMoneyType.eItemPiece: foreach (JItemPieceInfo i in d.m_dictItemPiece.Values) if (i.m_sItemPieceID == id) n += i.m_nItemPieceCnt; break;
				case EMoneyType.eConsumeItem: foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values) if (i.m_sConsumeItemID == id) n += i.m_nConsumeItemCnt; break;
				case EMoneyType.eSpiritStone: foreach (JSpiritStoneInfo i in d.m_dictSpiritStone.Values) if (i.m_sSpiritStoneID == id) n += i.m_nSpiritStoneCnt; break;
			}
			return n;
		}

		/// <summary>Sets a money type's total (the account's own field; never Info's).</summary>
		static void SetMoney(Account a, byte type, int total)
		{
			JAccountInfo d = a.Data;
			switch ((EMoneyType)type)
			{
				case EMoneyType.eVIPPoint: d.m_nVIPCubic = total; return;
				case EMoneyType.eMineCandle: d.m_sCandleCnt = (short)total; return;
				case EMoneyType.eGuildDonatePoint: return;
			}
			d.InsertMoney(type, total);
		}

		/// <summary>Takes count of a money type (or items of an id) if the account has enough; the new total goes to money.</summary>
		public static bool Pay(Account a, byte type, short id, int count, List<JMoneyInfo> money)
		{
			if (count <= 0)
				return true;
			if (Amount(a, type, id) < count)
				return false;
			if (IsMoney(type))
			{
				SetMoney(a, type, Amount(a, type, id) - count);
				Note(money, type, Amount(a, type, id), -count);
				return true;
			}
			TakeItems(a, type, id, count);
			return true;
		}

		static void TakeItems(Account a, byte type, short id, int count)
		{
			JAccountInfo d = a.Data;
			switch ((EMoneyType)type)
			{
				case EMoneyType.eConsumeItem:
					foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
						if (i.m_sConsumeItemID == id && count > 0) { int t = Math.Min(count, i.m_nConsumeItemCnt); i.m_nConsumeItemCnt -= t; count -= t; }
					break;
				case EMoneyType.eItem:
					foreach (JItemInfo i in d.m_dictItem.Values)
						if (i.m_sItemID == id && count > 0) { int t = Math.Min(count, i.m_nItemCnt); i.m_nItemCnt -= t; count -= t; }
					break;
				case EMoneyType.eItemPiece:
					foreach (JItemPieceInfo i in d.m_dictItemPiece.Values)
						if (i.m_sItemPieceID == id && count > 0) { int t = Math.Min(count, i.m_nItemPieceCnt); i.m_nItemPieceCnt -= t; count -= t; }
					break;
				case EMoneyType.eUnitPiece:
					foreach (JUnitPieceInfo i in d.m_dictUnitPiece.Values)
						if (i.m_sUnitPieceID == id && count > 0) { int t = Math.Min(count, i.m_nUnitPieceCnt); i.m_nUnitPieceCnt -= t; count -= t; }
					break;
				case EMoneyType.eSpiritStone:
					foreach (JSpiritStoneInfo i in d.m_dictSpiritStone.Values)
						if (i.m_sSpiritStoneID == id && count > 0) { int t = Math.Min(count, i.m_nSpiritStoneCnt); i.m_nSpiritStoneCnt -= t; count -= t; }
					break;
			}
		}

		/// <summary>Gives count of a money type or of an item id; money goes to money (new total), items to drop (UID, count added).</summary>
		public static void Give(Account a, byte type, short id, int count, JDropInfo drop, List<JMoneyInfo> money)
		{
			if (count <= 0 && type != 1)
				return;
			JAccountInfo d = a.Data;
			if (IsMoney(type))
			{
				SetMoney(a, type, Amount(a, type, id) + count);
				Note(money, type, Amount(a, type, id), count);
				return;
			}
			switch ((EMoneyType)type)
			{
				case EMoneyType.eUnitPiece:
				{
					JUnitPieceInfo have = null;
					foreach (JUnitPieceInfo i in d.m_dictUnitPiece.Values) if (i.m_sUnitPieceID == id) have = i;
					if (have == null) { have = new JUnitPieceInfo { m_nUnitPieceUID = NewUID(a), m_sUnitPieceID = id }; d.m_dictUnitPiece.Add(have.m_nUnitPieceUID, have); }
					have.m_nUnitPieceCnt += count;
					drop.m_listUnitPieceInfo.Add(new JUnitPieceInfo { m_nUnitPieceUID = have.m_nUnitPieceUID, m_sUnitPieceID = id, m_nUnitPieceCnt = count });
					break;
				}
				case EMoneyType.eItem:
				{
					JItemInfo have = null;
					foreach (JItemInfo i in d.m_dictItem.Values) if (i.m_sItemID == id) have = i;
					if (have == null) { have = new JItemInfo { m_nItemUID = NewUID(a), m_sItemID = id }; d.m_dictItem.Add(have.m_nItemUID, have); }
					have.m_nItemCnt += count;
					drop.m_listItemInfo.Add(new JItemInfo { m_nItemUID = have.m_nItemUID, m_sItemID = id, m_nItemCnt = count });
					break;
				}
				case EMoneyType.eItemPiece:
				{
					JItemPieceInfo have = null;
					foreach (JItemPieceInfo i in d.m_dictItemPiece.Values) if (i.m_sItemPieceID == id) have = i;
					if (have == null) { have = new JItemPieceInfo { m_nItemPieceUID = NewUID(a), m_sItemPieceID = id }; d.m_dictItemPiece.Add(have.m_nItemPieceUID, have); }
					have.m_nItemPieceCnt += count;
					drop.m_listItemPieceInfo.Add(new JItemPieceInfo { m_nItemPieceUID = have.m_nItemPieceUID, m_sItemPieceID = id, m_nItemPieceCnt = count });
					break;
				}
				case EMoneyType.eConsumeItem:
				{
					JConsumeItemInfo have = null;
					foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values) if (i.m_sConsumeItemID == id) have = i;
					if (have == null) { have = new JConsumeItemInfo { m_nConsumeItemUID = NewUID(a), m_sConsumeItemID = id }; d.m_dictComsumeItem.Add(have.m_nConsumeItemUID, have); }
					have.m_nConsumeItemCnt += count;
					drop.m_listConsumeItemInfo.Add(new JConsumeItemInfo { m_nConsumeItemUID = have.m_nConsumeItemUID, m_sConsumeItemID = id, m_nConsumeItemCnt = count });
					break;
				}
				case EMoneyType.eSpiritStone:
				{
					JSpiritStoneInfo have = null;
					foreach (JSpiritStoneInfo i in d.m_dictSpiritStone.Values) if (i.m_sSpiritStoneID == id) have = i;
					if (have == null) { have = new JSpiritStoneInfo { m_nSpiritStoneUID = NewUID(a), m_sSpiritStoneID = id }; d.m_dictSpiritStone.Add(have.m_nSpiritStoneUID, have); }
					have.m_nSpiritStoneCnt += count;
					drop.m_listSpiritStoneInfo.Add(new JSpiritStoneInfo { m_nSpiritStoneUID = have.m_nSpiritStoneUID, m_sSpiritStoneID = id, m_nSpiritStoneCnt = count });
					break;
				}
				default:
					if (type == 1 && NewUnit != null)
					{
						// The account holds one unit of an id (Info.GetDictUnitScore): an owned one comes as its
						// CreateGrade's UnitGrade CreateUnitReturnCnt pieces, marked m_bUnit (PageMultipleReward).
						foreach (JUnitInfo o in d.m_dictUnit.Values)
							if ((short)o.m_sUnitID == id)
							{
								Dictionary<string, string> grade = Sheets.Find("UnitGrade", "Grade", Sheets.Find("Unit", "UnitID", id.ToString()).Str("CreateGrade", "1"));
								int before = drop.m_listUnitPieceInfo.Count;
								Give(a, (byte)EMoneyType.eUnitPiece, id, grade != null ? grade.Int("CreateUnitReturnCnt") : 0, drop, money);
								if (drop.m_listUnitPieceInfo.Count > before)
									drop.m_listUnitPieceInfo[before].m_bUnit = true;
								return;
							}
						JUnitInfo u = NewUnit(a, id);
						if (u != null)
						{
							d.m_dictUnit[u.m_nUnitUID] = u;
							drop.m_listUnitInfo.Add(u);
						}
					}
					break;
			}
		}

		/// <summary>One more UID than any the account holds.</summary>
		public static long NewUID(Account a)
		{
			JAccountInfo d = a.Data;
			long max = d.m_nAccountUID * 1000L;
			foreach (long k in d.m_dictUnit.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictItem.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictUnitPiece.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictItemPiece.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictComsumeItem.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictSpirit.Keys) max = Math.Max(max, k);
			foreach (long k in d.m_dictSpiritStone.Keys) max = Math.Max(max, k);
			return max + 1;
		}

		/// <summary>Records a money type's new total in money (one entry per type; the changes add up).</summary>
		static void Note(List<JMoneyInfo> money, byte type, int total, int change)
		{
			if (money == null)
				return;
			foreach (JMoneyInfo m in money)
				if (m.m_byRewardType == type)
				{
					m.m_nRewardValue = total;
					m.m_nGetValue += change;
					return;
				}
			money.Add(new JMoneyInfo { m_byRewardType = type, m_nRewardValue = total, m_nGetValue = change });
		}
	}
}
