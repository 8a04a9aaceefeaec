/*
 * Holds achievement progress: a completion flag per achievement and a running value per
 * achievement type, with -1 IDs marking unset entries.
 */
namespace JClass
{
	public class JAchieveInfo
	{
		public short m_sAchieveID;
		public bool m_bComplete;

		public JAchieveInfo()
		{
			m_sAchieveID = -1;
			m_bComplete = false;
		}
	}

    public class JAchieveTypeCountInfo
    {
        public short m_sAchieveType;
        public int m_nCurValue;

        public JAchieveTypeCountInfo()
        {
            m_sAchieveType = -1;
            m_nCurValue = 0;
        }
    }
}
