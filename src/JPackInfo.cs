/*
 * Pairs a pack name with the CRC string from the list and the one last saved in PlayerPrefs under
 * that name; a pack is dirty when they differ, and "-1" means nothing was saved.
 */
using UnityEngine;

public class JPackInfo {

	private string m_packname		= null;
	private string m_strCRC			= null;
	private string m_strCRCCache	= null;
	
	public JPackInfo (string name, string crc) {
		m_packname		= name;
		// Carriage returns are stripped so a CRC from CRLF text split on '\n' still matches the
		// saved string.
		m_strCRC		= crc.Replace("\r", System.String.Empty);
		m_strCRCCache	= PlayerPrefs.GetString(m_packname, "-1").Replace("\r", System.String.Empty);
	}
	
	public string name {
		get {
			return m_packname;
		}
	}
	
	public string strCRC {
		get {
			return m_strCRC;
		}
	}

	public uint crc {
		get {
			return uint.Parse(m_strCRC);
		}
	}
	
	public string strCRCCache {
		get {
			return m_strCRCCache;
		}
	}
	
	public string addr	{
		get {
			return Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/" + m_packname;
		}
	}
	
	public bool isDirty {
		get {
			return strCRC != strCRCCache;
		}
	}
}
