using System.Collections.Generic;
using UtilSys;

namespace JDict
{
    /// <summary>
    /// A magic effect (buff, debuff or field effect): its elements, the abnormal state it
    /// causes, its duration and how it is shown.
    /// </summary>
    public class JDictMagicEffectInfo
    {
        public JShort m_sID = (short)-1;
        public string m_strName = string.Empty;
        public string m_strIcon = string.Empty;
        public string m_strEffect = string.Empty;
        public string m_strDescHeader = string.Empty;
        public int m_nDuration = -1;
        public int m_nAuraDuration = -1;
        public byte m_byParty = 0;
        public bool m_bIsSpecial = false;
        public AbnormalState m_eAbState = AbnormalState.None;
        public List<JDictMagicEffectElt> m_listElt = new List<JDictMagicEffectElt>();

        /// <summary>
        /// True when the effect is given to the whole party rather than to one unit.
        /// </summary>
        public bool m_isParty { get { return m_byParty != 0; } }
    }
}
