namespace UtilSys
{
	/// <summary>
	/// Bit offset of each byte packed into JUnitCompact.m_nData (see JUnitCompact._Compress:
	/// unit id in bits 0-7, level 8-15, step 16-23, grade 24-31).
	/// </summary>
	public enum CompactCode
	{
		ID = 0,
		Level = 8,
		Step = 16,
		Grade = 24,
	}
}
