/*
 * Plain record pairing a unit ID with a ratio and a weight list.
 */
using System.Collections.Generic;

namespace JDict
{
    public class JDictBotPartyInfo
    {
        public short m_sUnitID;

        public float m_fRatio;
        public List<short> listWeight = new List<short>();
    }
}
