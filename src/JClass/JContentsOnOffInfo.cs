/*
 * Pairs a content ID byte with an on/off flag; new instances start as ID 0 and off.
 */
namespace JClass
{
    public class JContentsOnOffInfo
    {
        public byte m_byContentsID;
        public bool m_bIsContentsOn;

        public JContentsOnOffInfo()
        {
            m_byContentsID = 0;
            m_bIsContentsOn = false;
        }
    }
}
