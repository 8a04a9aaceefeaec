namespace JDefine
{
	/// <summary>
	/// Global reserved values.
	/// </summary>
	public static class JGlobal
	{
		/// <summary>
		/// Reserved account uids: _INVALID is the uid of a client that has not logged in.
		/// </summary>
		public enum RESERVED_UID
		{
			_INVALID = -1,
		}
	}
}
