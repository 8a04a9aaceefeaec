using System;
using JClass;
using Server;
using Xunit;

// Job "inventory and items": the top bar's Bag -> PopupInven; a cell shows its item; Use of a random
// box -> PopupRandomBoxUse -> Open (RandomBoxUse_REQ) -> PopupMultipleReward; Sell -> PopupItemSell ->
// confirm (ItemSell_REQ); Use of the account level-up book (ConsumeItemAccountLvUp_REQ) -> PopupLevelUp
// -> the level-up period pack (PopupAdvertisePack);
// Use of an equipment material -> PopupGainPlace; the Making tab (MakingItemElt rows, Making_REQ ->
// PopupAnimMakingItem); gacha tickets in the dimension: PopupUseGachaTicket -> one pull, or pulls
// in a row (PopupContinuousUsing) until stopped; a server transfer item (PopupServerTransfer,
// ServerTransfer_REQ) -> the restart logs in on the new server.
[CleanLog]
public class ItemsTests
{
	const string Cells = "PopupInven/Right/ItemList/ScrollGroup/ScrollRect/Elt";
	const string Selected = "PopupInven/Left/SelectedItem/";

	/// <summary>Opens the bag and taps the cell of a consume item (its name in the selection), false if the bag has none.</summary>
	static bool OpenBagAt(short consumeID)
	{
		return OpenBagAt("CONSUME_NAME_" + consumeID);
	}

	static bool OpenBagAt(string name)
	{
		Popups.Open("TopBar/Menu/Bag", () => PageInven.obj != null && GameSession.Buttons().Contains(Cells + 0));
		for (int i = 0; GameSession.Buttons().Contains(Cells + i); i++)
		{
			GameSession.Click(Cells + i);
			if (GameSession.Screen().Contains(Selected + "Info/Name = \"" + name + "\""))
				return true;
		}
		return false;
	}

	static int Have(EMoneyType type, short id) { return Info.jAccountInfo.GetAmount(type, id); }

	[Fact]
	public void RandomBoxOpensIntoItemOrPotionAndShowsTheReward()
	{
		try
		{
			Assert.True(OpenBagAt(26), GameSession.Screen());
			int boxes = Have(EMoneyType.eConsumeItem, 26);
			int items = Have(EMoneyType.eItem, 1), potions = Have(EMoneyType.eConsumeItem, 2);
			GameSession.Click(Selected + "BtnUse");
			Assert.True(GameSession.RunUntil(() => PageRandomBoxUse.obj != null, 5f));
			Assert.Contains("PopupRandomBoxUse/Board/ItemInfo/Amount = \"x" + boxes + "\"", GameSession.Screen());
			GameSession.Click("PopupRandomBoxUse/Board/BtnOpen");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f), GameSession.Screen());
			Assert.Equal(boxes - 1, Have(EMoneyType.eConsumeItem, 26));
			// Random box 1 gives one item 1 or one exp potion.
			Assert.Equal(1, Have(EMoneyType.eItem, 1) - items + Have(EMoneyType.eConsumeItem, 2) - potions);
			lock (Accounts.Sync)
				Assert.Equal(boxes - 1, Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 26));
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void SellingAPotionPaysItsSellPrice()
	{
		try
		{
			Assert.True(OpenBagAt(2), GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold, potions = Have(EMoneyType.eConsumeItem, 2);
			Assert.Contains(Selected + "Price/PriceText = \"10\"", GameSession.Screen());
			GameSession.Click(Selected + "BtnSell");
			Assert.True(GameSession.RunUntil(() => PageItemSell.obj != null, 5f));
			GameSession.Click("PopupItemSell/Board/BtnSell");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => Have(EMoneyType.eConsumeItem, 2) == potions - 1, 10f), GameSession.Screen());
			Assert.Equal(gold + 10, Info.jAccountInfo.m_nGold);
			Assert.True(GameSession.RunUntil(() => PageItemSell.obj == null, 5f));
			lock (Accounts.Sync)
				Assert.Equal(gold + 10, Popups.ServerAccount.Data.m_nGold);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void AccountLevelUpBookBringsTheAccountToItsLevel()
	{
		GameSession.EnsureAtGate();
		int exp = Info.jAccountInfo.m_nExp, serverExp;
		lock (Accounts.Sync)
			serverExp = Popups.ServerAccount.Data.m_nExp;
		try
		{
			// The book (consume item 27, Value 5) is used at most once per account. A level-up offers the
			// growth pack next (PageMgr.CheckGrowthPack): without its view every later frame fails.
			if (UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/PopupEventGrowthPack") == null || Info.accountLv >= 5 || !OpenBagAt(27))
				return;
			GameSession.Click(Selected + "BtnUse");
			Assert.True(GameSession.RunUntil(() => PageLevelUp.obj != null, 10f), GameSession.Screen());
			Assert.Equal(5, Info.accountLv);
			Assert.Contains("PopupLevelUp/Board/CurLv = \"Lv.5\"", GameSession.Screen());
			Assert.Equal(0, Have(EMoneyType.eConsumeItem, 27));
			lock (Accounts.Sync)
				Assert.Equal(Info.jAccountInfo.m_nExp, Popups.ServerAccount.Data.m_nExp);

			// Then the level-up period pack (ChargePeriodPackOpen_REQ) is offered: the store answers unpaid.
			GameSession.Click("PopupLevelUp/Board/BtnOK");
			// Its buttons take taps once the banner is in.
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("PopupAdvertisePack/Board/RemainSec") && !GameSession.Screen().Contains("Board/Waiting"), 10f), GameSession.Screen());
			Assert.Equal("pack_lv5", Info.jAccountInfo.m_listPeriodPackList.Find(p => p.m_ePackType == JDict.EChargeType.eLvLimitPack).m_strProductID);
			GameSession.Click("PopupAdvertisePack/Board/Buttons/Style1/Btn0");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Purchase cancelled."), 10f), GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
			// Later tests scale their battles by the account level: back to the level before the book.
			lock (Accounts.Sync)
				Popups.ServerAccount.Data.m_nExp = serverExp;
			Info.jAccountInfo.m_nExp = exp;
		}
	}

	[Fact]
	public void AnEquipmentMaterialShowsTheDungeonsThatDropItAndTheUnitsThatNeedIt()
	{
		try
		{
			Assert.True(OpenBagAt("ITEM_NAME_1"), GameSession.Screen());
			GameSession.Click(Selected + "BtnUse");
			Assert.True(GameSession.RunUntil(() => PageGainPlace.obj != null, 5f));
			const string Content = "PopupGainPlace/Board/Scroll/Content/";
			// Random box 1 (item 1 or a potion) is the drop of dungeons 1 and 2; units 1, 2, 3 and 5 promote their equipment with it.
			string screen = GameSession.Screen();
			Assert.Contains(Content + "Elt0/Name = \"DUN_NAME_1\"", screen);
			Assert.Contains(Content + "Elt1/Name = \"DUN_NAME_2\"", screen);
			Assert.DoesNotContain(Content + "GainDeco/Desc", screen);
			Assert.Equal(4, PageGainPlace.obj.trGainScrollRect.GetComponentsInChildren<DynamicSlot>().Length);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void DecomposingLeavesTheCountTheAccountHolds()
	{
		// Item 1 (grade 1) decomposes by random box 1, one box each: item 1 again or a potion. The
		// reply's stack is set, then what came out is added (OnDecompose_ACK).
		GameSession.EnsureAtGate();
		int had = Have(EMoneyType.eItem, 1);
		try
		{
			SetItems(1, 10);
			int potions = Potions();
			Assert.True(OpenBagAt("ITEM_NAME_1"), GameSession.Screen());
			GameSession.Click(Selected + "BtnDecompose");
			Assert.True(GameSession.RunUntil(() => PageItemDecompose.obj != null, 5f));
			for (int i = 1; i < 10; i++)
				GameSession.Click("PopupItemDecompose/Board/Left/Count/BtnPlus");
			GameSession.Click("PopupItemDecompose/Board/BtnDecompose");
			GameSession.Click("MsgBox/Board/BtnYes");
			GameSession.Wait(2f);
			int held;
			lock (Accounts.Sync)
				held = Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eItem, 1);
			Assert.Contains("PopupItemDecompose/Board/Left/ItemInfo/Amount = \"" + STR.Get("UI0035", held.ToString()) + "\"", GameSession.Screen());
			Assert.Equal(10, held + Potions() - potions);
			Assert.Equal(held, Have(EMoneyType.eItem, 1));
		}
		finally
		{
			Popups.CloseAll();
			SetItems(1, had);
		}
	}

	static int Potions()
	{
		lock (Accounts.Sync)
			return Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 2);
	}

	/// <summary>The account holds count of the item, on the server and in the client.</summary>
	static void SetItems(short itemID, int count)
	{
		lock (Accounts.Sync)
			foreach (JAccountInfo d in new[] { Info.jAccountInfo, Popups.ServerAccount.Data })
				foreach (JItemInfo i in d.m_dictItem.Values)
					if (i.m_sItemID == itemID)
						i.m_nItemCnt = count;
	}

	[Fact]
	public void MakingTurnsTheMaterialsIntoTheRecipesResultAndRefusesWithoutEnough()
	{
		const string Making = "PopupInven/Right/MakingItem/";
		try
		{
			Popups.Open("TopBar/Menu/Bag", () => PageInven.obj != null);
			GameSession.Click("PopupInven/TypeTabs/Making");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Content/Elt1/Name = \"CONSUME_NAME_26 UI2146\""), 5f), GameSession.Screen());
			// Recipe 1, selected first: a training stone (consume 3) makes an exp potion (consume 2).
			int stones = Have(EMoneyType.eConsumeItem, 3), potions = Have(EMoneyType.eConsumeItem, 2);
			Assert.Contains(Making + "Info/Name = \"CONSUME_NAME_2\"", GameSession.Screen());

			// More than the stones held: refused on the spot.
			GameSession.Type(Making + "Count/Input", (stones + 1).ToString());
			Assert.Contains(Making + "MaterialList/Elt0/Amount = \"CONSUME_NAME_3 (" + stones + "/" + (stones + 1) + ")\"", GameSession.Screen());
			GameSession.Click(Making + "BtnMake");
			Assert.Null(PageMsgBox.obj);
			Assert.Contains("SystemMessage/Frame/Text = \"UI2166\"", GameSession.Screen());

			GameSession.Type(Making + "Count/Input", "2");
			GameSession.Click(Making + "BtnMake");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("PopupAnimMakingItem/Board/Panel/Success = \"2 UI2163\""), 20f), GameSession.Screen());
			Assert.Equal(stones - 2, Have(EMoneyType.eConsumeItem, 3));
			Assert.Equal(potions + 2, Have(EMoneyType.eConsumeItem, 2));
			lock (Accounts.Sync)
				Assert.Equal(potions + 2, Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 2));
			Assert.Contains(Making + "MaterialList/Elt0/Amount = \"CONSUME_NAME_3 (" + (stones - 2) + "/1)\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}
	// Make all on recipe 2 (twice a day; five exp potions and 500 gold each) with potions for one: one is made.
	[Fact]
	public void MakeAllUnderATimesLimitMakesWhatTheMaterialsAllow()
	{
		GameSession.EnsureAtGate();
		int potions = Potions(), gold;
		lock (Accounts.Sync)
			gold = Popups.ServerAccount.Data.m_nGold;
		Action<int, int> set = (p, g) =>
		{
			lock (Accounts.Sync)
				foreach (JAccountInfo d in new[] { Info.jAccountInfo, Popups.ServerAccount.Data })
				{
					d.m_dictMakingTimesLimitInfo.Remove(2);
					d.m_nGold = g;
					foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
						if (i.m_sConsumeItemID == 2)
							i.m_nConsumeItemCnt = p;
				}
		};
		set(7, 5000);
		try
		{
			Popups.Open("TopBar/Menu/Bag", () => PageInven.obj != null);
			GameSession.Click("PopupInven/TypeTabs/Making");
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains("PopupInven/Left/MakingList/Scroll/Content/Elt1"), 5f), GameSession.Screen());
			GameSession.Click("PopupInven/Left/MakingList/Scroll/Content/Elt1");
			GameSession.Click("PopupInven/Right/MakingItem/BtnMakeAll");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("PopupAnimMakingItem/Board/Panel/Success = \"1 UI2163\""), 20f), GameSession.Screen());
			Assert.Equal(2, Potions());
		}
		finally
		{
			Popups.CloseAll();
			set(potions, gold);
		}
	}

	[Fact]
	public void GachaTicketsPullInARowUntilStoppedThenOneAtATime()
	{
		// Three gold ten-pull tickets (consume 17): each pays one ten-pull of the dimension in place of its gold.
		GameSession.EnsureAtGate();
		JDropInfo drop = new JDropInfo();
		lock (Accounts.Sync)
			Rewards.Give(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 17, 3, drop, null);
		Info.jAccountInfo.InsertItem(drop);
		Lobby.Enter("RandomBox", "Dimension", () => PageDimension.obj != null);
		try
		{
			GameSession.Wait(1f);
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PageDimension/Gold/Purchase10");
			Adventure.Expect(() => PageUseGachaTicket.obj != null, "PopupUseGachaTicket");
			Assert.Contains("PopupUseGachaTicket/Board/Have = \"3\"", GameSession.Screen());
			GameSession.Click("PopupUseGachaTicket/Board/BtnContinuous");
			// The first pull's rewards; once they are closed the next pull waits a second, and Stop ends the run.
			Adventure.Expect(() => PageMultipleReward.obj != null && PageContinuousUsing.obj != null, "the first pull of the run");
			CloseReward();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupContinuousUsing/Board/BtnCancel"), "the run going on");
			GameSession.Click("PopupContinuousUsing/Board/BtnCancel");
			Adventure.Expect(() => PageMsgBox.obj != null, "the run's summary");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageMultipleReward.obj != null, "what the run brought");
			CloseReward();
			Assert.Equal(2, Have(EMoneyType.eConsumeItem, 17));

			GameSession.Click("PageDimension/Gold/Purchase10");
			Adventure.Expect(() => PageUseGachaTicket.obj != null, "PopupUseGachaTicket");
			GameSession.Click("PopupUseGachaTicket/Board/BtnUse");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the pull's rewards");
			CloseReward();
			Assert.Equal(1, Have(EMoneyType.eConsumeItem, 17));
			Assert.Equal(gold, Info.jAccountInfo.m_nGold);
			lock (Accounts.Sync)
				Assert.Equal(1, Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 17));
		}
		finally
		{
			Popups.CloseAll();
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Dimension")
				Lobby.Back();
		}
	}

	[Fact]
	public void AServerTransferItemMovesTheAccountOnceItsTermsAreAgreedAndTheGameRestartsThere()
	{
		GameSession.EnsureAtGate();
		JDropInfo drop = new JDropInfo();
		lock (Accounts.Sync)
			Rewards.Give(Popups.ServerAccount, (byte)EMoneyType.eConsumeItem, 22, 1, drop, null);
		Info.jAccountInfo.InsertItem(drop);
		int uid = Info.jAccountInfo.m_nAccountUID, guild;
		// A guild member is refused (he has to leave the guild first): out of his guild meanwhile.
		lock (Accounts.Sync)
		{
			guild = Accounts.Get(uid).GuildUID;
			Accounts.Get(uid).GuildUID = -1;
		}
		try
		{
			Assert.True(OpenBagAt(22), GameSession.Screen());
			GameSession.Click(Selected + "BtnUse");
			Assert.True(GameSession.RunUntil(() => PageServerTransfer.obj != null, 5f), GameSession.Screen());
			// The only other server of the list is 2.
			Assert.Contains("PopupServerTransfer/Board/SelectServer = \"Move to 2. ServerName0002\"", GameSession.Screen());
			GameSession.Click("PopupServerTransfer/Board/BtnTransfer");
			// Without agreeing to the terms: refused.
			GameSession.Click("PopupServerTransfer/NoticeBoard/BtnOK");
			Assert.Null(PageMsgBox.obj);
			Assert.Contains("SystemMessage/Frame/Text = \"UI2226\"", GameSession.Screen());

			GameSession.Click("PopupServerTransfer/NoticeBoard/Scroll/Content/Check/Toggle");
			GameSession.Click("PopupServerTransfer/NoticeBoard/BtnOK");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => { lock (Accounts.Sync) return Accounts.Get(uid).World == 2; }, 10f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(0, Rewards.Amount(Accounts.Get(uid), (byte)EMoneyType.eConsumeItem, 22));
			// The countdown ends in a restart, and the server list names server 2 as the last one.
			Assert.True(GameSession.RunUntil(() => !GameSession.AtGate, 10f));
			GameSession.EnsureAtGate();
			Assert.Equal(2, Info._sSelectServerUID);
			Assert.Equal(uid, Info.jAccountInfo.m_nAccountUID);
		}
		finally
		{
			lock (Accounts.Sync)
			{
				Accounts.Get(uid).World = Ports.ServerUID;
				Accounts.Get(uid).GuildUID = guild;
			}
			Popups.CloseAll();
		}
	}

	/// <summary>Taps the reward list's OK until it is gone (it takes taps once its rewards are shown).</summary>
	static void CloseReward()
	{
		float since = 1f;
		Adventure.Expect(() =>
		{
			if ((since += GameSession.FRAME) >= 1f && PageMultipleReward.obj != null)
			{
				since = 0f;
				UnityEngine.Engine.Execute("click PopupMultipleReward/Board/BtnClose");
			}
			return PageMultipleReward.obj == null;
		}, "the reward list closed");
	}
}
