using System.Collections.Generic;
using System.IO;
using System.Linq;
using JDict;
using JDictSys;
using UnityEngine;
using Xunit;

// The sheets of Assets/Data read through DictMgrUnity's TextAssets into the Dicts,
// the core file the web stand-in serves read by Info.InitCore, and the server list by
// Info.SetServerInfo for an admin and a player.
[CleanLog]
public class DataTests
{
	/// <summary>
	/// Loads a Dict the way DictMgrUnity does (its TextAssets hold every xls.*.txt of Assets/Data)
	/// and runs check while that DictMgrUnity is the current one (Info's tables are its empty
	/// ones), then restores the game's own.
	/// </summary>
	static void Load<T>(T dict, System.Action<T> check) where T : Dict
	{
		GameObject holder = new GameObject("SheetHolder");
		holder.SetActive(false);
		DictMgrUnity mgr = holder.AddComponent<DictMgrUnity>();
		mgr.tas = Directory.GetFiles(Path.Combine(AssetStore.Root, "Data"), "xls.*.txt")
			.Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		DictMgrUnity game = DictMgrUnity.single;
		DictMgrUnity.single = mgr;
		GameObject owner = new GameObject("SheetLoader");
		try
		{
			dict.LoadInfo(owner.AddComponent<WaitRoll>());
			for (int i = 0; i < 20 && dict.GetProgress() < 1f; i++)
				Engine.Step(1f / 60f);
			Assert.Equal(1f, dict.GetProgress());
			check(dict);
		}
		finally
		{
			DictMgrUnity.single = game;
			Object.Destroy(owner);
			Object.Destroy(holder);
		}
	}

	// A worn costume's effect is added to the unit's buffs at each battle's start (UnitBattle._adjust_costume_buff).
	[Fact]
	public void EveryCostumeGivesTheUnitItsEffectInBattle()
	{
		GameSession.EnsureAtGate();
		foreach (UtilSys.JShort id in Info.Costume.m_dictCostumeInfo.Keys)
			Assert.NotEmpty(Info.CreateCostumeEff(new List<UtilSys.JShort> { id }).m_listElt);
	}

	// A unit got as a reward is shown in PopupUnitDescription, which places its picture by the unit's TalkBoxUnit row.
	[Fact]
	public void EveryUnitHasTheTalkBoxRowOfItsDescription()
	{
		GameSession.EnsureAtGate();
		foreach (UtilSys.JShort id in Info.Unit.dicUnit.Keys)
			Assert.True(Info.TalkBox.GetUnit(id) != null, "unit " + (short)id);
	}

	[Fact]
	public void UnitLevelComesFromTheExpBracketsOfUnitLevel()
	{
		Load(new DictUnit(), units =>
		{
			// xls.UnitLevel: level 1 ends at 100 exp, level 2 at 300, the last (10) at 5500.
			Assert.Equal(1, units.GetUnitLv(99));
			Assert.Equal(2, units.GetUnitLv(100));
			Assert.Equal(2, units.GetUnitLv(299));
			Assert.Equal(10, units.GetUnitLv(999999));
			Assert.Equal(300, units.GetUnitMaxExp(2));
			Assert.Equal("UNIT_NAME_1", units.GetUnit(1).m_strName);
		});
	}

	[Fact]
	public void MagicEffectValueGrowsWithTheLevel()
	{
		Load(new DictMagicEffect(), effects =>
		{
			// Effect 1: value 0.1, growth 0.01 per level above 1 (no grade ratio: the unit table is not loaded).
			JDictMagicEffectElt elt = effects.GetEffect(1).m_listElt[0];
			Assert.Equal(0.1f, elt.GetLvValue(1, 1), 4);
			Assert.Equal(0.14f, elt.GetLvValue(5, 1), 4);
			Assert.Equal(5, effects.GetEffect(2).m_nDuration);
		});
	}

	// A phone whose language writes decimals with a comma (German) reads the sheets' dotted cells as they are.
	[Fact]
	public void DecimalCellsReadTheSameOnACommaDecimalPhone()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Load(new DictStatic(), statics =>
			{
				Assert.Equal(1.5f, (float)statics.m_fCriticalDamageRatio);	// xls.StaticInfo: CriticalDamageRatio 1.5
				Assert.Equal(0.5f, statics.m_fGuildWarLoseRewardRate);	// GuildWarLoseRewardRate 0.5
			});
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void InitCoreReadsTheServedCoreFileAndRefusesANewerVersionOrARepair()
	{
		string problem;
		Assert.True(Info.InitCore(Server.WebServer.CoreFile(), out problem), problem);
		Assert.EndsWith("/ServerList/", Info._strServerListURL);
		Assert.EndsWith("/Pack/", Info._strPathPack);
		Assert.Equal(1, Info._nVolPack);

		string newer = Server.WebServer.CoreFile().Replace("Version=" + Info.APPLICATION_VERSION, "Version=" + (Info.APPLICATION_VERSION + 1));
		Assert.False(Info.InitCore(newer, out problem));
		Assert.NotEmpty(problem);

		Assert.False(Info.InitCore("RepairServer=true\nRepairMsg=Back soon\\nsorry", out problem));
		Assert.Equal("Back soon\nsorry", problem);

		// Put the served file back for the rest of the session.
		Assert.True(Info.InitCore(Server.WebServer.CoreFile(), out problem));
	}

	[Fact]
	public void AClosedServerStaysOpenOnlyForAnAdmin()
	{
		Dictionary<short, List<Info.ServerInfo>> kept = Info._dictServers;
		bool admin = Info.admin_pass;
		short max = Info._sMaxServerUID;
		try
		{
			Info._dictServers = new Dictionary<short, List<Info.ServerInfo>>();
			Info._sMaxServerUID = 0;
			List<Info.ServerInfo> list = new List<Info.ServerInfo>
			{
				new Info.ServerInfo { DBIdx = 2, IP = "127.0.0.1", Port = 2, bIsActive = false },
				new Info.ServerInfo { DBIdx = 1, IP = "127.0.0.1", Port = 1, bIsActive = true },
			};

			Info.admin_pass = false;
			Info.SetServerInfo(list);
			Assert.Equal(new short[] { 1, 2 }, Info._dictServers.Keys.ToArray());
			Assert.False(Info.CheckCloseServer(1));
			Assert.True(Info.CheckCloseServer(2));

			Info.admin_pass = true;
			Info.SetServerInfo(list);
			Assert.False(Info.CheckCloseServer(2));
		}
		finally
		{
			Info._dictServers = kept;
			Info.admin_pass = admin;
			Info._sMaxServerUID = max;
		}
	}
}
