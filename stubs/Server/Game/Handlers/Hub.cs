// Stand-in for the game server: the account page (leader unit, account skills), coupons and leaving the game.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;
using UtilSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Coupon codes this account has used (each once).</summary>
		public HashSet<string> CouponsUsed = new HashSet<string>();
	}

	static class Hub
	{
		/// <summary>
		/// The coupons the stand-in knows (the real ones are the operator's): code -> rewards,
		/// sent to the mailbox. There is no coupon table in the data.
		/// </summary>
		public static readonly Dictionary<string, List<JRewardInfo>> Coupons = new Dictionary<string, List<JRewardInfo>>(StringComparer.OrdinalIgnoreCase)
		{
			{ "WELCOME", new List<JRewardInfo> { new JRewardInfo(EMoneyType.eCubic, 0, 100), new JRewardInfo(EMoneyType.eGold, 0, 10000) } },
		};

		/// <summary>LeaderUnitChange_REQ (unit id) -> OnLeaderUnitChange_ACK: an owned unit becomes the account's face.</summary>
		[Handler(EEventID.eLeaderUnitChange_REQ)]
		static JError LeaderUnitChange(Call c)
		{
			short unitID = 0;
			c.Req.Get(ref unitID);
			bool owned = false;
			foreach (JUnitInfo u in c.Data.m_dictUnit.Values)
				owned |= u.m_sUnitID == unitID;
			if (!owned)
				return JError.eFRET_FAILED;
			c.Data.m_sUnitID = unitID;
			c.Ack.Put(unitID);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// AccountSkill_LevelUp_REQ (skill id) -> OnAccountSkill_LevelUp_ACK: an account skill open
		/// at the account's level (OpenLevel) goes up one level, at most the account level, for
		/// the AccountLevel row's AccountSkillGold of the new level (as AccountSkillElt shows it).
		/// </summary>
		[Handler(EEventID.eAccountSkill_LevelUp_REQ)]
		static JError AccountSkillLevelUp(Call c)
		{
			short skillID = 0;
			c.Req.Get(ref skillID);
			Dictionary<string, string> skill = Sheets.Find("AccountSkill", "ID", skillID.ToString());
			int accountLv = Units.AccountLevel(c.Account);
			if (skill == null || accountLv < skill.Int("OpenLevel"))
				return JError.eFRET_FAILED;
			byte lv = c.Data.GetAccountSkillLevel(skillID);
			Dictionary<string, string> cost = Sheets.Find("AccountLevel", "Level", (lv + 1).ToString());
			if (lv >= accountLv || cost == null || c.Data.m_nGold < cost.Int("AccountSkillGold"))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= cost.Int("AccountSkillGold");
			c.Data.m_dictAccountSkill[skillID] = (byte)(lv + 1);
			c.Ack.Put(skillID).Put((byte)(lv + 1)).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>CouponEnter_REQ (code) -> OnCouponEnter_ACK (no body): a known coupon, once per account, sends its rewards to the mailbox; anything else fails.</summary>
		[Handler(EEventID.eCouponEnter_REQ)]
		static JError CouponEnter(Call c)
		{
			string code = string.Empty;
			c.Req.Get(ref code);
			code = code.Trim();
			List<JRewardInfo> rewards;
			if (!Coupons.TryGetValue(code, out rewards) || !c.Account.CouponsUsed.Add(code.ToUpperInvariant()))
				return JError.eFRET_FAILED;
			Posts.Send(c.Account, EPostTitle.eNone, "Coupon " + code, new List<JRewardInfo>(rewards), string.Empty, "Coupon");
			return JError.eFRET_OK;
		}

		/// <summary>UnitInfoOpenStateChange_REQ (state) -> OnUnitInfoOpenStateChange_ACK: whether others may see the account's units (the options' public info choice).</summary>
		[Handler(EEventID.eUnitInfoOpenStateChange_REQ)]
		static JError UnitInfoOpenStateChange(Call c)
		{
			byte state = 0;
			c.Req.Get(ref state);
			c.Data.m_byUnitInfoOpenState = state;
			c.Ack.Put(state);
			return JError.eFRET_OK;
		}

		/// <summary>DynamicDataUpdate_REQ -> OnDynamicDataUpdate_ACK (JNetClient.LoginDungeonAcks.cs; sent by JNetRobot): the account's refillable values and their timers as the account has them.</summary>
		[Handler(EEventID.eDynamicDataUpdate_REQ)]
		static JError DynamicDataUpdate(Call c)
		{
			JAccountInfo d = c.Data;
			c.Ack.Put(d.m_sGogi).Put(d.m_nGogiRemainSec).Put(d.m_jLabyUpdateInfo).Put(d.m_nSkillPoint).Put(d.m_nSkillPointRemainSec)
				.Put(d.m_sCandleCnt).Put(d.m_nCandleRemainSec).Put(d.m_byDailyFreeGoldPullCnt).Put(d.m_nFreeGoldRemainSec).Put(d.m_nFreeCubicRemainSec)
				.Put(d.m_nBlackmarketRemainSec).Put(d.m_nCurRestPoint).Put(false).Put(d.m_bFreePremiumCubic)	// no iOS coupon button
				.Put(d.m_nFreePremiumCubicRemainSec).Put(d.m_nGuildRank);
			return JError.eFRET_OK;
		}
	}
}
