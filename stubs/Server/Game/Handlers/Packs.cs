// Stand-in for the game server: the pack offers (PageAdvertise): the pack advertisement of the shop, the level-up and unit-collection period packs, and the start of their purchases. The store answers every payment unpaid, so no finish follows.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	static class Packs
	{
		static int s_paymentID = 1;

		/// <summary>A banner of Assets/Web/Ad on the core file's host (any host reaches the web stand-in through http_proxy).</summary>
		static string Banner(string file)
		{
			return new Uri(BundleHelper.GetCorePath()).GetLeftPart(UriPartial.Authority) + "/Ad/" + file;
		}

		/// <summary>What a new account is offered in the shop (Info.CheckShowPackAd): one pack advertisement with two products, each bought at most once.</summary>
		public static void Offer(Account a)
		{
			JPackAdInfo ad = new JPackAdInfo { m_nUID = 1, m_bShow = true, m_byType = (byte)EAdContentType.eShop, m_byLimitCnt = 1,
				m_strImgURL = Banner("pack.png"), m_byPackType = (byte)EChargeType.eAdvertisePack, m_dtFinish = DateTime.Now.AddYears(1) };
			ad.m_dictProduct["pack_shop_1"] = 0;
			ad.m_dictProduct["pack_shop_2"] = 0;
			a.Data.m_listPackAdInfo.Add(ad);
		}

		/// <summary>
		/// ChargePackStart_REQ (product, market, pack UID, pack type) -> OnChargePackStart_ACK
		/// (JNetClient.TowerAcks.cs): a payment id for a product of a pack advertisement the account is
		/// shown and has not bought up to its limit; the client then asks the store.
		/// </summary>
		[Handler(EEventID.eChargePackStart_REQ)]
		static JError ChargePackStart(Call c)
		{
			string product = string.Empty; byte market = 0, type = 0; int uid = 0;
			c.Req.Get(ref product).Get(ref market).Get(ref uid).Get(ref type);
			JPackAdInfo ad = c.Data.m_listPackAdInfo.Find(p => p.m_nUID == uid);
			byte bought;
			if (ad == null || !ad.m_bShow || !ad.m_dictProduct.TryGetValue(product, out bought) || bought >= ad.m_byLimitCnt)
				return JError.eFRET_FAILED;
			c.Ack.Put(s_paymentID++).Put(product);
			return JError.eFRET_OK;
		}

		/// <summary>ChargePackNoShowUpdate_REQ (pack UID) -> OnChargePackNoShowUpdate_ACK (JNetClient.TowerAcks.cs): the advertisement is not shown again.</summary>
		[Handler(EEventID.eChargePackNoShowUpdate_REQ)]
		static JError ChargePackNoShowUpdate(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JPackAdInfo ad = c.Data.m_listPackAdInfo.Find(p => p.m_nUID == uid);
			if (ad == null)
				return JError.eFRET_FAILED;
			ad.m_bShow = false;
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ChargePeriodPackOpen_REQ (pack type, EChargeType) -> OnChargePeriodPackOpen_ACK
		/// (JNetClient.ForestFriendAcks.cs): the type asked and the period packs (PeriodPackage rows) the account
		/// has reached: a level-up pack at its GoalValue account level, a unit-collection pack at
		/// GoalValue units; none bought (payments answer unpaid), so no time runs.
		/// </summary>
		[Handler(EEventID.eChargePeriodPackOpen_REQ)]
		static JError ChargePeriodPackOpen(Call c)
		{
			byte type = 0;
			c.Req.Get(ref type);
			List<JChargePeriodPack> list = new List<JChargePeriodPack>();
			foreach (Dictionary<string, string> row in Sheets.Rows("PeriodPackage"))
			{
				int reached = row.Int("PackType") == (int)EChargeType.eLvLimitPack ? Units.AccountLevel(c.Account)
					: row.Int("PackType") == (int)EChargeType.eUnitCollectPack ? c.Data.m_dictUnit.Count : -1;
				if (reached >= row.Int("GoalValue"))
					list.Add(new JChargePeriodPack { m_strProductID = row.Str("ProductID"), m_byPackType = (byte)row.Int("PackType"), m_strImgURL = Banner("pack.png") });
			}
			c.Data.m_listPeriodPackList = list;
			c.Ack.Put(type).Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>ChargePeriodPackStart_REQ (product, market, pack type) -> OnChargePeriodPackStart_ACK (JNetClient.ForestFriendAcks.cs): a payment id for a period pack on offer to the account.</summary>
		[Handler(EEventID.eChargePeriodPackStart_REQ)]
		static JError ChargePeriodPackStart(Call c)
		{
			string product = string.Empty; byte market = 0, type = 0;
			c.Req.Get(ref product).Get(ref market).Get(ref type);
			if (!c.Data.m_listPeriodPackList.Exists(p => p.m_strProductID == product && !p.m_bIsBuy))
				return JError.eFRET_FAILED;
			c.Ack.Put(s_paymentID++).Put(product);
			return JError.eFRET_OK;
		}
	}
}
