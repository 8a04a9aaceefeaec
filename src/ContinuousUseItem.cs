/// <summary>
/// Tracks one run of repeated consumable use. MergeDrop merges a fresh copy of each incoming drop
/// into m_dropItem. UseFreeCount raises m_nCount and m_nfreeCount together. Init swaps in a new
/// drop object rather than clearing the old one.
/// </summary>
public class ContinuousUseItem
{
	public		bool							m_bAuto;
	public		short							m_sConsumeItemID;
	public		byte							m_byConsumeItemType;
	public		int								m_nCount;
	public		int								m_nCurCount;
	public		int								m_nfreeCount;
	public		JClass.JDropInfo				m_dropItem;

	public ContinuousUseItem()
	{
		m_bAuto					= false;
		m_sConsumeItemID		= 0;
		m_byConsumeItemType		= 0;
		m_nCount				= 0;
		m_nCurCount				= 0;
		m_nfreeCount			= 0;
		m_dropItem				= new JClass.JDropInfo();
	}
	
	public	void	Init()
	{
		m_bAuto					= false;
		m_sConsumeItemID		= 0;
		m_byConsumeItemType		= 0;
		m_nCount				= 0;
		m_nCurCount				= 0;
		m_nfreeCount			= 0;
		m_dropItem				= new JClass.JDropInfo();
	}
	
	public	void	MergeDrop(JClass.JDropInfo dropInfo)
	{
		JClass.JDropInfo tmp = new JClass.JDropInfo(dropInfo);
		m_dropItem.Merge(tmp);
	}
	
	public	void	UseFreeCount()
	{
		++m_nCount;
		++m_nfreeCount;
	}
}
