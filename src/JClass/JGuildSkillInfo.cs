/*
 * Holds one guild skill entry, made of a guild UID, a skill index and a level, and the constructor
 * sets all three to defaults through Reset.
 */
using System;
using UtilSys;

namespace JClass
{
   public class JGuildSkillInfo
    {
        public Int32 m_nGuildUID;
        public UtilSys.JByte     m_byGuildSkillIdx;  
        public UtilSys.JByte    m_byGuildSkillLv;

        public JGuildSkillInfo( )
        {
            this.Reset ( );
        }
        public void Reset()
        {
            // The UID resets to -1, while the index and level reset to zero.
            this.m_nGuildUID = -1;
            this.m_byGuildSkillIdx = (UtilSys.JByte)0;
            this.m_byGuildSkillLv = (UtilSys.JByte)0;
        }

    }
}
