public partial class World : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Sets the decided flag, plays the saturation effect only on a loss when asked, and clears all
	/// buffs. It then turns the world type, and for Battle and LabyrinthField the party type, into
	/// a dungeon type. World types with no case here, such as PVP, GuildWarPVP and LenusAI, keep
	/// eNone and reach the default branch of ReportFinish_.
	/// </summary>
	public void ReportFinish(bool bSuccess, bool show_saturation=true) {
		result_decided = true;
		if (!bSuccess && show_saturation) saturation.StartSaturation(6000f, true, 1f);

		ClearAllBuff();
		JDict.EDunType eDunType = JDict.EDunType.eNone;
		switch (m_eWorldType) {
		case World.Type.Battle :
		case World.Type.LabyrinthField: {
				// Guild raid and Heltant defence parties can play in ordinary Battle worlds, so
				// the party type is checked before the selected dungeon's own type.
				if (partyType == PartyType.GuildRaid) {
					eDunType = JDict.EDunType.eGuildRaid;
				}
				else if (partyType == PartyType.HeltantDef) {
					eDunType = JDict.EDunType.eHeltantDef;
				}
				else {
					eDunType = Info.Dungeon.GetDunType(Info.curSelectedDunID);
				}
				break;
			}
		case World.Type.Arena: eDunType = JDict.EDunType.eArena; break;
		case World.Type.Abyss: eDunType = JDict.EDunType.eAbyss; break;
		case World.Type.MineRob: eDunType = JDict.EDunType.eMineRob; break;
		case World.Type.Raid: eDunType = JDict.EDunType.eRaid; break;

		case World.Type.TWR_Battle:
		case World.Type.TWR_Abyss:
		case World.Type.TWR_MineRob:
		case World.Type.TWR_Arena:
			eDunType = JDict.EDunType.eTower; break;
		case World.Type.LettiArena : eDunType = JDict.EDunType.eLettiArena; break;
		case World.Type.Skirmish : eDunType = JDict.EDunType.eSkirmish; break;
		case World.Type.GuildRaid : eDunType = JDict.EDunType.eGuildRaid; break;
		case World.Type.WorldRaid : eDunType = JDict.EDunType.eWorldRaid; break;
		case World.Type.HeltantDef : eDunType = JDict.EDunType.eHeltantDef; break;
		case World.Type.EternityForest : eDunType = JDict.EDunType.eEternityForest; break;
		}

		// The report runs as a coroutine because it waits across frames for a server reply and can
		// retry.
		StartCoroutine(ReportFinish_(eDunType, bSuccess));
	}

	/// <summary>
	/// Clears the reply flags so the wait loop in ReportFinish_ blocks until ReportFinishResult is
	/// called or a send failure is detected.
	/// </summary>
	void WaitForReportFinishAck() {
		reportFinishRecieve = false;
		reportFinishResult = false;
	}
	/// <summary>
	/// Called when a finish reply arrives, and by the wait loop with false when a send fails;
	/// receive=true ends the wait, and the result chooses between finishing and retrying.
	/// </summary>
	public void ReportFinishResult(bool success = true) {
		reportFinishRecieve = true;
		reportFinishResult = success;
	}

	/// <summary>
	/// Each pass of the outer loop is one attempt. tryCount counts the failed attempts so far, and
	/// deleteReplay asks for the saved arena or skirmish records to be cleared after the loop.
	/// </summary>
	System.Collections.IEnumerator ReportFinish_(JDict.EDunType eDunType, bool bSuccess) {
		int tryCount = 0;
		bool deleteReplay = false;
		while (true) {

			// Marks the attempt as already acknowledged and successful. Branches that send a
			// request clear this again with WaitForReportFinishAck, so branches that send nothing
			// skip the wait and leave the loop.
			ReportFinishResult(true);

			switch (eDunType) {
			case JDict.EDunType.eDunNomal :
			case JDict.EDunType.eDunElite :
			case JDict.EDunType.eDunHell : {
					// 도전 던전
					System.Collections.Generic.List<long> listParty = Info.partyList.GetPartyAsList();

					// Helper units borrowed from other players are removed from the party list
					// before it is reported. The loop walks backwards so RemoveAt does not shift
					// an unchecked entry, and break stops after the first matching helper.
					for (int i = listParty.Count - 1; i >= 0; i--)
						foreach (JClass.JHelperUnitInfo helper in Info.dictHelperUnit.Values)
							if (helper.m_nUnitUID == listParty[i])
							{
								listParty.RemoveAt(i);
								break;
							}

					byte byStar = CalcStar();
					switch (eDunType) {
					case JDict.EDunType.eDunNomal : FenviDex.JNetClient.Obj.DunAdvFinish_REQ(Info.curSelectedDunID, bSuccess, byStar, listParty, GetElapsed()); break;
					case JDict.EDunType.eDunElite : FenviDex.JNetClient.Obj.DunEliteFinish_REQ(Info.curSelectedDunID, bSuccess, byStar, listParty, GetElapsed()); break;
					case JDict.EDunType.eDunHell : FenviDex.JNetClient.Obj.DunHellFinish_REQ(Info.curSelectedDunID, bSuccess, byStar, listParty, GetElapsed()); break;
					}
					WaitForReportFinishAck();

					if (bSuccess) {
						VBPlugin.Obj.IgaDungeonTracking(Info.curSelectedDunID);
					}

					break;
				}

			case JDict.EDunType.eTutorial :
				// 튜토리얼 던전
				FenviDex.JNetClient.Obj.EnterContentsGate();

				VBPlugin.Obj.IgaFirstTimeExp("4_tutorial_dun_finish");
				VBPlugin.Obj.IgaActivity("tutorial");

				break;
			case JDict.EDunType.eDunLabyrinth :
				// 미궁
				System.Collections.Generic.Dictionary<long, float> dicUnitHP = new System.Collections.Generic.Dictionary<long, float>();
				foreach (UnitBattle unit in heroes) {
					// A UID of -1 marks a slot with no real unit and is not recorded.
					if (unit.unitInfo.m_nUnitUID == -1) continue;
					float hpRate = (float)(unit.hp) / (float)(unit.hpMax);
					// The rate is kept in the labyrinth progress so later labyrinth battles can
					// start from it; it is updated or added depending on whether the unit is
					// already stored.
					if (Info.lbyFieldProg.m_dictRemainUnitHP.ContainsKey(unit.unitInfo.m_nUnitUID))
						Info.lbyFieldProg.m_dictRemainUnitHP[unit.unitInfo.m_nUnitUID] = hpRate;
					else
						Info.lbyFieldProg.m_dictRemainUnitHP.Add(unit.unitInfo.m_nUnitUID, hpRate);
					dicUnitHP.Add(unit.unitInfo.m_nUnitUID, hpRate);
				}
				Info.curLbyBattle.SetResult(bSuccess);
				FenviDex.JNetClient.Obj.LabyrinthDunFinish_REQ(bSuccess, Info.curLbyBattle.encountDunID, Info.curLbyBattle.curIdx, dicUnitHP);
				WaitForReportFinishAck();
				break;

			case JDict.EDunType.eArena :
			case JDict.EDunType.eSkirmish:
				// 친선전
				if(tryCount == 0 && eDunType == JDict.EDunType.eSkirmish) {
					Info.skirmishResult.AddResult(bSuccess);
				} else if (tryCount == 0) {
					Info.arenaResult.AddResult(bSuccess);
				}

				if (PagePlayTeam.obj) PagePlayTeam.obj.SetWinCount();

				int winCount  = (eDunType == JDict.EDunType.eSkirmish) ? Info.skirmishResult.winCount : Info.arenaResult.winCount;
				int loseCount = (eDunType == JDict.EDunType.eSkirmish) ? Info.skirmishResult.loseCount : Info.arenaResult.loseCount;

				// Watcher(Record) Handling
				if (tryCount == 0 && Watcher.record != null) {
					JEvtSys.JEventBuff recordBuff = Watcher.record.End();
					if(recordBuff == null) {
						Watcher.broken_saved_records = true;
					}

					if(!Watcher.broken_saved_records) {
						Watcher.saved_records.Add(recordBuff);
					}
				}

				// A skirmish is complete after its third round; an arena series uses its own
				// completion flag.
				bool ArenaOrSkirmishCompleted = (eDunType == JDict.EDunType.eSkirmish) ? Info.skirmishResult.curRound == 3 : Info.arenaResult.isComplete;
				if (ArenaOrSkirmishCompleted) {
					// A complete series needs at least two saved recordings and no null entry;
					// otherwise the records count as broken and empty buffers are sent.
					if (Watcher.saved_records.Count < 2) {
						Watcher.broken_saved_records = true;
					} else if (Watcher.saved_records.Contains(null)) {
						Watcher.broken_saved_records = true;
					}

					System.Collections.Generic.List<byte>[] buffs = new System.Collections.Generic.List<byte>[] { new System.Collections.Generic.List<byte>(), new System.Collections.Generic.List<byte>(), new System.Collections.Generic.List<byte>() };
					if (!Watcher.broken_saved_records) {
						buffs[0] = Watcher.saved_records[0].m_listBuff;
						buffs[1] = Watcher.saved_records[1].m_listBuff;
						// The third buffer stays empty when the series ended after two recorded
						// rounds.
						if (Watcher.saved_records.Count > 2) {
							buffs[2] = Watcher.saved_records[2].m_listBuff;
						}
					}

					if (eDunType == JDict.EDunType.eSkirmish) {
						// -1 is sent as the server index when no enemy guild is known.
						short dbIdx = -1;
						if (Info.GuildWarManager.enemy_guild != null) {
							dbIdx = Info.GuildWarManager.enemy_guild.server;
						}

						int guild_uid = Info.jSkirmishEnemyInfo.m_nGuildUID;
						int account_uid = Info.jSkirmishEnemyInfo.m_nAccountUID;
						string nick = Info.jSkirmishEnemyInfo.m_strNick;
						int rank = Info.jSkirmishEnemyInfo.m_nRank;

						// The skirmish finish goes through the guild client, and a waiting popup
						// with a timeout command is shown while it is pending.
						var _page = (PageWaiting)PageMgr.Add("PopupWaiting");
						_page.timeout_cmd = ">Guild";

						FenviDex.JGuildClient.Obj.GWarSkirmishFinish_REQ(dbIdx, guild_uid, account_uid, (short)winCount, nick, rank, buffs[0], buffs[1], buffs[2]);
					} else {
						// The arena result sent is the series result: true when two or more rounds
						// were won.
						FenviDex.JNetClient.Obj.ArenaFinish_REQ(
							Info.jArenaEnemyInfo.m_nAccountUID,
							winCount >= 2,
							buffs[0],
							buffs[1],
							buffs[2]
						);
					}
					WaitForReportFinishAck();
					// The recordings have been sent, so they are cleared after the loop.
					deleteReplay = true;
				} else {
					// The series is not over, so no request is sent. A popup shows the running
					// score from both sides; the enemy row swaps the counts, e.g. 1 win and 0
					// losses for the player shows as 0 and 1 for the enemy.
					PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
					page.AddRewardArena(Info.GetCurrentLeader(), winCount, loseCount, 0f, Info.jAccountInfo.m_strNick, true);
					if (eDunType == JDict.EDunType.eSkirmish) {
						// 온라인 친선전 상대 정보
						page.AddRewardArena(Info.jSkirmishEnemyInfo.m_sLeaderUnitID, loseCount, winCount, 0f, Info.jSkirmishEnemyInfo.m_strNick, false);
						page.SetSkirmishReward(bSuccess, true);
					} else {
						page.AddRewardArena(Info.jArenaEnemyInfo.m_sUnitID, loseCount, winCount, 0f, Info.jArenaEnemyInfo.m_strNick, false);
						page.SetArenaReward(bSuccess, true);
					}
				}

				if (eDunType == JDict.EDunType.eArena) VBPlugin.Obj.IgaActivity("arena");
				break;

			case JDict.EDunType.eAbyss :
				// 어비스전
				if (Info.jAbyssInfo == null) yield break;

				System.Collections.Generic.Dictionary<long, float> dictPartyHP = new System.Collections.Generic.Dictionary<long, float>();
				for (int i = 0; i < heroes.Length; i++) {
					UnitBattle unit = heroes[i];
					if (unit == null) continue;
					// HP is sent as a fraction of max HP; e.g. 300 of 1200 gives 0.25.
					float friendly_hp = (float)(unit.hp) / (float)(unit.hpMax);
					dictPartyHP.Add(unit.unitInfo.m_nUnitUID, friendly_hp);
				}

				System.Collections.Generic.Dictionary<long, float> dictEnemyHP = new System.Collections.Generic.Dictionary<long, float>();
				for (int i = 0; i < enemies.Length; i++) {
					UnitBattle unit = enemies[i];
					if (unit == null) continue;
					float enemy_hp = (float)(unit.hp) / (float)(unit.hpMax);
					dictEnemyHP.Add(unit.unitInfo.m_nUnitUID, enemy_hp);
				}

				FenviDex.JNetClient.Obj.AbyssFinish_REQ(Info.jAbyssInfo.m_nAbyssUID, dictPartyHP, dictEnemyHP);
				WaitForReportFinishAck();

				VBPlugin.Obj.IgaActivity("abyss");
				break;

			case JDict.EDunType.eMineRob :
				// 쟁탈전
				// Watcher(Record) Handling --------------
				JEvtSys.JEventBuff buff = null;
				if (Watcher.record != null) {
					buff = Watcher.record.End();
				}

				FenviDex.JNetClient.Obj.MineRobFinish_REQ(bSuccess, buff==null ? new System.Collections.Generic.List<byte>() : buff.m_listBuff);
				WaitForReportFinishAck();

				VBPlugin.Obj.IgaActivity("mine");
				break;

			case JDict.EDunType.eRaid :
				// 종전 보스 레이드
				if (FenviDex.JBossClient.Obj != null) {
					System.Collections.Generic.List<JClass.JBossUserDmgInfo> listBossUserDmg = new System.Collections.Generic.List<JClass.JBossUserDmgInfo>();
					if (PagePlayDungeon.obj) listBossUserDmg = PagePlayDungeon.obj.GetListRaidDmgInfo();

					// 업적
					if (AchieveTag.obj != null && AchieveTag.obj.GetAchieveContainType(1002)) {
						// Achievement 1002 is met when the raid ends with remaining time in (0,
						// 10] seconds; e.g. a limit of 180 and 172 elapsed leaves 8, which counts.
						float remainTime = Info.Statics.m_fLimitTime_Raid - this.GetElapsed();
						if (remainTime > 0f && remainTime <= 10f) {
							AchieveTag.obj.SetCurrentTypeValue(1002, true);
						}
					}
					// A false return from the boss client sends the play page back to the previous
					// scene.
					if (!FenviDex.JBossClient.Obj.BossRaidFinish_REQ(bSuccess, GetElapsed(), listBossUserDmg)) {
						PagePlayDungeon.obj.ExcuteCommand("back_scene");
					}
				}
				break;

			case JDict.EDunType.eTower :
				System.Collections.Generic.Dictionary<long, float> dicHeroesHP = new System.Collections.Generic.Dictionary<long, float>();
				System.Collections.Generic.Dictionary<long, float> dicEnemyHP = new System.Collections.Generic.Dictionary<long, float>();

				foreach (UnitBattle u in dicCharUID.Values) {
					// Units with a negative UID are skipped; the rest are split into friendly and
					// enemy HP rates.
					if (u.unitInfo.m_nUnitUID < 0) continue;

					if (u.friendly) dicHeroesHP.Add(u.unitInfo.m_nUnitUID, u.GetCurHPRate());
					else dicEnemyHP.Add(u.unitInfo.m_nUnitUID, u.GetCurHPRate());
				}

				bool send_packet = true;
				float remainTimeRate = PagePlay.obj.GetRemainTimeRate();

				// Tower battle and abyss floors report the stored enemy HP instead of the HP on
				// the field.
				if (m_eWorldType == World.Type.TWR_Battle || m_eWorldType == World.Type.TWR_Abyss) {
					dicEnemyHP = Info.towerRemainHPEnemy;
				}
				else if (m_eWorldType == World.Type.TWR_Arena) {
					// On the first attempt the round is added to the tower arena totals: its
					// result, its remaining time rate, and each side's HP keyed by unit UID.
					if (tryCount == 0) {
						Info.towerArenaResult.AddResult(bSuccess);
						Info.towerArenaRemainTimeRate += PagePlay.obj.GetRemainTimeRate();
						foreach (var pair in dicHeroesHP)
							Info.towerArenaRemainHP.Add(pair.Key, pair.Value);
						foreach (var pair in dicEnemyHP)
							Info.towerArenaRemainHPEnemy.Add(pair.Key, pair.Value);
					}

					if (PagePlayTeam.obj) PagePlayTeam.obj.SetWinCount();

					int winCount1 = Info.towerArenaResult.winCount;
					int loseCount1 = Info.towerArenaResult.loseCount;
					// When the series is complete the report covers the whole series. bSuccess
					// becomes true for two or more wins, and the summed time rate gets +1 for a
					// clean sweep; e.g. rates 0.4 and 0.3 with a 2-0 result send 1.7. The changed
					// bSuccess also holds for retries and for the achievement check after the
					// loop.
					if (Info.towerArenaResult.isComplete) {
						bSuccess = winCount1 >= 2;
						remainTimeRate = Info.towerArenaRemainTimeRate;
						dicHeroesHP = Info.towerArenaRemainHP;
						dicEnemyHP = Info.towerArenaRemainHPEnemy;
						if (loseCount1 == 0) remainTimeRate += 1f;
					} else {
						PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
						page.AddRewardArena(Info.GetCurrentLeader(), winCount1, loseCount1, 0f, Info.jAccountInfo.m_strNick, true);
						page.AddRewardArena((short)PageTower.infoCurFloor.m_listBot[0].m_sUnitID, loseCount1, winCount1, 0f, PageTower.enemyName, false);
						page.SetTowerArenaReward(bSuccess, true);

						// An unfinished tower arena series sends nothing, so this attempt ends
						// without waiting.
						send_packet = false;
					}
				}
			
				if (send_packet) {
					FenviDex.JNetClient.Obj.TowerFloorFinish(PageTower.curFloor, bSuccess, dicHeroesHP, dicEnemyHP, remainTimeRate, PageTower.seasonIdx);
					WaitForReportFinishAck();
				}
				break;

			case JDict.EDunType.eLettiArena :
				// 레티의 시련
				System.Collections.Generic.List<JClass.JUnitCompact> listHeroesComp = new System.Collections.Generic.List<JClass.JUnitCompact>();
				// Units tagged in during the fight are listed first, in tag order; UIDs with no
				// unit info are skipped.
				foreach (long uid in lettiTagInOrder) {
					JClass.JUnitInfo info = Info.GetUnitInfo(uid);
					if (info == null) continue;
					byte level = (byte)Info.Unit.GetUnitLv((int)info.m_nUnitExp);
					listHeroesComp.Add(new JClass.JUnitCompact((short)info.m_sUnitID, level, (byte)info.m_byUnitGrade, (byte)info.m_byUpgStep, (byte)info.m_byAwakenGrade));
				}
				// The enemy index defaults to the enemy count. If the next enemy is found at index
				// i it becomes i + 1; e.g. with 4 enemies and the next one at index 1, 2 is sent.
				int curEnemyIdx = enemies.Length;
				if (m_lettiArenaNextEnemy != null) {
					for (int i = 0; i < enemies.Length; i++) {
						if (enemies[i] == m_lettiArenaNextEnemy) {
							curEnemyIdx = i + 1;
							break;
						}
					}
				}
				{
					System.Collections.Generic.Dictionary<long, float> dicLettiHeroesHP = new System.Collections.Generic.Dictionary<long, float>();
					foreach (UnitBattle u in heroes) {
						if (u == null) continue;
						dicLettiHeroesHP.Add(u.unitInfo.m_nUnitUID, u.GetCurHPRate());
						// Heroes still on the field that were never tagged are added after the
						// tagged ones; UID -1 slots are left out of the list but still get an HP
						// entry.
						if (u.unitInfo.m_nUnitUID != -1 && !lettiTagInOrder.Contains(u.unitInfo.m_nUnitUID)) {
							byte level = (byte)Info.Unit.GetUnitLv((int)u.unitInfo.m_nUnitExp);
							listHeroesComp.Add(new JClass.JUnitCompact((short)u.unitInfo.m_sUnitID, level, (byte)u.unitInfo.m_byUnitGrade, (byte)u.unitInfo.m_byUpgStep, (byte)u.unitInfo.m_byAwakenGrade));
						}
					}
					int maxPartyCount = Info.partyList.GetPartyMaxCount(PartyType.LettiArena);
					// The list is padded with empty unit entries up to the party size for Letti
					// arena; e.g. 3 units and a maximum of 5 add 2 empty entries.
					if (listHeroesComp.Count < maxPartyCount) {
						for (int i = listHeroesComp.Count; i < maxPartyCount; i++) {
							listHeroesComp.Add(new JClass.JUnitCompact());
						}
					}

					System.Collections.Generic.Dictionary<long, float> dicEnemiesHP = new System.Collections.Generic.Dictionary<long, float>();
					foreach (UnitBattle u in enemies) {
						dicEnemiesHP.Add(u.unitInfo.m_nUnitUID, u.GetCurHPRate());
					}
					FenviDex.JNetClient.Obj.LettiArena_Finish_REQ((byte)curEnemyIdx, bSuccess, dicLettiHeroesHP, dicEnemiesHP, PagePlayTeam.obj.GetRemainTimeRate(), listHeroesComp);
				}
				WaitForReportFinishAck();
				break;

			case JDict.EDunType.eGuildRaid:
				// A guild raid played in a Battle world is reported as a normal dungeon clear with
				// zero damage and its star count.
				if (this.m_eWorldType == Type.Battle) {
					//C> GuildRaidFinish (Normal)
					FenviDex.JNetClient.Obj.GuildRaidFinish_REQ(
						PageSelectZone.playGuildRaidUID
						, 0f
						, Info.startGuildRaidDunIdx
						, bSuccess
						, CalcStar()
					);

					WaitForReportFinishAck();
				}
				else {
					//C> GuildRaidFinish (Raid)
					float dmg_rate = this.GetTotalRaidDamageRate();

					float one_play_max_dmg_rate = this.GetOnePlayMaxDamageRate();
					dmg_rate = UnityEngine.Mathf.Min(dmg_rate, one_play_max_dmg_rate);

					dmg_rate = UnityEngine.Mathf.Min(dmg_rate, (float)this.raidBoss.hp_prev_rate);
					dmg_rate = UnityEngine.Mathf.Min(dmg_rate, 1.0f);

					FenviDex.JNetClient.Obj.GuildRaidFinish_REQ(
						PageSelectZone.playGuildRaidUID
						, dmg_rate
						, Info.startGuildRaidDunIdx
						, false
						, 0
					);

					WaitForReportFinishAck();
				}

				break;

			case JDict.EDunType.eWorldRaid: // this == WorldRaid
				//C> WorldRaidFinish
				long dmg_total = (long)this.GetTotalRaidDamage();
				long one_play_max_dmg = Info.Statics.m_nWorldRaidOnePlayMaxDmg;
				if (dmg_total > one_play_max_dmg) dmg_total = one_play_max_dmg;
				
				FenviDex.JNetClient.Obj.WorldRaidFinish_REQ(
					dmg_total
				);

				WaitForReportFinishAck();
				break;
			case JDict.EDunType.eHeltantDef:
				FenviDex.JNetClient.Obj.HeltantDefFinish_REQ(bSuccess, PageHeltantDefence.enterZoneIdx);
				WaitForReportFinishAck();
				break;
			case JDict.EDunType.eEternityForest:
				System.Collections.Generic.Dictionary<long, float> dictPartyHP_EFD = new System.Collections.Generic.Dictionary<long, float>();
				for (int i = 0; i < heroes.Length; i++)
				{
					UnitBattle unit = heroes[i];
					if (unit == null) continue;
					float friendly_hp = (float)(unit.hp) / (float)(unit.hpMax);
					dictPartyHP_EFD.Add(unit.unitInfo.m_nUnitUID, friendly_hp);
				}

				// The report is built from the entry info, with the victory flag and the bot HP
				// replaced below.
				JClass.JEternityForestInfo jInfo = new JClass.JEternityForestInfo(PageEternityForest.enterInfo);
				jInfo.m_bIsVictory = bSuccess;

				System.Collections.Generic.Dictionary<byte, JClass.JUnitHPInfo> dictEnemyHP_EFD = new System.Collections.Generic.Dictionary<byte, JClass.JUnitHPInfo>();

				for (int i = 0; i < enemies.Length; i++)
				{
					UnitBattle unit = enemies[i];
					if (unit == null) continue;
					float enemy_hp = (float)(unit.hp) / (float)(unit.hpMax);

					// Enemy UIDs are narrowed to byte to match the bot HP keys. Only bots found in
					// the entry info are kept, with their HP rate updated.
					byte unit_uid = (byte)(unit.unitInfo.m_nUnitUID);
					if (jInfo.m_dicBotUnitHPInfo.ContainsKey(unit_uid))
					{
						JClass.JUnitHPInfo jHPInfo = new JClass.JUnitHPInfo(jInfo.m_dicBotUnitHPInfo[unit_uid]);
						jHPInfo.m_fHP = enemy_hp;
						dictEnemyHP_EFD.Add(unit_uid, jHPInfo);
					}
				}

				// The bot HP map is rebuilt so it holds only the bots matched on the field.
				jInfo.m_dicBotUnitHPInfo = new System.Collections.Generic.Dictionary<byte, JClass.JUnitHPInfo>();
				foreach(var pair in dictEnemyHP_EFD)
				{
					jInfo.m_dicBotUnitHPInfo.Add(pair.Key, pair.Value);
				}

				// Only a win sends the finish request. On a loss a result popup is shown, but the
				// reply flag is still cleared, so the wait loop continues until ReportFinishResult
				// is called or a listed send fails.
				if (bSuccess)
				{
					FenviDex.JNetClient.Obj.EternityForestFinish_REQ(jInfo, dictPartyHP_EFD);
				}
				else
				{
					PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
					page.SetEternityForestReward(false, 0, 0, jInfo, dictPartyHP_EFD);
				}
				
				WaitForReportFinishAck();
				break;

			default :
				if (m_eWorldType == World.Type.PVP) {
					UnityEngine.Debug.Log("PVP End");
					// A fixed-update step runs between the local PVP finish and the report.
					FinishPVP(bSuccess);
					yield return new UnityEngine.WaitForFixedUpdate();
					SendPVPFinishREQ(bSuccess);

					VBPlugin.Obj.IgaFirstTimeExp("17_lenus_start");
					VBPlugin.Obj.IgaActivity("lenus");
				} else if (m_eWorldType == World.Type.GuildWarPVP) {
					// 승리는 WIN/NEXT/PVPW/PVPN 에서 보고, 패배는 여기서 보고한다.
					if (bSuccess == false) {
						//C> GWarBattlePvpFinish_REQ
						yield return new UnityEngine.WaitForFixedUpdate();

						System.Collections.Generic.Dictionary<long, float> enemyHP = new System.Collections.Generic.Dictionary<long, float>();
						for (int i = 0; i < this.enemies.Length; ++i) {
							UnitBattle unit = this.enemies[i];
							if (unit == null) continue;

							float enemy_hp = unit.GetCurHPRate();
							enemyHP.Add(unit.unitInfo.m_nUnitUID, enemy_hp);
						}

						FenviDex.JGuildClient.Obj.GWarBattlePVPFinish_REQ(
							enemyHP
						);
						UnityEngine.Debug.Log("[GuildWar P2P] Report Finish (Lose)");
					}
				} else if(m_eWorldType == World.Type.LenusAI) {
					// The AI match shows a local result popup with zero scores and sends no
					// request; the enemy name comes from the string table.
					PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
					page.AddRewardLenusScore(Info.GetCurrentLeader(), 0, 0f, Info.jAccountInfo.m_strNick, true);
					var enemyUnitID = (short)single.enemies[0].unitInfo.m_sUnitID;
					page.AddRewardLenusScore(enemyUnitID, 0, 0f, STR.Get("UI1686"), false);
					page.SetLenusAIReward(bSuccess);

				}
				break;
			}

			// Each frame, a send failure on any of the listed requests ends the wait with a failed
			// result. Requests not in this list are only waited on for their reply.
			while (!reportFinishRecieve) { 
				if (
					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eDunAdvFinish_REQ) ||
					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eDunEliteFinish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eLabyrinthDunFinish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eArenaFinish_REQ) ||
					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eAbyssFinish_REQ) ||
					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eMineRobFinish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eDunHellFinish_REQ)	||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eTower_Floor_Finish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eLettiArena_Finish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eGuildRaidFinish_REQ) ||
					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eWorldRaidFinish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eHeltantDefFinish_REQ) ||

					FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eEternityForestFinish_REQ)
					) {
					ReportFinishResult(false);
				}
				yield return null;
			}

			// A successful reply ends the loop. After a failure the coroutine waits 2 seconds and
			// closes any waiting popup before asking the player.
			if (reportFinishResult)
				break;
			yield return new UnityEngine.WaitForSeconds(2.0f);
			if (PageWaiting.obj) PageMgr.RemoveTop(PageWaiting.obj);
			// The first five failures, with tryCount 0 to 4, offer a retry. The failure after that
			// shows a message that returns to the main scene and stops, so at most six attempts
			// are made.
			if (tryCount < 5) {
				PageMsgBox msg = PageMgr.AddMsgBox();
				msg.SetConfirm("UI1060");    // 접속하시겠습니까?\n\n보상을 받지 못했습니다.
				msg.SetBtnYes("UI0848");
			} else {
				PageMsgBox msg = PageMgr.AddMsgBox();
				msg.SetConfirm("UI1061", "back_scene"); // 10회 이상 접속에 실패했습니다.\n\n메인 화면으로 이동합니다.
				break;
			}

			// The next attempt starts only after the box is closed. Each attempt runs the whole
			// switch again; arena, skirmish and tower arena round results are stored on the first
			// attempt only.
			while (PageMsgBox.obj != null)
				yield return null;

			// Each retry runs the whole switch again.
			tryCount++;
		}

		
		// Any recording still running is ended, since the retry loop is over.
		if (Watcher.record != null) {
			Watcher.record.End();
		}

		if (deleteReplay) {
			Watcher.saved_records.Clear();
		}

		// Achievements are checked only after a successful report outside PVP. For tower arena,
		// bSuccess may already hold the series result.
		if (bSuccess && AchieveTag.obj != null && m_eWorldType != World.Type.PVP) {
			AchieveTag.obj.AchieveCheckStart();
		}
	}

	/// <summary>
	/// The recording is ended here, and an empty list is sent when there is none or it returned no
	/// buffer.
	/// </summary>
	public void SendPVPFinishREQ(bool bSuccess) {
		// Watcher(Record) Handling --------------
		System.Collections.Generic.List<byte> listAllRecord = new System.Collections.Generic.List<byte>();
		if (Watcher.record != null) {
			JEvtSys.JEventBuff buff = Watcher.record.End();
			if (buff != null) listAllRecord = buff.m_listBuff;
		}

		// The replay end point stores the winner's HP: the main hero's rate on a win, the first
		// enemy's rate on a loss.
		float remainHPrate = bSuccess ? mainHero.GetCurHPRate() : enemies[0].GetCurHPRate();
		m_jReplayPoint.SetBattleEnd(GetElapsed(), remainHPrate, bSuccess);
		// A bot match reports both a win and a loss, together with hero UIDs, compact enemy info
		// and matching details. A match against another player reports only a loss here.
		if (Info.isBotPVP) {
			// Bot pvp report
			System.Collections.Generic.List<long> listHeroesUID = new System.Collections.Generic.List<long>();
			for (int i = 0; i < heroes.Length; i++) {
				listHeroesUID.Add(heroes[i].unitInfo.m_nUnitUID);
			}

			System.Collections.Generic.List<JClass.JUnitCompact> listEnemies = new System.Collections.Generic.List<JClass.JUnitCompact>();
			for (int i = 0; i < enemies.Length; i++) {
				listEnemies.Add(enemies[i].GetUnitCompactInfo());
			}

			JClass.JLenusRecordUser jRecUser = new JClass.JLenusRecordUser(DBIdx, Info.lenusMatchingInfo, listEnemies);

			UnityEngine.Debug.Log("[P2P] Report Bot Finish ("+(bSuccess?"Win)":"Lose)"));
			FenviDex.JP2PClient.Obj.PVPBotFinish(bSuccess, replayPoint, listHeroesUID, jRecUser, listAllRecord);
		} else {
			if (!bSuccess) {
				UnityEngine.Debug.Log("[P2P] Report Finish (Lose)");
				FenviDex.JP2PClient.Obj.PVPFinish(
					replayPoint,
					listAllRecord
				);
			}
		}
	}

	/// <summary>
	/// HP rates are summed, not averaged, so team size counts; e.g. heroes at 0.5 and 0.5 (1.0)
	/// beat a single enemy at 0.9. Empty slots are skipped, and a tie returns false.
	/// </summary>
	public bool IsGreaterHeroesHP() {
		float friendlyHPrate = 0f;
		for (int i = 0; i < heroes.Length; i++) {
			if (heroes[i] != null) friendlyHPrate += heroes[i].GetCurHPRate();
		}
		float enemyHPrate = 0f;
		for (int i = 0; i < enemies.Length; i++) {
			if (enemies[i] != null) enemyHPrate += enemies[i].GetCurHPRate();
		}

		return (friendlyHPrate > enemyHPrate);
	}

	/// <summary> party를 포함해서 하나라도 죽인 경우 true </summary>
	public bool DieAllTeam(bool friendly, bool include_party = false) {
		// include_party takes precedence over friendly and uses the main hero plus its extra
		// heroes. On the enemy side, Battle worlds use the enemy zone list instead of the enemy
		// array.
		UnitBattle[] units = null;
		if (include_party) {
			System.Collections.Generic.List<UnitBattle> list = new System.Collections.Generic.List<UnitBattle>();
			list.Add(mainHero);
			list.AddRange(mainHeroEx);
			units = list.ToArray();
		} else if (friendly) {
			units = heroes;
		} else {
			if (single.IsWorldTypeBattle()) {
				units = this.listEnemyZone.ToArray();
			} else {
				units = enemies;
			}
		}
		bool bChanged = false;
		foreach (UnitBattle u in units) {
			// Empty slots and units already dead are skipped, so the result is true only when at
			// least one living unit was killed.
			if (u == null || u.state == UnitBattle.State.Die) continue;
			UnityEngine.Debug.Log(u.name + " is dead!");
			bChanged = true;
			// HP is changed by twice its current value before Die; e.g. 300 HP gets -600.
			u.ChangeHP(u.hp * -2f);
			u.Die();
		}
		return bChanged;
	}

	public void AddChangeTickUnit(UnitBattle unit) {
		// The check keeps each unit in the list at most once.
		if (!listUnitChangeTick.Contains(unit))
			listUnitChangeTick.Add(unit);
	}
}
