using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// The one-time product of a VIP step: the cubic it is worth and the items it gives.
    /// </summary>
    public class JDictVIPProductInfo
    {
        public int m_nOriginalCubic = 0;
        public List<JClass.JRewardInfo> m_listItem = new List<JClass.JRewardInfo>();
    }
}
