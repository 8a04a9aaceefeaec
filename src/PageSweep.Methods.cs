/*
 * Validates a dungeon sweep request and sends it to the server for normal, elite or hell dungeons.
 * The checks run in a fixed order, and the first failure shows a message, a VIP prompt or a
 * purchase screen instead of the request. Awakening material, ten-sweep VIP rights, three stars,
 * stamina cost, a zero count that resets the purchase limit, and then tickets are checked in that
 * order.
 */
using UnityEngine;

using JDict;
using JClass;

public class JDunSweep
{
	public static void BuySweep()
	{
		PageMgr.AddBuySweep();
	}

	public static void Sweep(EDunType eDunType, short sDunID, short sweepCnt, short sUseGogi)
	{
		if (!Info.CheckMaxAwakenMaterial(sDunID))
		{
			PageMgr.AddSystemMessage("UI2046", string.Empty, string.Empty, string.Empty);
			return;
		}

		int ticketCount = Info.GetSweepTicketCount();

		if (eDunType == EDunType.eDunNomal &&
			sweepCnt == Info.normalSweepVal &&
			!Info.CanDunTenSweep())
		{
			int vip = Info.byVIPForTenSweep;
			PageMgr.AddRoadToVIP(STR.Get("UI0547", vip.ToString()), vip);
			return;
		}

		if (Info.GetDunStar(sDunID) < 3)
		{
			PageMgr.AddSystemMessage("UI0129", string.Empty, string.Empty, string.Empty);
			return;
		}

		// The total cost is per-sweep cost times count. Example: 6 per sweep times 10 needs 60
		// m_sGogi.
		if (sUseGogi * sweepCnt > Info.jAccountInfo.m_sGogi)
		{
			TopBar.BuyGogi();
			return;
		}

		// A count of 0 goes to BuyLimitDungeonInit, and nothing is sent to the server.
		if (sweepCnt == 0)
		{
			Info.BuyLimitDungeonInit(eDunType, sDunID);
			return;
		}
		else if (sweepCnt > ticketCount)
		{
			PageMgr.AddBuySweep();
			return;
		}

		switch (eDunType)
		{
		case EDunType.eDunNomal:
			FenviDex.JNetClient.Obj.SweepDunAdvFinish_REQ(sDunID, sweepCnt);
			break;

		case EDunType.eDunElite:
			FenviDex.JNetClient.Obj.SweepDunEliteFinish_REQ(sDunID, sweepCnt);
			break;

		case EDunType.eDunHell:
			FenviDex.JNetClient.Obj.SweepDunHellFinish_REQ(sDunID, sweepCnt);
			break;
		}
	}
}
