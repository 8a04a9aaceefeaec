/*
 * Holds one ad entry's UID, image URL and link; -1 and empty strings mean unset.
 */
namespace JClass
{
	// 전면 광고 정보
	public class JFrontAdInfo
	{
		public int m_nUID;
		public string m_strImgURL;
		public string m_strLink;


		public JFrontAdInfo()
		{
			m_nUID = -1;
			m_strImgURL = string.Empty;
			m_strLink = string.Empty;
		}
	}
}
