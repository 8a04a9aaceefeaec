/*
 * Shows a live damage ranking for raid battles in three UI rows, plus a line with the party's
 * total damage. InitRaid seeds a zero-damage entry and a unit-status entry for each user in
 * Info.raidUsers. RefreshRaid adds each damage report to the running total and to the user owning
 * the reporting character, then re-ranks everyone by share and redraws the rows. GetRaidDmgInfo
 * first marks which users have left or have a dead unit, then hands out the ranking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class DamageMeter : MonoBehaviour
{
    List<RaidDmgMeter> listRaidUI = new List<RaidDmgMeter>();
    List<JClass.JBossUserDmgInfo> listBossUserDmg = new List<JClass.JBossUserDmgInfo>();

    List<RaidUserUnitInfo> listRaidUserUnitInfo = new List<RaidUserUnitInfo>();

    Text textDesc;
    float total_raid_dmg = 0;

    class RaidDmgMeter
    {
        public Text     rank, nick, rate;
        public Image    imgGauge;

        /// <summary>
        /// Width is the parent's width minus the gauge's left offset on both sides, scaled so a
        /// rate of 0 still shows 10 percent; a rate of 0.5 fills 0.55 of it.
        /// </summary>
        public void SetGauge(float rate)
        {
            float autoWidth = (imgGauge.rectTransform.parent as RectTransform).rect.width;
                  autoWidth -= imgGauge.rectTransform.anchoredPosition.x * 2f;

            imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (rate * 0.9f + 0.1f) * autoWidth);
        }
    }

    void _init()
    {
        Smart.BeginSearch(this);
        textDesc = Smart.CHILD<Text>("Desc");

        // Exactly three rows, Party0 to Party2, are bound; users ranked below third are tracked
        // but never shown.
        for (int i = 0; i < 3; i++)
        {
            string strRaidParty = "Party" + i + "/";

            RaidDmgMeter _rm = new RaidDmgMeter();
            _rm.rank    = Smart.CHILD<Text>(strRaidParty + "Rank");
            _rm.nick    = Smart.CHILD<Text>(strRaidParty + "Nick");
            _rm.rate    = Smart.CHILD<Text>(strRaidParty + "Rate");
            _rm.imgGauge= Smart.CHILD<Image>(strRaidParty + "Gauge");

            listRaidUI.Add(_rm);
        }

        textDesc.text = string.Empty;
    }

    public void InitRaid()
    {
        _init();

        for (int i = 0; i < Info.raidUsers.Count; i++)
        {
            JClass.JBossUserDmgInfo jBossUserDmg = new JClass.JBossUserDmgInfo();
            jBossUserDmg.m_sDBIdx       = Info.raidUsers[i].m_sDBIdx;
            jBossUserDmg.m_nAccountUID  = Info.raidUsers[i].m_nAccountUID;
            jBossUserDmg.m_sAccountLv   = Info.raidUsers[i].m_sAccountLv;
            jBossUserDmg.m_strNick      = Info.raidUsers[i].m_strNick;
            // Initial ranks follow the order of Info.raidUsers until the first damage report
            // re-sorts them.
            jBossUserDmg.m_byRank       = (byte)(i + 1);
            jBossUserDmg.m_fDmg         = 0f;

            listBossUserDmg.Add(jBossUserDmg);

            RaidUserUnitInfo ru = new RaidUserUnitInfo();
            ru.db = Info.raidUsers[i].m_sDBIdx;
            ru.uid = Info.raidUsers[i].m_nAccountUID;
            ru.revivalCnt = Info.raidUsers[i].m_sRevivalCnt;
            if (Info.raidUsers[i].m_listUnitList.Count > 0)
            {
                ru.unit = Info.raidUsers[i].m_listUnitList[0];
            }
            listRaidUserUnitInfo.Add(ru);

            // The check comes after the Add calls, so members past the UI rows are still recorded;
            // only their UI update is skipped.
            if (i >= listRaidUI.Count)
                continue;

            listRaidUI[i].rank.text = jBossUserDmg.m_byRank.ToString();
            listRaidUI[i].nick.text = Info.raidUsers[i].m_strNick;
            listRaidUI[i].rate.text = "0%";
            listRaidUI[i].SetGauge(0f);

            // The local player is matched by both account UID and server index, and their gauge is
            // drawn green.
            if(Info.raidUsers[i].m_nAccountUID == Info.jAccountInfo.m_nAccountUID
            && Info.raidUsers[i].m_sDBIdx      == Info._sSelectServerUID)
                listRaidUI[i].imgGauge.color = new Color(0, 1, 0, 0.78f);
        }

        RefreshOtherRaidTotalDamage();
    }

    public void RefreshOtherRaidTotalDamage()
    {
        if (World.single == null
        || (World.single.m_eWorldType != World.Type.GuildRaid
        &&  World.single.m_eWorldType != World.Type.WorldRaid) )
            return;

        long totalDmg = (long)World.single.GetTotalRaidDamage();

        if (World.single.m_eWorldType == World.Type.GuildRaid)
        {
            float dmgRate = World.single.GetTotalRaidDamageRate();
            textDesc.text = STR.Get("UI1807", totalDmg.ToString(), dmgRate.ToString("P2"));
        }
        else if (World.single.m_eWorldType == World.Type.WorldRaid)
        {
            // World raid totals are capped at the per-play maximum before display.
            if (totalDmg > Info.Statics.m_nWorldRaidOnePlayMaxDmg)
                totalDmg = Info.Statics.m_nWorldRaidOnePlayMaxDmg;

            textDesc.text = STR.Get("UI1807", totalDmg.ToString());
            // Keeps only the text before the first "(" of the formatted string; Remove throws if
            // there is no "(", since IndexOf then returns −1.
            textDesc.text = textDesc.text.Remove(textDesc.text.IndexOf("("));
        }
    }

    public void RefreshRaid(long nNetCharUID, float add_dmg)
    {
        // The total grows even when no user owns nNetCharUID, so such damage still lowers every
        // user's share.
        total_raid_dmg += add_dmg;

        for (int i = 0; i < Info.raidUsers.Count; i++)
        {
            JClass.JBossUserInfo jBossUser = Info.raidUsers[i];
            if ( false == jBossUser.IsExistNetCharUID(nNetCharUID) )
                continue;

            _set_raid_dmg(jBossUser, add_dmg);

            break;
        }

        _refresh_raid_ui();
        RefreshOtherRaidTotalDamage();
    }

    private void _set_raid_dmg(JClass.JBossUserInfo jBossUser, float add_dmg)
    {
        for (int i = 0; i < listBossUserDmg.Count; i++)
        {
            short sDBIdx    = listBossUserDmg[i].m_sDBIdx;
            int   nAccUID   = listBossUserDmg[i].m_nAccountUID;
            if (true == jBossUser.IsCompareUserInfo(sDBIdx, nAccUID))
            {
                listBossUserDmg[i].m_fDmg = listBossUserDmg[i].m_fDmg + add_dmg;
            }

            // Every share is recomputed, not only the credited user's, because the total changed.
            float fRate = (listBossUserDmg[i].m_fDmg / total_raid_dmg);
            listBossUserDmg[i].m_fDmgRate = fRate;
        }

        // Sorting by share descending and then numbering by position gives tied shares distinct
        // consecutive ranks, in whatever order the sort leaves them.
        listBossUserDmg.Sort(delegate (JClass.JBossUserDmgInfo x, JClass.JBossUserDmgInfo y)
        {
            if (x.m_fDmgRate > y.m_fDmgRate) return -1;
            else if (x.m_fDmgRate < y.m_fDmgRate) return 1;
            return 0;
        });

        for (int i = 0; i < listBossUserDmg.Count; i++)
        {
            listBossUserDmg[i].m_byRank = (byte)(i + 1);
        }
    }

    private void _refresh_raid_ui()
    {
        listBossUserDmg.Sort(delegate (JClass.JBossUserDmgInfo x, JClass.JBossUserDmgInfo y)
        {
            if (x.m_byRank < y.m_byRank) return -1;
            else if (x.m_byRank > y.m_byRank) return 1;
            return 0;
        });

        // First place shows 100 minus the floored percentages of ranks 2 and 3, so the three shown
        // numbers sum to 100. The loop runs backward so ranks 3 and 2 are added before index 0,
        // rank 1, is reached. With shares 0.50, 0.333 and 0.167, ranks 2 and 3 floor to 33 and 16,
        // so first place shows 51.
        int first_int_rate = 0;
        for (int i = listBossUserDmg.Count - 1; i >= 0; --i)
        {
            switch (listBossUserDmg[i].m_byRank)
            {
                case 1:
                    first_int_rate = 100 - first_int_rate;
                    break;
                case 2:
                case 3:
                    first_int_rate += Mathf.FloorToInt(listBossUserDmg[i].m_fDmgRate * 100);
                    break;
            }
        }

        float max_rate = 1f;
        for (int i = 0; i < listBossUserDmg.Count; i++)
        {
            if (i >= listRaidUI.Count)
                break;

            JClass.JBossUserDmgInfo jBossUserInfo = listBossUserDmg[i];
            listRaidUI[i].rank.text = jBossUserInfo.m_byRank.ToString();
            listRaidUI[i].nick.text = jBossUserInfo.m_strNick;

            float fRate = jBossUserInfo.m_fDmgRate;
            int fRateInt = i == 0 ? first_int_rate :
                                    Mathf.FloorToInt(fRate * 100);

            listRaidUI[i].rate.text = fRateInt.ToString() + "%";

            // The top gauge is always full and each lower gauge is scaled against the top share:
            // shares 0.5 and 0.25 give the second gauge 0.5.
            if (i != 0)
                fRate /= max_rate;
            else
            {
                max_rate = fRate;
                fRate = 1f;
            }

            listRaidUI[i].SetGauge(fRate);

            // Colors are set on every refresh, since rows change owners as ranks shift.
            if (listBossUserDmg[i].m_nAccountUID == Info.jAccountInfo.m_nAccountUID
            &&  listBossUserDmg[i].m_sDBIdx == Info._sSelectServerUID)
                listRaidUI[i].imgGauge.color = new Color(0, 1, 0, 0.78f);
            else
                listRaidUI[i].imgGauge.color = new Color(1, 1, 1, 0.78f);
        }
    }


    /// <summary>
    /// Per-user status built in InitRaid: db and uid identify the user, unit holds their first unit
    /// or a blank one, and die and leave are filled in by _refresh_raid_user_unit_info.
    /// </summary>
    public class RaidUserUnitInfo
    {
        public short            db          = 0;
        public int              uid         = -1;
        public bool             die         = false;
        public bool             leave       = false;
        public JClass.JUnitInfo unit        = new JClass.JUnitInfo();
        public short            revivalCnt  = 0;
    }

    public RaidUserUnitInfo GetRaidUserUnitInfo(short sDBIdx, int nAccountUID)
    {
        // A lookup with no match returns a fresh default entry with uid −1 rather than null.
        RaidUserUnitInfo val = new RaidUserUnitInfo();
        for (int i = 0; i < listRaidUserUnitInfo.Count; i++)
        {
            short _dbidx = listRaidUserUnitInfo[i].db;
            int _uid = listRaidUserUnitInfo[i].uid;

            if (sDBIdx != _dbidx || nAccountUID != _uid)
                continue;

            val = listRaidUserUnitInfo[i];

            break;
        }

        return val;
    }

    public List<JClass.JBossUserDmgInfo> GetRaidDmgInfo()
    {
        _refresh_raid_user_unit_info();

        // The list field itself is returned, so callers see later re-sorting and share its
        // entries.
        return listBossUserDmg;
    }

    private void _refresh_raid_user_unit_info()
    {
        // The main hero array and every extra hero array are checked together, and null arrays or
        // slots are skipped.
        List<UnitBattle[]> list_units = new List<UnitBattle[]>();
        list_units.Add(World.single.heroes);
        list_units.AddRange(World.single.heroesEx);

        for (int i = 0; i < listRaidUserUnitInfo.Count; i++)
        {
            short    rdb = listRaidUserUnitInfo[i].db;
            int      uid = listRaidUserUnitInfo[i].uid;

            JClass.JBossUserInfo user = null;
            foreach (var user_ in Info.raidUsers)
            {
                if (user_.m_sDBIdx != rdb || user_.m_nAccountUID != uid)
                    continue;

                user = user_;
                break;
            }

            // Once marked, leave stays set, and die is no longer updated for that user.
            if (user == null) // 나간사람
            {
                listRaidUserUnitInfo[i].leave = true;
                continue;
            }

            // A user counts as dead as soon as any one unit carrying one of their character UIDs
            // is in the Die state.
            bool dieUnit = false;
            foreach (var units in list_units)
            {
                if (units == null)
                    continue;
                foreach (var u in units)
                {
                    if (u == null)
                        continue;

                    long unid = u.GetNetCharUID();
                    if (false == user.IsExistNetCharUID(unid) )
                        continue;

                    if (u.state == UnitBattle.State.Die)
                    {
                        dieUnit = true;
                        break;
                    }
                }
                if (dieUnit == true)
                    break;
            }

            listRaidUserUnitInfo[i].die = dieUnit;
        }
    }
}
