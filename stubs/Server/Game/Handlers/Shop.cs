// Stand-in for the game server: shops, gold/gogi buying, cubic item buys, VIP products, costumes, random box products and the charge start.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Each shop type's current listings by slot (1-based), kept until the shop is refreshed.</summary>
		public Dictionary<byte, Dictionary<byte, JShopInfo>> Shops = new Dictionary<byte, Dictionary<byte, JShopInfo>>();
		/// <summary>Random box products bought, by product id (the limited ones count against SellLimit).</summary>
		public Dictionary<string, short> BoxBuys = new Dictionary<string, short>();
	}

	static class Shop
	{
		static readonly Random s_random = new Random();

		/// <summary>
		/// A shop's listings as DictShop.ShopRenewInfoGet makes them: every fixed row (a product
		/// group row of a fixed shop lists each product of the group), then random rows (a group
		/// row gives one product of the group) up to the type's slot count; rows above the account
		/// level are left out. The padding to 12 slots is the client's layout and is not sent.
		/// </summary>
		static Dictionary<byte, JShopInfo> MakeList(Account a, byte type)
		{
			int level = Level(a);
			List<JShopInfo> list = new List<JShopInfo>();
			List<Dictionary<string, string>> random = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> row in Sheets.FindAll("Shop", "Type", type.ToString()))
			{
				if (row.Int("ReqLevel", 1) > level)
					continue;
				if (!row.Bool("Fix"))
				{
					random.Add(row);
					continue;
				}
				if (row.Int("ProductType") == 255 && !row.Bool("SelectOne"))
				{
					Dictionary<string, string> group = Sheets.Find("ProductGroup", "ProductGroupID", row.Str("ProductID"));
					for (int i = 1; group != null && group.Int("ProductID" + i, -1) > 0; i++)
						list.Add(Listing(type, row, (byte)group.Int("ProductType"), (short)group.Int("ProductID" + i)));
				}
				else
					list.Add(Pick(type, row));
			}
			int slots = SlotCount(type);
			while (list.Count < slots && random.Count > 0)
			{
				int k = s_random.Next(random.Count);
				list.Add(Pick(type, random[k]));
				random.RemoveAt(k);
			}

			Dictionary<byte, JShopInfo> dict = new Dictionary<byte, JShopInfo>();
			for (int i = 0; i < list.Count && i < slots; i++)
				dict[(byte)(i + 1)] = list[i];
			return dict;
		}

		// DictShop's m_dictShopListCnt.
		static int SlotCount(byte type)
		{
			switch (type)
			{
				case 1: return 3;
				case 7: return 12;
				case 9: return 10;
			}
			return type >= 1 && type <= 12 ? 8 : 0;
		}

		/// <summary>A row's listing; a product group row gives one product of the group at random.</summary>
		static JShopInfo Pick(byte type, Dictionary<string, string> row)
		{
			if (row.Int("ProductType") != 255)
				return Listing(type, row, (byte)row.Int("ProductType"), (short)row.Int("ProductID"));
			Dictionary<string, string> group = Sheets.Find("ProductGroup", "ProductGroupID", row.Str("ProductID"));
			List<short> ids = new List<short>();
			for (int i = 1; group != null && group.Int("ProductID" + i, -1) > 0; i++)
				ids.Add((short)group.Int("ProductID" + i));
			return Listing(type, row, (byte)group.Int("ProductType"), ids.Count > 0 ? ids[s_random.Next(ids.Count)] : (short)0);
		}

		static JShopInfo Listing(byte type, Dictionary<string, string> row, byte productType, short productID)
		{
			return new JShopInfo
			{
				m_byShopType = type,
				m_byProductType = productType,
				m_sProductID = productID,
				m_nProductCount = row.Int("Count", 1),
				m_byReqType = (byte)row.Int("ReqValueType"),
				m_nReqValue = row.Int("ReqValue"),
			};
		}

		/// <summary>The account level: the last AccountLevel row whose TotalExp the exp has not reached (DictAccount's rule).</summary>
		public static int Level(Account a)
		{
			int last = 1;
			foreach (Dictionary<string, string> row in Sheets.Rows("AccountLevel"))
			{
				last = row.Int("Level", last);
				if (a.Data.m_nExp < row.Int("TotalExp"))
					return last;
			}
			return last;
		}

		/// <summary>ShopList_REQ -> OnShopList_ACK (JNetClient.MineShopAcks.cs): the shop's listings (made on first open).</summary>
		[Handler(EEventID.eShopList_REQ)]
		static JError ShopList(Call c)
		{
			byte type = 0;
			c.Req.Get(ref type);
			Dictionary<byte, JShopInfo> list;
			if (!c.Account.Shops.TryGetValue(type, out list))
				c.Account.Shops[type] = list = MakeList(c.Account, type);
			c.Ack.Put(type).Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>ShopBuy_REQ -> OnShopBuy_ACK (JNetClient.MineShopAcks.cs): pays the listing's price, gives the product, marks it sold.</summary>
		[Handler(EEventID.eShopBuy_REQ)]
		static JError ShopBuy(Call c)
		{
			byte type = 0, idx = 0;
			c.Req.Get(ref type).Get(ref idx);
			Dictionary<byte, JShopInfo> list;
			JShopInfo info;
			if (!c.Account.Shops.TryGetValue(type, out list) || !list.TryGetValue(idx, out info) || info.m_bIsBuy)
				return JError.eFRET_FAILED;
			if (info.m_byReqVIPStep > c.Data.m_byVIPStep)
				return JError.eFRET_FAILED;

			List<JMoneyInfo> money = new List<JMoneyInfo>();
			JDropInfo drop = new JDropInfo();
			if (!Rewards.Pay(c.Account, info.m_byReqType, -1, info.m_nReqValue, money))
				return JError.eFRET_FAILED;
			Rewards.Give(c.Account, info.m_byProductType, info.m_sProductID, info.m_nProductCount, drop, money);
			info.m_bIsBuy = true;

			c.Ack.Put(type).Put(idx).Put(money).Put(drop);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ShopRefreshBuy_REQ -> OnShopRefreshBuy_ACK (JNetClient.MineShopAcks.cs): new listings for cubic, as
		/// many times a day as the VIP step allows (Info.GetShopRefreshPrice / CheckCountVIPRefresh).
		/// </summary>
		[Handler(EEventID.eShopRefreshBuy_REQ)]
		static JError ShopRefreshBuy(Call c)
		{
			byte type = 0;
			c.Req.Get(ref type);
			ERefreshBuyType kind = Info.GetVIPRefreshType((EShopType)type);
			byte count = RefreshCount(c.Data, kind);
			if (kind == ERefreshBuyType.eNone || count >= VIPCount(c.Data, kind))
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, RefreshPrice(kind, count), null))
				return JError.eFRET_FAILED;
			SetRefreshCount(c.Data, kind, ++count);
			c.Account.Shops[type] = MakeList(c.Account, type);

			c.Ack.Put(type).Put(count).Put((byte)EMoneyType.eCubic).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GoldBuy_REQ -> OnGoldBuy_ACK (JNetClient.MineShopAcks.cs): one gold purchase for cubic. The gold is
		/// PageBuyGold's: (StaticInfo BuyGold + the level's BonusGoldBuy) x (1 + 0.1 x min(bought, 15)).
		/// </summary>
		[Handler(EEventID.eGoldBuy_REQ)]
		static JError GoldBuy(Call c)
		{
			byte count = c.Data.m_byBuyGoldCnt;
			if (count >= VIPCount(c.Data, ERefreshBuyType.eBuyGoldCnt))
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, RefreshPrice(ERefreshBuyType.eBuyGoldCnt, count), null))
				return JError.eFRET_FAILED;
			int baseGold = Sheets.Find("StaticInfo", "Type", "BuyGold").Int("Value")
				+ Sheets.Find("AccountLevel", "Level", Level(c.Account).ToString()).Int("BonusGoldBuy");
			int gold = (int)Math.Floor(baseGold * (1f + 0.1f * Math.Min((int)count, 15)));
			c.Data.m_nGold += gold;
			c.Data.m_byBuyGoldCnt = ++count;
			Quests.Progress(c, EQuestGoalType.eDaily_gold_by_cubic, 1);

			c.Ack.Put(count).Put((byte)EMoneyType.eCubic).Put(c.Data.m_nCubic).Put(c.Data.m_nGold).Put(1);
			return JError.eFRET_OK;
		}

		/// <summary>GogiBuy_REQ -> OnGogiBuy_ACK (JNetClient.MineShopAcks.cs): StaticInfo BuyGogi gogi for the VIP refresh price (TopBar.BuyGogi).</summary>
		[Handler(EEventID.eGogiBuy_REQ)]
		static JError GogiBuy(Call c)
		{
			byte count = c.Data.m_byBuyGogiCnt;
			if (count >= VIPCount(c.Data, ERefreshBuyType.eBuyGogiCnt))
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, RefreshPrice(ERefreshBuyType.eBuyGogiCnt, count), null))
				return JError.eFRET_FAILED;
			c.Data.m_sGogi = (short)Math.Min(9999, c.Data.m_sGogi + Sheets.Find("StaticInfo", "Type", "BuyGogi").Int("Value"));
			c.Data.m_byBuyGogiCnt = ++count;
			Quests.Progress(c, EQuestGoalType.eDaily_gogi_buy, 1);

			c.Ack.Put(count).Put((byte)EMoneyType.eCubic).Put(c.Data.m_nCubic).Put(c.Data.m_sGogi);
			return JError.eFRET_OK;
		}

		/// <summary>ConsumeItemBuy_REQ -> OnConsumeItemBuy_ACK (JNetClient.ChargeBossAcks.cs): consume items for their CubicPrice each.</summary>
		[Handler(EEventID.eConsumeItemBuy_REQ)]
		static JError ConsumeItemBuy(Call c)
		{
			short id = 0;
			int count = 0;
			c.Req.Get(ref id).Get(ref count);
			Dictionary<string, string> row = Sheets.Find("ConsumeItem", "ConsumeItemID", id.ToString());
			if (row == null || count <= 0 || row.Int("CubicPrice") <= 0 || Shop.Level(c.Account) < row.Int("CubicBuyReqLevel", 1))
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, row.Int("CubicPrice") * count, null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			Rewards.Give(c.Account, (byte)EMoneyType.eConsumeItem, id, count, drop, null);

			c.Ack.Put(c.Data.m_nCubic).Put(drop.m_listConsumeItemInfo[0]);
			return JError.eFRET_OK;
		}

		/// <summary>VIPProductBuy_REQ -> OnVIPProductBuy_ACK (JNetClient.ChargeBossAcks.cs): a VIP step's product (VIP OriginalCubic, ItemType/ID/Cnt), once.</summary>
		[Handler(EEventID.eVIPProductBuy_REQ)]
		static JError VIPProductBuy(Call c)
		{
			byte step = 0;
			c.Req.Get(ref step);
			Dictionary<string, string> row = Sheets.Find("VIP", "VIPStep", step.ToString());
			bool bought;
			if (row == null || step > c.Data.m_byVIPStep || (c.Data.m_dictVIPProductBuyInfo.TryGetValue(step, out bought) && bought))
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, row.Int("OriginalCubic"), null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			for (int i = 1; row.Str("ItemType" + i).Length > 0; i++)
				Rewards.Give(c.Account, (byte)row.Int("ItemType" + i), (short)row.Int("ItemID" + i), row.Int("ItemCnt" + i), drop, money);
			c.Data.m_dictVIPProductBuyInfo[step] = true;

			c.Ack.Put(step).Put(c.Data.m_nCubic).Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// CostumeSellList_REQ -> OnCostumeSellList_ACK (JNetClient.TowerAcks.cs): every released costume
		/// and sold costume at its table price (SellType 1 = always sold), and those looked at.
		/// </summary>
		[Handler(EEventID.eCostumeSellList_REQ)]
		static JError CostumeSellList(Call c)
		{
			List<JCostumeSellInfo> list = new List<JCostumeSellInfo>();
			foreach (Dictionary<string, string> row in Sheets.Rows("Costume"))
			{
				if (!row.Bool("Release") || row.Int("SellType") == (int)JDictCostumeInfo.ESellType.eNotSell)
					continue;
				list.Add(new JCostumeSellInfo
				{
					m_sCostumeID = (short)row.Int("CostumeID"),
					m_dtStartTime = DateTime.Now,
					m_nRemainSec = Dimension.SecondsToMidnight(),
					m_bIsAlwaysSell = row.Int("SellType") == (int)JDictCostumeInfo.ESellType.eAlwaysSell,
					m_bySellMoneyType = (byte)row.Int("MoneyType"),
					m_nSellPrice = row.Int("SellPrice"),
					m_fDiscountRate = 1f,
				});
			}
			c.Ack.Put(list).Put(c.Account.CostumeRead);
			return JError.eFRET_OK;
		}

		/// <summary>CostumeBuy_REQ -> OnCostumeBuy_ACK (JNetClient.ChargeBossAcks.cs): a costume for its MoneyType/SellPrice; the reply lists every costume owned.</summary>
		[Handler(EEventID.eCostumeBuy_REQ)]
		static JError CostumeBuy(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> row = Sheets.Find("Costume", "CostumeID", id.ToString());
			if (row == null || c.Data.m_listCostume.Contains(id))
				return JError.eFRET_FAILED;
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			if (!Rewards.Pay(c.Account, (byte)row.Int("MoneyType"), -1, row.Int("SellPrice"), money))
				return JError.eFRET_FAILED;
			c.Data.m_listCostume.Add(id);
			foreach (JUnitInfo u in c.Data.m_dictUnit.Values)
				if (u.m_sUnitID == row.Int("UnitID"))
					u.m_listCostumeID.Add(id);

			c.Ack.Put(c.Data.m_listCostume).Put(money.Count > 0 ? money[0] : new JMoneyInfo()).Put(id);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// RandomBoxList_REQ (JNetClient.LimitRandomBoxList) -> OnRandomBoxList_ACK (JNetClient.TowerAcks.cs):
		/// the random box products with a SellLimit and how many were bought; no piggy bank.
		/// </summary>
		[Handler(EEventID.eRandomBoxList_REQ)]
		static JError RandomBoxList(Call c)
		{
			byte step = 0;
			c.Req.Get(ref step);
			List<JLimitRandomBoxInfo> list = new List<JLimitRandomBoxInfo>();
			foreach (Dictionary<string, string> row in Sheets.Rows("RandomboxProduct"))
			{
				if (row.Int("SellLimit") <= 0)
					continue;
				short bought;
				c.Account.BoxBuys.TryGetValue(row.Str("ProductID"), out bought);
				list.Add(new JLimitRandomBoxInfo
				{
					m_sConsumeItemID = (short)row.Int("ConsumeItemID"),
					m_nRemainSec = Dimension.SecondsToMidnight(),
					m_sLimitBuyCount = (short)row.Int("SellLimit"),
					m_sCurBuyCount = bought,
				});
			}
			c.Ack.Put(list).Put((byte)0);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// RandomBoxBuy_REQ -> OnRandomBoxBuy_ACK (JNetClient.TowerAcks.cs): a random box product (xls.RandomboxProduct)
		/// for its cubic Price: Amount of its consume item, within SellLimit (0 = no limit).
		/// </summary>
		[Handler(EEventID.eRandomBoxBuy_REQ)]
		static JError RandomBoxBuy(Call c)
		{
			string product = string.Empty;
			c.Req.Get(ref product);
			Dictionary<string, string> row = Sheets.Find("RandomboxProduct", "ProductID", product);
			if (row == null || !row.Bool("IsSell"))
				return JError.eFRET_FAILED;
			short bought;
			c.Account.BoxBuys.TryGetValue(product, out bought);
			int limit = row.Int("SellLimit");
			if (limit > 0 && bought >= limit)
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, -1, row.Int("Price"), null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			Rewards.Give(c.Account, (byte)EMoneyType.eConsumeItem, (short)row.Int("ConsumeItemID"), row.Int("Amount", 1), drop, null);
			c.Account.BoxBuys[product] = ++bought;

			c.Ack.Put(c.Data.m_nCubic).Put(drop.m_listConsumeItemInfo[0]).Put(product).Put(limit > 0 ? bought : (short)-1);
			return JError.eFRET_OK;
		}

		static int s_paymentID = 1;

		/// <summary>
		/// ChargeCubicStart_REQ -> OnChargeCubicStart_ACK and ChargeGrowthPackStart_REQ ->
		/// OnChargeGrowthPackStart_ACK (JNetClient.ChargeBossAcks.cs): a payment id for a charge product (a growth
		/// pack is one too); the client then asks the store, which answers unpaid here, so no finish
		/// follows and nothing is bought.
		/// </summary>
		[Handler(EEventID.eChargeCubicStart_REQ)]
		[Handler(EEventID.eChargeGrowthPackStart_REQ)]
		static JError ChargeCubicStart(Call c)
		{
			string product = string.Empty;
			c.Req.Get(ref product);
			if (Sheets.Find("Charge", "ProductID", product) == null)
				return JError.eFRET_FAILED;
			c.Ack.Put(s_paymentID++).Put(product);
			return JError.eFRET_OK;
		}

		// ---- VIP refresh purchases (Info.GetVIPRefreshType / GetVIPCount / GetVIPRefreshPrice) ----

		static byte RefreshCount(JAccountInfo d, ERefreshBuyType kind)
		{
			switch (kind)
			{
				case ERefreshBuyType.eBuyNormalShopCnt: return d.m_byBuyNormalShopCnt;
				case ERefreshBuyType.eBuyLenusShopCnt: return d.m_byBuyLenusShopCnt;
				case ERefreshBuyType.eBuyLabyrinthShopCnt: return d.m_byBuyLabyrinthShopCnt;
				case ERefreshBuyType.eBuyGuildShopCnt: return d.m_byBuyGuildShopCnt;
				case ERefreshBuyType.eBuyAbyssShopCnt: return d.m_byBuyAbyssShopCnt;
				case ERefreshBuyType.eBuyArenaShopCnt: return d.m_byBuyArenaShopCnt;
				case ERefreshBuyType.eBuyRestShopCnt: return d.m_byBuyRestShopCnt;
				case ERefreshBuyType.eBuyBlackMarketShopCnt: return d.m_byBuyBlackmarketShopCnt;
				case ERefreshBuyType.eBuyGuildWarShopCnt: return d.m_byBuyGuildWarShopCnt;
				case ERefreshBuyType.eBuyLettiShopCnt: return d.m_byBuyLettiShopCnt;
				case ERefreshBuyType.eBuyHeltantDefShopCnt: return d.m_byBuyHeltantDefShopCnt;
				case ERefreshBuyType.eBuyEternityForestShopCnt: return d.m_byBuyEternityForestShopCnt;
			}
			return 0;
		}

		static void SetRefreshCount(JAccountInfo d, ERefreshBuyType kind, byte n)
		{
			switch (kind)
			{
				case ERefreshBuyType.eBuyNormalShopCnt: d.m_byBuyNormalShopCnt = n; break;
				case ERefreshBuyType.eBuyLenusShopCnt: d.m_byBuyLenusShopCnt = n; break;
				case ERefreshBuyType.eBuyLabyrinthShopCnt: d.m_byBuyLabyrinthShopCnt = n; break;
				case ERefreshBuyType.eBuyGuildShopCnt: d.m_byBuyGuildShopCnt = n; break;
				case ERefreshBuyType.eBuyAbyssShopCnt: d.m_byBuyAbyssShopCnt = n; break;
				case ERefreshBuyType.eBuyArenaShopCnt: d.m_byBuyArenaShopCnt = n; break;
				case ERefreshBuyType.eBuyRestShopCnt: d.m_byBuyRestShopCnt = n; break;
				case ERefreshBuyType.eBuyBlackMarketShopCnt: d.m_byBuyBlackmarketShopCnt = n; break;
				case ERefreshBuyType.eBuyGuildWarShopCnt: d.m_byBuyGuildWarShopCnt = n; break;
				case ERefreshBuyType.eBuyLettiShopCnt: d.m_byBuyLettiShopCnt = n; break;
				case ERefreshBuyType.eBuyHeltantDefShopCnt: d.m_byBuyHeltantDefShopCnt = n; break;
				case ERefreshBuyType.eBuyEternityForestShopCnt: d.m_byBuyEternityForestShopCnt = n; break;
			}
		}

		/// <summary>Purchases of the kind a day at the account's VIP step (VIP BuyCnt<kind>).</summary>
		public static byte VIPCount(JAccountInfo d, ERefreshBuyType kind)
		{
			return (byte)Sheets.Find("VIP", "VIPStep", d.m_byVIPStep.ToString()).Int("BuyCnt" + (int)kind);
		}

		/// <summary>Cubic for the purchase after count of the kind (VIPRefreshPrice rows of the type in order, the last repeating).</summary>
		public static int RefreshPrice(ERefreshBuyType kind, int count)
		{
			List<Dictionary<string, string>> rows = Sheets.FindAll("VIPRefreshPrice", "Type", ((int)kind).ToString());
			if (rows.Count == 0)
				return 0;
			return rows[Math.Min(count, rows.Count - 1)].Int("Price");
		}
	}
}
