/*
 * Loads two sheets, one of magic effects and one of raid field buffs, and answers lookups on them.
 * LoadData runs as a coroutine and may pause between rows. It fills the effect table first, then
 * the buff table, and sets success only after both finish. A field buff stores just an effect id
 * and is resolved through the effect table at lookup time. The two perfect effects are built on
 * first use and cached.
 */
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
    /// <summary>
    /// Magic effects (xls.MagicEffect) and the raid field buffs that name one of them
    /// (xls.RaidFieldBuff, numbered 1..count).
    /// </summary>
    public class DictMagicEffect : Dict
    {
        /// <summary>
        /// Keyed by each row's ID column. GetEffect looks entries up with a short id.
        /// </summary>
        private Dictionary<JShort, JDictMagicEffectInfo> m_dictEffect = new Dictionary<JShort, JDictMagicEffectInfo>();
        /// <summary>
        /// Maps a raid field buff id to the effect id it names.
        /// </summary>
        private Dictionary<int, short> m_dictRaidFieldBuff = new Dictionary<int, short>();
        private JDictMagicEffectInfo m_perfectStunEff = null;
        private JDictMagicEffectInfo m_perfectGuardEff = null;

        /// <summary>
        /// Counts effects plus field buffs, so 120 effects and 8 buffs gives 128.
        /// </summary>
        protected override int GetNumElement()
        {
            return m_dictEffect.Count + m_dictRaidFieldBuff.Count;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.MagicEffect");
            listFileName.Add("xls.RaidFieldBuff");

            // Row lists come back in the order of listFileName, so index 0 is the effect sheet and
            // index 1 is the buff sheet. If fetching fails, the coroutine ends before success is
            // set.
            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            foreach (Dictionary<string, string> row in dicRowData[0])
            {
                JDictMagicEffectInfo info = new JDictMagicEffectInfo();
                GetData(row, "ID", ref info.m_sID);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "Icon", ref info.m_strIcon);
                GetData(row, "Effect", ref info.m_strEffect);
                GetData(row, "DescHeader", ref info.m_strDescHeader, true);
                GetData(row, "Duration", ref info.m_nDuration);
                GetData(row, "AuraDuration", ref info.m_nAuraDuration);
                GetData(row, "Party", ref info.m_byParty);
                GetData(row, "Special", ref info.m_bIsSpecial);
                // AbState is read as a byte and cast, so the column must hold the numeric value of
                // an AbnormalState.
                byte abState = 0;
                GetData(row, "AbState", ref abState);
                info.m_eAbState = (AbnormalState)abState;

                // Elements sit in numbered columns EltType1, EltValue1, EltGrowth1, EltDesc1, ...
                // up to the first missing or -1 type.
                for (int i = 1; ; ++i)
                {
                    short type = -1;
                    if (!GetData(row, "EltType" + i, ref type) || type == -1)
                        break;
                    JDictMagicEffectElt elt = new JDictMagicEffectElt();
                    // The type is read as a short, so -1 can mark the end, then stored as a byte.
                    // Values above 255 wrap; for example, 300 becomes 44.
                    elt.m_byType = (byte)type;
                    GetData(row, "EltValue" + i, ref elt.m_fValue);
                    GetData(row, "EltGrowth" + i, ref elt.m_fGrowth);
                    GetData(row, "EltDesc" + i, ref elt.m_strDesc, true);
                    info.m_listElt.Add(elt);
                }

                // Dictionary.Add throws on a repeated ID, which stops the load before success is
                // set.
                m_dictEffect.Add(info.m_sID, info);
                // When YieldTick says so, the coroutine pauses for a frame, spreading a large load
                // over several frames.
                if (YieldTick())
                    yield return null;
            }

            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                int id = 0;
                // A buff row with no MagicEffectID keeps -1. GetRaidFieldBuff then returns null
                // unless an effect with id -1 exists.
                short effectID = -1;
                GetData(row, "ID", ref id);
                GetData(row, "MagicEffectID", ref effectID);
                m_dictRaidFieldBuff.Add(id, effectID);
                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        /// <summary>
        /// Returns null when no effect has this id.
        /// </summary>
        public JDictMagicEffectInfo GetEffect(short id)
        {
            JDictMagicEffectInfo info;
            m_dictEffect.TryGetValue(id, out info);
            return info;
        }

        /// <summary>
        /// Returns null either when the buff id is unknown or when its effect id has no effect.
        /// </summary>
        public JDictMagicEffectInfo GetRaidFieldBuff(int id)
        {
            short effectID;
            if (!m_dictRaidFieldBuff.TryGetValue(id, out effectID))
                return null;
            return GetEffect(effectID);
        }

        public int GetFieldBuffCount()
        {
            return m_dictRaidFieldBuff.Count;
        }

        /// <summary>
        /// The effect of a perfect stun (buff id -99), built once by Info.
        /// </summary>
        public JDictMagicEffectInfo perfectStunEff
        {
            get
            {
                // Built on first read and reused afterwards. Nothing guards against two threads
                // building it at once.
                if (m_perfectStunEff == null)
                    m_perfectStunEff = Info.CreatePerfectStunEff();
                return m_perfectStunEff;
            }
        }

        /// <summary>
        /// The effect of a perfect guard (buff id -98), built once by Info.
        /// </summary>
        public JDictMagicEffectInfo perfectGuardEff
        {
            get
            {
                // Same lazy build as perfectStunEff, through Info.CreatePerfectGuardEff.
                if (m_perfectGuardEff == null)
                    m_perfectGuardEff = Info.CreatePerfectGuardEff();
                return m_perfectGuardEff;
            }
        }
    }
}
