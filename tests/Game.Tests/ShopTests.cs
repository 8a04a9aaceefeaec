using System;
using Server;
using UnityEngine;
using Xunit;

// Job "shop and charge": the top bar's Shop -> PopupShop (ShopList_REQ) -> a listing -> PopupShopItemBuy
// (ShopBuy_REQ) and the refresh; the top bar's Cash -> PopupVIP -> a charge product -> PopupConfirmCharge
// -> ChargeCubicStart_REQ -> the store answers unpaid; a random box product bought with cubic; the
// shop's pack offer (PopupAdvertisePack, ChargePackStart_REQ -> unpaid; not shown again on request);
// loot no unit needs, offered for sale as the shop opens (PopupMultipleSell).
[CleanLog]
public class ShopTests
{
	[Fact]
	public void ShopListingIsBoughtForItsPriceAndMarkedSoldThenTheRefreshCostsCubic()
	{
		OpenShop(() => GameSession.Buttons().Contains(Popups.ShopElt(1) + "/BuyButton"));
		try
		{
			int gold = Info.jAccountInfo.m_nGold;
			int have = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eConsumeItem, 1);
			Assert.Contains("text " + Popups.ShopElt(1) + "/Name = \"CONSUME_NAME_1\"", GameSession.Screen());

			GameSession.Click(Popups.ShopElt(1) + "/BuyButton");
			GameSession.Click("PopupShopItemBuy/Board/BtnBuy");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text " + Popups.ShopElt(1) + "/SoldOut"), 10f));
			Assert.Equal(gold - 100, Info.jAccountInfo.m_nGold);
			Assert.Equal(have + 1, Info.jAccountInfo.GetAmount(JClass.EMoneyType.eConsumeItem, 1));
			Assert.DoesNotContain("button " + Popups.ShopElt(1) + "/BuyButton", GameSession.Screen());

			// The refresh (asked in a message box) costs the VIP refresh price and lists the shop again, unsold.
			Popups.AtLeastCubic(10);
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PopupShop/Board/BtnRefresh");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nCubic == cubic - 10 && !GameSession.Screen().Contains("/SoldOut"), 10f));
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void LootNoUnitNeedsIsOfferedWhenTheShopOpensAndSoldAllAtOnce()
	{
		// Item 2 (sell price 50) is in no equipment's promotion; item 1 (the promotion material) is kept.
		GameSession.EnsureAtGate();
		JClass.JDropInfo drop = new JClass.JDropInfo();
		lock (Accounts.Sync)
			Rewards.Give(Popups.ServerAccount, (byte)JClass.EMoneyType.eItem, 2, 2, drop, null);
		Info.jAccountInfo.InsertItem(drop);
		int gold = Info.jAccountInfo.m_nGold, material = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eItem, 1);
		OpenShop(() => PageMultipleSell.obj != null);
		try
		{
			Assert.Contains("PopupMultipleSell/Board/ItemList/ResultGoldInfo/TotalPrice = \"100\"", GameSession.Screen());
			Assert.DoesNotContain("PopupMultipleSell/Board/ItemList/Reward_1", GameSession.Screen());
			GameSession.Click("PopupMultipleSell/Board/BtnSell");
			Assert.True(GameSession.RunUntil(() => PageMultipleSell.obj == null, 10f), GameSession.Screen());
			Assert.Equal(gold + 100, Info.jAccountInfo.m_nGold);
			Assert.Equal(0, Info.jAccountInfo.GetAmount(JClass.EMoneyType.eItem, 2));
			Assert.Equal(material, Info.jAccountInfo.GetAmount(JClass.EMoneyType.eItem, 1));
			lock (Accounts.Sync)
				Assert.Equal(gold + 100, Popups.ServerAccount.Data.m_nGold);

			// Nothing left to offer: the shop opens on its own.
			OpenShop(() => GameSession.Buttons().Contains(Popups.ShopElt(1) + "/BuyButton"));
			Assert.Null(PageMultipleSell.obj);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	/// <summary>Opens the shop; its pack offer, shown half a second later while the account has one, is closed unless kept.</summary>
	static void OpenShop(Func<bool> ready, bool keepOffer = false)
	{
		Popups.Open("TopBar/Menu/Shop", () => PageShop.obj != null);
		if (Info.jAccountInfo.m_listPackAdInfo.Exists(ad => ad.m_bShow && ad.m_byType == (byte)JClass.EAdContentType.eShop))
		{
			// Its buttons take taps once the banner is in.
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains(Offer + "Limit/Text"), 5f), GameSession.Screen());
			if (!keepOffer)
				GameSession.Click(Offer + "BtnClose");
		}
		Assert.True(GameSession.RunUntil(ready, 10f), GameSession.Screen());
	}

	const string Offer = "PopupAdvertisePack/Board/";

	[Fact]
	public void ThePacksOfferedInTheShopWaitForTheStoreWhichAnswersUnpaidUntilNotWanted()
	{
		GameSession.EnsureAtGate();
		JClass.JPackAdInfo mine = Info.jAccountInfo.m_listPackAdInfo[0];
		lock (Accounts.Sync)
			mine.m_bShow = Popups.ServerAccount.Data.m_listPackAdInfo[0].m_bShow = true;
		OpenShop(() => true, true);
		try
		{
			// Two products, two buttons; a guest is asked first, then the store answers unpaid.
			int cubic = Info.jAccountInfo.m_nCubic;
			Assert.Contains("button " + Offer + "Buttons/Style2/Btn1", GameSession.Screen());
			GameSession.Click(Offer + "Buttons/Style2/Btn1");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Purchase cancelled."), 10f), GameSession.Screen());
			Assert.Null(PageWaiting.obj);
			Assert.Equal(cubic, Info.jAccountInfo.m_nCubic);
			Assert.Equal(0, mine.m_dictProduct["pack_shop_2"]);

			GameSession.Click(Offer + "BtnNeverShow");
			Assert.True(GameSession.RunUntil(() => PageAdvertise.obj == null, 5f));
			Assert.False(mine.m_bShow);
			lock (Accounts.Sync)
				Assert.False(Popups.ServerAccount.Data.m_listPackAdInfo[0].m_bShow);
			OpenShop(() => PageShop.obj != null);
			GameSession.Wait(1f);
			Assert.Null(PageAdvertise.obj);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ChargeWaitsForTheStoreWhichAnswersUnpaidAndNothingIsAdded()
	{
		Popups.Open("TopBar/Menu/Cash", () => PageVIP.obj != null);
		try
		{
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PopupVIP/Board/ChargePanel/List/Elt00/BtnCharge");
			Assert.NotNull(PageConfirmCharge.obj);
			GameSession.Click("PopupConfirmCharge/Board/BtnOK");
			// A guest is asked first; going on waits for the store (PopupWaiting without a time limit).
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Purchase cancelled."), 10f));
			Assert.Null(PageWaiting.obj);
			Assert.Equal(cubic, Info.jAccountInfo.m_nCubic);
			lock (Accounts.Sync)
				Assert.Equal(cubic, Popups.ServerAccount.Data.m_nCubic);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void RandomBoxProductIsBoughtWithCubicAndRefusedWithoutEnough()
	{
		Popups.Open("TopBar/Menu/Cash", () => PageVIP.obj != null);
		try
		{
			lock (Accounts.Sync)
				Popups.ServerAccount.Data.m_nCubic = Info.jAccountInfo.m_nCubic = 150;
			int have = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eConsumeItem, 14);
			GameSession.Click("PopupVIP/Board/ChargePanel/List/Elt02/BtnCharge");
			Assert.Contains("text PopupRandomBoxBuy/Board/Elt0/Price/Text = \"100\"", GameSession.Screen());
			GameSession.Click("PopupRandomBoxBuy/Board/Elt0/Buy");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(50, Info.jAccountInfo.m_nCubic);
			Assert.Equal(have + 1, Info.jAccountInfo.GetAmount(JClass.EMoneyType.eConsumeItem, 14));
			GameSession.Click("PopupMultipleReward/Board/BtnClose");

			// 50 cubic is not enough: the page says so and sends nothing.
			GameSession.Click("PopupRandomBoxBuy/Board/Elt0/Buy");
			Assert.Null(PageMsgBox.obj);
			lock (Accounts.Sync)
				Assert.Equal(50, Popups.ServerAccount.Data.m_nCubic);
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}

/// <summary>The hub's menus and popups, as a player taps them (shared by the shop, event, quest, mail, friend and ranking tests).</summary>
public static class Popups
{
	/// <summary>The server's copy of the session's account (touch it under Accounts.Sync).</summary>
	public static Account ServerAccount { get { return Accounts.Get(Info.jAccountInfo.m_nAccountUID); } }

	/// <summary>Sets the account's cubic (the stand-in's and the client's).</summary>
	public static void SetCubic(int cubic)
	{
		lock (Accounts.Sync)
			ServerAccount.Data.m_nCubic = Info.jAccountInfo.m_nCubic = cubic;
	}

	/// <summary>Gives the account at least n cubic: the tests run in any order and spend the new account's 100.</summary>
	public static void AtLeastCubic(int n)
	{
		lock (Accounts.Sync)
			if (ServerAccount.Data.m_nCubic < n)
				SetCubic(n);
	}

	public static string ShopElt(int idx)
	{
		return "PopupShop/Board/ItemList/ScrollGroup/ScrollRect/Elt" + idx.ToString("000");
	}

	/// <summary>From the gate, taps path and waits until ready holds (a reply may have to come first).</summary>
	public static void Open(string path, Func<bool> ready)
	{
		GameSession.EnsureAtGate();
		CloseAll();
		GameSession.Click(path);
		if (!GameSession.RunUntil(ready, 15f))
			throw new Exception(path + " did not open. Last screen:\n" + GameSession.Screen());
		GameSession.Wait(0.3f);
	}

	/// <summary>Closes the popups (escape, as the back key does) until only the gate is left.</summary>
	public static void CloseAll()
	{
		for (int i = 0; i < 12 && !PageMgr.onlyRootPage; i++)
		{
			Engine.Execute("key escape");
			GameSession.Wait(0.4f);
		}
	}
}
