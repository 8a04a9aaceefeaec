/*
 * Runs the battle world's per-frame loop, tracks auto-battle state, and holds the buff table for
 * every unit. Buffs live in dicBuff keyed by buff uid. dicBuffForIcon (same uid) and
 * dicBuffNetForIcon (network uid) hold the buffs shown as icons. Adding or clearing a buff
 * rebuilds the target's summed element values and abnormal states from all valid buffs, then calls
 * CalcAbility. Update handles expiry each frame through _update_buff, and auto mode is loaded from
 * PlayerPrefs on entry, toggled by the button, reported to the network client on change, and
 * applied to other players' units from dicAutoParty.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using JDict;
using JClass;
using UnityEngine;
using System.Linq;

public partial class World : MonoBehaviour
{
    /// <summary>
    /// Whether the current world is one of the raid types.
    /// </summary>
    public bool CheckTypeRaid()
    {
        // Tests the world's content type m_eWorldType; CheckDunTypeRaid below tests the dungeon
        // type m_curDunType instead, and the two are separate fields.
        return m_eWorldType == Type.Raid || m_eWorldType == Type.GuildRaid || m_eWorldType == Type.WorldRaid;
    }

    /// <summary>
    /// Whether the current stage is the raid type.
    /// </summary>
    public bool CheckDunTypeRaid()
    {
        return m_curDunType == EDunType.eRaid ||
                m_curDunType == EDunType.eGuildRaid ||
                m_curDunType == EDunType.eWorldRaid;
    }

    /// <summary>
    /// Coroutine that does nothing outside PVP. After a 20 second grace period it samples every 5
    /// seconds, summing GetCurHPRate over each side. It calls TurnTable on the replay point
    /// whenever the leading side changes, with team 1 as heroes and team 2 as enemies. Example:
    /// heroes 2.1 vs enemies 1.8 records team 1 with no call; a later 1.0 vs 1.5 gives team 2,
    /// which differs from the recorded 1, so TurnTable runs. Sampling continues until
    /// result_decided is set.
    /// </summary>
    IEnumerator _check_pvp_trun_table()
    {
        if (m_eWorldType != Type.PVP)
            yield break;

        yield return new WaitForSeconds(20);

        // 0 means no leader has been recorded yet, so the first non-tied sample never counts as a
        // reversal.
        byte winTeam = 0;

        while (!result_decided)
        {
            yield return new WaitForSeconds(5);

            float heroHP = 0;
            foreach (UnitBattle u in heroes)
                heroHP += u.GetCurHPRate(null, false);

            float enemyHP = 0;
            foreach (UnitBattle u in enemies)
                enemyHP += u.GetCurHPRate(null, false);

            // An exact tie keeps the previously recorded leader rather than clearing it.
            if (heroHP == enemyHP)
                continue;

            byte cur_winTeam = heroHP > enemyHP ? (byte)1 : (byte)2;
            if (winTeam != 0 && winTeam != cur_winTeam)
            {
                m_jReplayPoint.TurnTable();

                Debug.Log("<color=#ffffff>Trun Table: " + winTeam + " > " + cur_winTeam + "</color>");
            }
            winTeam = cur_winTeam;
        }
    }

    /// <summary>
    /// Per-frame driver. It returns early until a camera exists, so nothing below, including buff
    /// expiry, runs while cam is null.
    /// </summary>
    void Update()
    {
        if (cam == null)
        {
            return;
        }
        enableUnitBrain = cam.enableUnitBrain;

        if (update_function != null)
            update_function();

        if (mainHero)
            mainHero.UpdateMainHero();

        // During the start phase, each frame's elapsed time is added to every cooldown start, AI
        // attack timer and buff start time, and timeBattleStart is moved up to now. This shifts
        // those timestamps forward, so cooldowns and buff durations don't advance before the
        // battle begins. Example: if 0.02 s passed since timeBattleStart, every cool_start entry
        // grows by 0.02.
        if (IsStarting())
        {
            float delta_time = Time.timeSinceLevelLoad - timeBattleStart;
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                for (int z = 0; z < listAllUnit[i].cool_start.Length; z++)
                    listAllUnit[i].cool_start[z] += delta_time;

                listAllUnit[i].timeToSetAIAtk += delta_time;
            }

            foreach (var buff in dicBuff.Values)
                buff.timeToStart += delta_time;

            timeBattleStart += delta_time;
        }

        _update_timer();
        _remove_consume_effect();
        _update_system();
        _update_buff();
        _check_pvp_trun_table();

    }

    /// <summary>
    /// Decides the initial auto state, and the order matters. It resets to manual and exits for
    /// LabyrinthField and tutorial dungeons. It then loads the saved per-content preference and
    /// lets content-specific rules switch auto on. Last, the UI-off option forces auto before the
    /// toggle is synced.
    /// </summary>
    void InitAutoState()
    {
        is_auto = false;

        if (m_eWorldType == World.Type.LabyrinthField)
            return;

        // Tutorial dungeons hide the auto button and leave auto off.
        if (m_curDunType == EDunType.eTutorial)
        {
            if (PagePlayDungeon.obj)
                PagePlayDungeon.obj.HideAutoBtn();
            return;
        }

        string autoSaveKey = GetAutoSaveKey();
        // An empty key means this content doesn't persist its auto choice, so is_auto stays false
        // at this point.
        if (!string.IsNullOrEmpty(autoSaveKey))
            is_auto = PlayerPrefs.GetInt(autoSaveKey, 0) == 0 ? false : true;

        switch (m_eWorldType)
        {
            case Type.Raid:
                // Auto revival reads one shared key, not the per-content key from GetAutoSaveKey,
                // and the raid auto-battle setting can also turn it on.
                is_auto_raid_revial = PlayerPrefs.GetInt("is_auto_raid_revial", 0) == 0 ? false : true;
                if (PagePlayDungeon.obj)
                    PagePlayDungeon.obj.tggAutoRevial.SetAuto(is_auto_raid_revial);

                if (!is_auto)
                    is_auto = Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eRaid;

                if (!is_auto_raid_revial)
                    is_auto_raid_revial = Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eRaid;

                break;


            case Type.GuildWarPVP:
                // && binds tighter than ||, so high-ping PVP forces auto regardless of the other
                // two conditions; the PVP case below groups the same way.
                if (!is_auto && GuildWarPathFinder.isAuto || Info.isHighPingPVP)
                    is_auto = true;
                break;
            case Type.PVP:
                if (!is_auto && Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eLenus || Info.isHighPingPVP)
                    is_auto = true;
                break;
            case Type.HeltantDef:
                if (!is_auto)
                    is_auto = Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eHeltantDef;
                break;
        }
        if (PageSystemOption.isOffUI) is_auto = true;

        if (PagePlayDungeon.obj && PagePlayDungeon.obj.tggAuto)
            PagePlayDungeon.obj.tggAuto.SetAuto(is_auto);
    }

    /// <summary>
    /// Maps the current content to a PlayerPrefs key. World type is checked first, so a listed
    /// world type wins over the dungeon type. PVP and LenusAI share one key, and both tower types
    /// share another. It returns an empty string when neither switch matches, which callers treat
    /// as "don't save".
    /// </summary>
    string GetAutoSaveKey()
    {
        switch (m_eWorldType)
        {
            case World.Type.PVP:
            case World.Type.LenusAI:
                return "is_auto_pvp";

            case World.Type.GuildWarPVP:
                return "is_auto_guildwar_pvp";

            case World.Type.Abyss:
                return "is_auto_abyss";

            case World.Type.Raid:
                return "is_auto_raid";

            case World.Type.TWR_Battle:
            case World.Type.TWR_Abyss:
                return "is_auto_tower";

            case World.Type.GuildRaid:
                return "is_auto_guild_raid";

            case World.Type.WorldRaid:
                return "is_auto_world_raid";

            case World.Type.HeltantDef:
                return "is_auto_heltant_def";

            case World.Type.EternityForest:
                return "is_auto_eternity_forest";
        }

        switch (m_curDunType)
        {
            case EDunType.eDunHell:
            case EDunType.eDunNomal:
            case EDunType.eDunElite:
                return "is_auto_dungeon";

            case EDunType.eDunLabyrinth:
                return "is_auto_maze";

            case EDunType.eGuildRaid:
                return "is_auto_dun_guild_raid";

            case EDunType.eHeltantDef:
                return "is_auto_atk_heltant_def";

            case EDunType.eTutorial:
                return string.Empty;

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Button handler. High-ping PVP and guild-war pathfinding auto lock the toggle and only show a
    /// system message. Otherwise it flips is_auto, updates the toggle, and saves 1 or 0 under the
    /// content's key when there is one.
    /// </summary>
    public void SetAutoFromButton()
    {
        if (PagePlayDungeon.obj == null || PagePlayDungeon.obj.tggAuto == null)
            return;

        if (Info.isHighPingPVP)
        {
            PageMgr.AddSystemMessage("UI2248", string.Empty, string.Empty, string.Empty);
            return;
        }

        if (m_eWorldType == Type.GuildWarPVP && GuildWarPathFinder.isAuto)
        {
            PageMgr.AddSystemMessage("UI1935", string.Empty, string.Empty, string.Empty);
            return;
        }

        Any3D.AddGUIEffect(PagePlayDungeon.obj.tggAuto.transform, "btnpressround");

        is_auto = !is_auto;
        PagePlayDungeon.obj.tggAuto.SetAuto(is_auto);

        int saveStateValue = is_auto ? 1 : 0;
        string autoSaveKey = GetAutoSaveKey();
        if (!string.IsNullOrEmpty(autoSaveKey))
            PlayerPrefs.SetInt(autoSaveKey, saveStateValue);
    }

    /// <summary>
    /// Sends the local auto state to the content's network client only when it differs from the
    /// last value sent, so repeated calls send nothing new. Other world types send nothing.
    /// </summary>
    public void CheckReportAuto()
    {
        switch (m_eWorldType)
        {
            case Type.Raid:
                if (last_report_auto != is_auto)
                {
                    last_report_auto = is_auto;
                    FenviDex.JBossClient.Obj.BroadCastAuto(Info.jAccountInfo.m_nAccountUID, is_auto);
                }
                break;

            case Type.PVP:
                if (last_report_auto != is_auto)
                {
                    last_report_auto = is_auto;
                    FenviDex.JP2PClient.Obj.BroadCastAuto(Info.jAccountInfo.m_nAccountUID, is_auto);
                }
                break;

            case Type.GuildWarPVP:
                if (last_report_auto != is_auto)
                {
                    last_report_auto = is_auto;
                    FenviDex.JGuildClient.Obj.BroadCastAuto(Info.jAccountInfo.m_nAccountUID, is_auto);
                }
                break;
        }
    }

    /// <summary>
    /// Aligns one remote player's units with the auto flag that player reported through
    /// RecvAutoState; accounts with no report are left alone. Units are matched by the network char
    /// uid built from DBIdx, and summoned or inactive units are skipped.
    /// </summary>
    void CheckPartyAuto(short DBIdx, int accountUID, List<JUnitInfo> listUnit)
    {
        if (dicAutoParty.ContainsKey(accountUID) == false)
            return;

        bool has_auto = dicAutoParty[accountUID];
        foreach (var j in listUnit)
        {
            UnitBattle unit;
            if (dicCharUID.TryGetValue(j.GetNetCharUID(DBIdx), out unit) && unit.summoned == false && unit.gameObject.activeSelf)
            {
                if (has_auto && unit.control_by == UnitBattle.ControlBy.User)
                {
                    // A user-controlled unit is switched only when no button action is pending and
                    // it isn't forced to move, so a command in progress isn't cut off.
                    // AI-controlled units are switched without that check.
                    if (unit.btnState == UnitBattle.ButtonState.None && !unit.mustMoving)
                        unit.ToggleAuto();
                }
                else if (!has_auto && unit.control_by == UnitBattle.ControlBy.AI)
                {
                    unit.ToggleAuto();
                }
            }
        }
    }

    /// <summary>
    /// Entry point for syncing other players' units, skipped when Watcher.IsEnableProcess is false.
    /// Raid checks each non-null raid member other than the local account. PVP and guild-war PVP
    /// check the single opponent with DBIdx -1. HeltantDef instead toggles every user-controlled
    /// hero except mainHero.
    /// </summary>
    public void CheckPartyAuto()
    {
        if (Watcher.IsEnableProcess() == false)
            return;

        switch (m_eWorldType)
        {
            case Type.Raid:
                {
                    foreach (var user in Info.raidUsers)
                    {
                        if (user == null)
                            continue;
                        if (Info.isMyAccount(user))
                            continue;

                        CheckPartyAuto(user.m_sDBIdx, user.m_nAccountUID, user.m_listUnitList);
                    }
                }
                break;
            case Type.PVP:
                if (Info.lenusMatchingInfo == null)
                    return;

                CheckPartyAuto(-1, Info.lenusMatchingInfo.m_nAccountUID, Info.lenusMatchingInfo.m_listUnitList);
                break;

            case Type.GuildWarPVP:
                if (Info.guildwarPVPEnemyInfo == null)
                    return;

                List<JClass.JUnitInfo> m_listUnitList = new List<JUnitInfo>();
                for (int i = 0; i < Info.guildwarPVPEnemyInfo.m_listUnitList.Count; ++i)
                {
                    m_listUnitList.Add(Info.guildwarPVPEnemyInfo.m_listUnitList[i]);
                }

                CheckPartyAuto(-1, Info.guildwarPVPEnemyInfo.m_nAccountUID, m_listUnitList);
                break;

            case Type.HeltantDef:
                foreach (var h in heroes)
                {
                    if (h == mainHero)
                        continue;

                    if (h.control_by == UnitBattle.ControlBy.User)
                        h.ToggleAuto();
                }
                break;
        }
    }

    /// <summary>
    /// Records the auto flag another account broadcast, inserting or overwriting its entry; the
    /// local account's own echo is ignored.
    /// </summary>
    public void RecvAutoState(int uidAcc, bool isAuto)
    {
        if (Info.jAccountInfo.m_nAccountUID == uidAcc)
            return;
        if (dicAutoParty.ContainsKey(uidAcc))
            dicAutoParty[uidAcc] = isAuto;
        else
            dicAutoParty.Add(uidAcc, isAuto);
    }

    /// <summary>
    /// Returns null when no icon-tracked buff has that network uid.
    /// </summary>
    public Buff GetBuffByNetUID(int uidNet)
    {
        Buff ret;
        dicBuffNetForIcon.TryGetValue(uidNet, out ret);

        return ret;
    }

    /// <summary>
    /// Adds a buff at full duration and value ratio. Returns the buff uid, or -1 when nothing was
    /// added.
    /// </summary>
    public int AddBuff(short id, UnitBattle unitTo, byte lv, byte grade, bool show_icon, bool net_sync = true, int dupl_idx = 0)
    {
        return _add_buff(id, unitTo, lv, grade, show_icon, net_sync, 1f, 1f, dupl_idx);
    }

    public int AddBuffWithDurationRatio(short id, UnitBattle unitTo, byte lv, byte grade, bool show_icon, bool net_sync, float dur_ratio, int dupl_idx)
    {
        // The duration ratio is clamped to 0..1, so a buff can be shortened but never lengthened:
        // 1.5 becomes 1 and -0.2 becomes 0.
        return _add_buff(id, unitTo, lv, grade, show_icon, net_sync, Mathf.Clamp(dur_ratio, 0f, 1f), 1f, dupl_idx);
    }

    public int AddBuffWithValRatio(short id, UnitBattle unitTo, byte lv, byte grade, bool show_icon, bool net_sync, float val_ratio, int dupl_idx)
    {
        // The value ratio has only a lower bound: -0.5 becomes 0 while 2 stays 2, so effects can
        // be scaled up.
        return _add_buff(id, unitTo, lv, grade, show_icon, net_sync, 1f, Mathf.Max(0, val_ratio), dupl_idx);
    }

    public int AddBuffWithAllRatio(short id, UnitBattle unitTo, byte lv, byte grade, bool show_icon, bool net_sync, float dur_ratio, float val_ratio, int dupl_idx)
    {
        return _add_buff(id, unitTo, lv, grade, show_icon, net_sync, Mathf.Clamp(dur_ratio, 0f, 1f), Mathf.Max(0, val_ratio), dupl_idx);
    }

    /// <summary>
    /// Shared implementation. It rejects id -1 and dead targets with -1. A buff whose uid is
    /// already in dicBuff has its old entry ended and replaced, and the icon tables are overwritten
    /// the same way when show_icon is set. After registration, skill-blocking elements cancel the
    /// target's pending button, and _CalcBuff recomputes the target's values.
    /// </summary>
    private int _add_buff(short id, UnitBattle unitTo, byte lv, byte grade, bool show_icon, bool net_sync, float dur_ratio, float val_ratio, int dupl_idx)
    {
        if (id == -1)
            return -1;

        if (unitTo.state == UnitBattle.State.Die)
            return -1;

        Buff newBuff = new Buff(id, unitTo, lv, grade, dur_ratio, val_ratio, dupl_idx);
        // do_not_sync keeps the buff out of the list returned by TryGetUnitBuffNetIDForIcon.
        if (net_sync == false)
            newBuff.do_not_sync = true;

        Buff pre_buff;
        if (dicBuff.TryGetValue(newBuff.uid, out pre_buff))
        {
            pre_buff.End();
            dicBuff[newBuff.uid] = newBuff;
        }
        else
        {
            dicBuff.Add(newBuff.uid, newBuff);
        }


        if (show_icon)
        {
            if (dicBuffForIcon.ContainsKey(newBuff.uid))
                dicBuffForIcon[newBuff.uid] = newBuff;
            else
                dicBuffForIcon.Add(newBuff.uid, newBuff);

            if (dicBuffNetForIcon.ContainsKey(newBuff.uidNet))
                dicBuffNetForIcon[newBuff.uidNet] = newBuff;
            else
                dicBuffNetForIcon.Add(newBuff.uidNet, newBuff);
        }

        foreach (var e in newBuff.info.m_listElt)
        {
            switch ((MagicEffectEltType)(byte)e.m_byType)
            {
                case MagicEffectEltType.CantUseElt:
                case MagicEffectEltType.TagOutSkill:
                    unitTo.btnState = UnitBattle.ButtonState.None; // 사용중인 버튼 상태 취소
                    break;

                case MagicEffectEltType.KeepingCast:
                    unitTo.btnState = UnitBattle.ButtonState.None; // 사용중인 버튼 상태 취소
                    // 시전하고 있는 마법 캔슬
                    unitTo.ClearLifeEff(false);
                    break;
            }
        }

        if (newBuff.info.m_eAbState != AbnormalState.None)
            unitTo.AbnormalBodyColor();

        _CalcBuff(newBuff, unitTo);

        return newBuff.uid;
    }

    /// <summary>
    /// Removes the visual effect of a target's icon-tracked timed buffs. Resetting uidEff to -1
    /// makes a later call skip them. A negative timeLength marks a sustained buff, whose effect is
    /// kept.
    /// </summary>
    public void RemoveBuffEff(UnitBase target)
    {
        foreach (var _kvp in dicBuffForIcon)
        {
            if (_kvp.Value.target != target)
                continue;

            if (_kvp.Value.uidEff == -1)
                continue;

            if (_kvp.Value.timeLength < 0f)
                continue; // sustain buff

            EffectSys.EffManager.single.RemoveEff(_kvp.Value.uidEff);
            _kvp.Value.uidEff = -1;
        }
    }

    /// <summary>
    /// Returns true with the whole array when unit is a member of allUnits; in LettiArena, only
    /// members with isPassiveApply are returned. A null array or a non-member yields false with an
    /// empty list.
    /// </summary>
    bool _GetTeamInBattleByUnit(UnitBattle unit, UnitBattle[] allUnits, out List<UnitBattle> ret)
    {
        ret = new List<UnitBattle>();
        if (allUnits == null)
            return false;

        foreach (UnitBattle unt in allUnits)
        {
            if (unt == unit)
            {
                if (m_eWorldType == Type.LettiArena)
                {
                    foreach (var u in allUnits)
                    {
                        if (u.isPassiveApply)
                            ret.Add(u);
                    }
                }
                else
                {
                    ret.AddRange(allUnits);
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Searches heroes, then enemies, then each extra party in heroesEx, and returns the first
    /// group containing the unit. Returns null when no group does.
    /// </summary>
    public UnitBattle[] GetUnitGroupForTeamBuff(UnitBattle unit)
    {
        if (unit == null)
            return null;

        List<UnitBattle> ret = new List<UnitBattle>();

        if (_GetTeamInBattleByUnit(unit, heroes, out ret))
            return ret.ToArray();
        else if (_GetTeamInBattleByUnit(unit, enemies, out ret))
            return ret.ToArray();

        if (heroesEx == null)
            return null;

        foreach (UnitBattle[] units in heroesEx)
        {
            if (_GetTeamInBattleByUnit(unit, units, out ret))
                return ret.ToArray();
        }

        return null;
    }

    /// <summary>
    /// Applies the buff to every member of the caster's group, or only to the caster when no group
    /// is found. Icons are refreshed per unit when show_icon is set.
    /// </summary>
    public void AddTeamBuff(short id, UnitBattle unitFrom, byte lv, byte grade, bool show_icon, bool net_sync = true)
    {
        UnitBattle[] units = GetUnitGroupForTeamBuff(unitFrom);
        if (units == null)
        {
            AddBuff(id, unitFrom, lv, grade, show_icon, net_sync);
            if (PagePlay.obj && show_icon)
            {
                PagePlay.obj.RefreshBuffIcon(unitFrom);
            }

            return;
        }

        foreach (UnitBattle unit in units)
        {
            if (unit == null)
                continue;

            if (m_eWorldType == Type.LettiArena && !unit.isPassiveApply)
                continue;
            
            AddBuff(id, unit, lv, grade, show_icon, net_sync);
            if (PagePlay.obj && show_icon)
            {
                PagePlay.obj.RefreshBuffIcon(unit);
            }
        }
    }

    /// <summary>
    /// Ends every buff with this id on units of the given side. The entries stay in dicBuff, and
    /// values aren't recomputed here.
    /// </summary>
    public void ClearBuffByID(short id, bool friendly)
    {
        foreach (Buff buff in dicBuff.Values)
        {
            if (buff.info.m_sID == id && buff.target.friendly == friendly)
                buff.End();
        }
    }

    public List<Buff> TryGetUnitBuffForIcon(UnitBattle tar)
    {
        List<Buff> ret = new List<Buff>();
        foreach (Buff b in dicBuffForIcon.Values)
        {
            if (b.target != tar)
                continue;

            ret.Add(b);
        }

        return ret;
    }

    /// <summary>
    /// Unlike the icon list above, this omits do_not_sync buffs.
    /// </summary>
    public List<int> TryGetUnitBuffNetIDForIcon(UnitBattle tar)
    {
        List<int> ret = new List<int>();
        foreach (KeyValuePair<int, Buff> kvp in dicBuffNetForIcon)
        {
            if (kvp.Value.target != tar)
                continue;

            if (kvp.Value.do_not_sync)
                continue;

            ret.Add(kvp.Key);
        }

        return ret;
    }

    /// <summary>
    /// Removes one buff. End runs first, and the recomputation happens while the buff is still in
    /// dicBuff, so those passes count it unless its valide flag is false by then. Ability is
    /// recalculated before the entry is dropped from the tables.
    /// </summary>
    public void ClearBuff(int uid)
    {
        Buff b;
        if (dicBuff.TryGetValue(uid, out b) == false)
            return;

        b.End();

        UnitBattle tar = b.target;

        _CalcBuffAbnormal(b.info.m_eAbState, b.target);

        foreach (var type in b.listEffectElt)
        {
            _CalcBuffElt(type.m_byType, tar);
        }

        if (b.target != null)
            b.target.CalcAbility();

        dicBuff.Remove(uid);

        if (dicBuffForIcon.ContainsKey(uid))
        {
            dicBuffForIcon.Remove(uid);
            if (PagePlay.obj)
                PagePlay.obj.RefreshBuffIcon(tar);
        }

        dicBuffNetForIcon.Remove(b.uidNet);
    }

    /// <summary>
    /// Ends each buff and recomputes its target, then empties dicBuff and dicBuffForIcon.
    /// </summary>
    void ClearAllBuff()
    {
        foreach (Buff buff in dicBuff.Values)
        {
            buff.End();

            _CalcBuffAbnormal(buff.info.m_eAbState, buff.target);

            foreach (var e in buff.listEffectElt)
            {
                _CalcBuffElt(e.m_byType, buff.target);
            }

            if (buff.target != null)
                buff.target.CalcAbility();
        }

        dicBuff.Clear();
        dicBuffForIcon.Clear();
    }

    /// <summary>
    /// Rebuilds abnormal state and each element total for the target, then applies one-shot
    /// effects. A ChangeHP or SkEnergyChange with timeLength 0 is applied immediately and is
    /// excluded from the totals in _CalcBuffElt. A timed one registers the unit for periodic ticks
    /// instead.
    /// </summary>
    void _CalcBuff(Buff newBuff, UnitBattle unitTo)
    {
        _CalcBuffAbnormal(newBuff.info.m_eAbState, unitTo);

        foreach (var magType in newBuff.listEffectElt)
        {
            int elt_type = magType.m_byType;
            _CalcBuffElt(elt_type, unitTo);

            switch ((MagicEffectEltType)elt_type)
            {
                case MagicEffectEltType.ChangeHP:
                    if (newBuff.timeLength == 0f)
                    {
                        float v = magType.GetLvValue(newBuff.lv, newBuff.grade);
                        // Only healing is scaled by the additional HP ratio; negative values are
                        // applied unscaled.
                        if (v > 0)
                            v *= GetAdditionalHPRatio(true);

                        unitTo.ChangeHP(v, true);
                    }
                    else
                    {
                        AddChangeTickUnit(unitTo);
                    }
                    break;

                case MagicEffectEltType.SkEnergyChange:
                    if (newBuff.timeLength == 0f)
                    {
                        unitTo.AddSkillEnergy(Info.Unit.GetMagicEffRatio(unitTo.unitInfo.m_nUnitExp, magType.GetLvValue(newBuff.lv, newBuff.grade)));
                    }
                    else
                    {
                        AddChangeTickUnit(unitTo);
                    }
                    break;
            }
        }

        if (unitTo != null)
            unitTo.CalcAbility();
    }

    /// <summary>
    /// Rebuilds one abnormal state for a unit from all valid buffs carrying it. A matching buff
    /// with non-negative timeLength gives WithBodyCol and stops the search. If only negative-length
    /// (sustained) buffs match, the state is OnlyEff, and no match gives None.
    /// </summary>
    void _CalcBuffAbnormal(AbnormalState abState, UnitBattle unitTo)
    {
        if (abState == AbnormalState.None)
            return;

        ABNState state = ABNState.None;

        foreach (Buff buff in dicBuff.Values)
        {
            if (unitTo != buff.target)
                continue;

            if (buff.valide == false)
                continue;

            if (buff.info.m_eAbState == abState)
            {
                if (buff.timeLength < 0f)
                    state = ABNState.OnlyEff;
                else
                {
                    state = ABNState.WithBodyCol; // with body color
                    break;
                }
            }
        }

        unitTo.abnormal[(int)abState] = state;
    }

    /// <summary>
    /// Sums one element type over all valid buffs on the unit, skipping zero-length buffs that were
    /// already applied once, and stores the total in buffVal. Example: two buffs with this element,
    /// with values 10 and 5 and val_ratio 1 and 0.5, give 10 + 2.5 = 12.5.
    /// </summary>
    void _CalcBuffElt(int typeTo, UnitBattle unitTo)
    {
        float val = 0f;

        foreach (Buff buff in dicBuff.Values)
        {
            if (unitTo != buff.target)
                continue;

            if (buff.valide == false)
                continue;

            foreach (var magEltType in buff.listEffectElt)
            {
                if (typeTo != magEltType.m_byType)
                    continue;

                if (buff.timeLength == 0)
                    continue;

                val += magEltType.GetLvValue(buff.lv, buff.grade) * buff.val_ratio;
            }
        }

        unitTo.buffVal[typeTo] = val;

        // Ghost and sheep states follow the total: a positive total starts them, and zero or less
        // ends them. A sheep is created only when none exists, and it is flagged for destruction
        // rather than removed at once.
        if ((MagicEffectEltType)typeTo == MagicEffectEltType.GhostAttack)
        {
            if (val > 0f)
                unitTo.StartGhost();
            else
                unitTo.EndGhost();
        }
        else if ((MagicEffectEltType)typeTo == MagicEffectEltType.Sheep)
        {
            if (val > 0f)
            {
                if (unitTo.sheep == null)
                    unitTo.ChangeSheep();
            }
            else
            {
                if (unitTo.sheep != null)
                    unitTo.sheep.mustDestroy = true;
            }
        }
    }

    public void ClearUnitBuff(long unitUID)
    {
        // Uids are collected first because ClearBuff removes entries from dicBuff, and removing
        // during the foreach would throw InvalidOperationException.
        List<int> temp = new List<int>();

        foreach (Buff buff in dicBuff.Values)
        {
            if (buff.target.uid != unitUID)
                continue;

            temp.Add(buff.uid);
        }

        foreach (int uidTo in temp)
            ClearBuff(uidTo);
    }

    /// <summary>
    /// Shortens a unit's CantBeTarget buffs so at most CUT_HIDE_BUFF_TIME remains, measured from
    /// timeToStart. Example: started at 10 s, now 13 s, length 8 s, cut time 1 s; 8 &gt; 3 + 1, so
    /// the length becomes 4 and the buff ends at 14 s. Buffs already due to end sooner are
    /// untouched.
    /// </summary>
    public void CutHideBuff(long unitUID)
    {
        foreach (Buff buff in dicBuff.Values)
        {
            for (int i = 0; i < buff.listEffectElt.Count; i++)
            {
                if (buff.target.uid != unitUID)
                    continue;

                // Hide(44)
                if (buff.listEffectElt[i].m_byType == (byte)MagicEffectEltType.CantBeTarget &&
                    buff.timeLength > Time.timeSinceLevelLoad - buff.timeToStart + CUT_HIDE_BUFF_TIME)
                {
                    buff.timeLength = Time.timeSinceLevelLoad - buff.timeToStart + CUT_HIDE_BUFF_TIME;
                }
            }
        }
    }

    /// <summary>
    /// Expired buffs are gathered first and cleared afterwards, for the same enumeration reason as
    /// ClearUnitBuff. A buff with one_time_live survives its first expired pass: the flag is
    /// cleared, and the buff is removed on the next pass.
    /// </summary>
    void _update_buff()
    {
        List<int> temp = new List<int>();
        foreach (Buff buff in dicBuff.Values)
        {
            if (buff.IsOverTime() == false)
                continue;

            if (buff.one_time_live)
            {
                buff.one_time_live = false;
                continue;
            }

            temp.Add(buff.uid);
        }

        foreach (int uidTo in temp)
            ClearBuff(uidTo);
    }

    /// <summary>
    /// Creates both tables with true and false keys. CheckTagInEff clears and indexes them directly
    /// and would throw without this.
    /// </summary>
    private void InitTagInEff()
    {
        tagin_buff = new Dictionary<bool, List<JShort>>();
        tagin_debuff = new Dictionary<bool, List<JShort>>();

        tagin_buff.Add(true, new List<JShort>());
        tagin_buff.Add(false, new List<JShort>());

        tagin_debuff.Add(true, new List<JShort>());
        tagin_debuff.Add(false, new List<JShort>());
    }

    /// <summary>
    /// Rebuilds the tag-in effect lists from all units by matching their resource name. Debuff
    /// entries go under the opposing side's key (!friendly), and buff entries go under the unit's
    /// own side. In LettiArena, units without isPassiveApply are skipped.
    /// </summary>
    private void CheckTagInEff()
    {
        tagin_buff[true].Clear();
        tagin_buff[false].Clear();
        tagin_debuff[true].Clear();
        tagin_debuff[false].Clear();

        foreach (UnitBattle unit in dicCharUID.Values)
        {
            if (!unit || unit.info == null)
                continue;

            if (m_eWorldType == Type.LettiArena && !unit.isPassiveApply)
                continue;

            if (unit.info.isHero)
            {
                string name = unit.info.m_strResource.ToLower();
                if (name.Contains("tyburn"))
                {
                    tagin_debuff[!unit.friendly].Add(unit.info.GetSpecialEff(0));
                }
                else if (name.Contains("samanda"))
                {
                    tagin_buff[unit.friendly].Add(unit.info.GetSpecialEff(0));
                }
            }
        }
    }

    public static void ToggleShowCollision()
    {
    }

    public static void UpdateVisualCollision()
    {
    }

    /// <summary>
    /// Builds heroes from preset ids and marks each as adventure. When slot 0 holds id 27,
    /// forceHero is used there instead.
    /// </summary>
    void _MakePresetHero_Dungeon(Transform trEvt)
    {
        int pHeroCnt = preset_heroes.Length;
        heroes = new UnitBattle[pHeroCnt];
        for (int i = 0; i < pHeroCnt; ++i)
        {
            short id = (short)preset_heroes[i];
            if (id == 27 && i == 0)
                id = (short)forceHero;

            heroes[i] = AddUnit(id, trEvt, true);
            heroes[i].isAdventure = true;
        }
    }

    /// <summary>
    /// Uses the same slot-0 substitution; the first hero becomes mainHero and the camera target.
    /// With make_other it adds two AI parties of three. Each party leader comes from
    /// preset_heroes[j + 1], so preset_heroes needs at least three entries.
    /// </summary>
    void _MakePresetHero_Raid(Transform trEvt)
    {
        int cnt = preset_heroes.Length;
        heroes = new UnitBattle[cnt];
        for (int i = 0; i < cnt; ++i)
        {
            short id = (short)preset_heroes[i];
            if (id == 27 && i == 0)
                id = (short)forceHero;

            heroes[i] = AddUnit(id, trEvt, true);
            heroes[i].sDBIdx = DBIdx;
        }

        mainHero = heroes[0];
        mainHero.transform.position = pos_heroes[0];

        raid_first_scene_hero[0] = mainHero;
        cam.SetTarget(mainHero.transform, false);

        if (make_other)
        {
            for (int j = 0; j < 2; ++j)
            {
                UnitBattle[] new_heroes = new UnitBattle[3];
                // Random.Range with ints excludes the upper bound, so sID is 1..21, and it wraps
                // from 22 back to 1. Example: a start of 20 gives the preset leader, then
                // followers 21 and 1.
                short sID = (short)UnityEngine.Random.Range(1, 22);

                for (int k = 0; k < 3; ++k)
                {
                    short hero_id = sID;
                    if (k == 0)
                        hero_id = (short)preset_heroes[j + 1];

                    new_heroes[k] = AddUnit(hero_id, trEvt, true, UnitBattle.ControlBy.AI);
                    if (k == 0)
                        mainHeroEx.Add(new_heroes[0]); // 메인 몇명인지 체크하려고 씀

                    sID++;
                    if (sID > 21)
                        sID = 1;

                    if (k > 0)
                        new_heroes[k].deactive_after_start = true;
                }

                heroesEx.Add(new_heroes);
                raid_first_scene_hero[j + 1] = new_heroes[0];
                // After Add, heroesEx.Count is the party's 1-based position, so when heroesEx
                // starts empty the leaders take pos_heroes[1] and pos_heroes[2].
                heroesEx[heroesEx.Count - 1][0].transform.position = pos_heroes[heroesEx.Count];
            }
        }
    }

    /// <summary>
    /// Sets idCostume on unitInfo only when that costume belongs to unitID; -1 means no custom
    /// costume.
    /// </summary>
    void _SetCustomCostume(short unitID, ref JUnitInfo unitInfo)
    {
        if (idCostume == -1 || unitInfo == null)
            return;

        short unitId = Info.Costume.GetCostumeUnitID((short)idCostume);
        if (unitID == unitId)
        {
            // 코스튬 ID 를 세팅해준다
            unitInfo.m_sCostumeID = (short)idCostume;
        }
    }

    /// <summary>
    /// Fills in defaults when a scene starts without a prior selection. In Battle with no selected
    /// dungeon, it picks 8001 on the tutorial forest map and 1 otherwise. When a dungeon is already
    /// selected, the map override is cleared instead. The HeltantDef party block at the end applies
    /// the same rule to enterDunID.
    /// </summary>
    void _SetCustomMapSceneName()
    {
        switch (m_eWorldType)
        {
            case Type.Battle:
                if (Info.curSelectedDunID == -1)
                {
                    if (m_eMapSceneName == MapName.FieldTutoForest)
                    {
                        Info.curSelectedDunID = 8001;
                    }
                    else
                    {
                        Info.curSelectedDunID = 1; // 1 이전 던전은 이동이 안되기때문에, 이것으로 대체
                    }
                }
                else
                {
                    m_eMapSceneName = MapName.None;
                }
                break;

            case Type.Raid:
                // 주의: 로컬 테스트 모드에서는 레이드 방에 들어가지 않고 여기에 들어오게 된다
                if (Info.jAccountInfo == null)
                {
                    // Starts the raid from the editor_RaidID and editor_RaidFieldEff values when
                    // there is no account info.
                    Info.curSelectedDunID = -1;
                    PageRaid.Start_NOT((short)editor_RaidID);
                    PageRaid.fieldBuffID = (short)editor_RaidFieldEff;
                }
                break;

            case Type.LabyrinthField:
                Info.curSelectedDunID = -1;
                // Starts from m_eLbyFieldType and m_lbyFieldNum only when no labyrinth progress
                // exists and an index is given; otherwise those fields are reset to eMAX and -1.
                if (Info.lbyFieldProg.m_sLbyID == -1 && m_lbyFieldNum >= 0)
                {
                    // ex) 슈퍼노바모드 최초시작
                    short lbyID = Info.Labyrinth.GetLbyIDByTypeAndIdx(m_eLbyFieldType, m_lbyFieldNum);
                    Info.lbyFieldProg.SetUnityEditorStart(lbyID, (short)m_lbyFieldNum);
                }
                else
                {
                    m_eLbyFieldType = ELbyType.eMAX;
                    m_lbyFieldNum = -1;
                }
                break;

            case Type.HeltantDef:
                if (PageHeltantDefence.enterZoneIdx == -1)
                {
                    PageHeltantDefence.enterZoneIdx = 10; // 영지 근처에서 실행
                    // Setting partyType here makes the HeltantDef block below pick a default
                    // enterDunID.
                    partyType = PartyType.HeltantDef;
                }
                break;
        }

        if (partyType == PartyType.HeltantDef)
        {
            if (PageHeltantDefence.enterDunID == -1)
            {
                if (m_eMapSceneName == MapName.FieldTutoForest)
                {
                    PageHeltantDefence.enterDunID = 8001;
                }
                else
                {
                    PageHeltantDefence.enterDunID = 1;
                }
            }
            else
            {
                m_eMapSceneName = MapName.None;
            }
        }
    }
}
