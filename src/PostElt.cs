/*
 * Fills one mail list row from a JPostMainInfo and forwards clicks to the post list page. A null
 * info greys the row out, disables its button and effect, and hides its texts. Otherwise it sets
 * the title, sender, remaining time and an unread marker.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;

public class PostElt : MonoBehaviour
{
	private Image image;
	private Button button;
	private ButtonEffect buttonEffect;
	private Text m_textTitle;
	private Text m_textSender;
	private Text m_textRemain;
	private GameObject m_objAlert;
	private GameObject m_objSelect;
	private JPostMainInfo m_infoPostMain;

	void Awake()
	{
		image = GetComponent<Image>();
		button = GetComponent<Button>();
		buttonEffect = GetComponent<ButtonEffect>();
		m_textTitle = Any.CHILD< Text > (this.transform, "PostTitle");
		m_textSender = Any.CHILD< Text > (this.transform, "Sender");
		m_textRemain = Any.CHILD< Text > (this.transform, "Remain");
		m_objAlert = Any.CHILD(this.transform, "Icon/AlarmIcon").gameObject;
		m_objSelect = Any.CHILD(this.transform, "Select").gameObject;

		m_objSelect.SetActive( false );
	}

	public void SetPostInfo( JPostMainInfo infoPostMain, bool select )
	{
		image.color = (infoPostMain != null ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.5f));
		button.enabled = (infoPostMain != null);
		buttonEffect.enabled = (infoPostMain != null);

		m_objSelect.SetActive( select );

		m_textTitle.gameObject.SetActive(infoPostMain != null);
		m_textSender.gameObject.SetActive(infoPostMain != null);
		m_textRemain.gameObject.SetActive(infoPostMain != null);
		m_objAlert.transform.parent.gameObject.SetActive(infoPostMain != null);

		if( infoPostMain == null ) {
			return;
		}

		m_infoPostMain = infoPostMain;

		m_textTitle.text = infoPostMain.m_strPostTitle;
		m_textSender.text = infoPostMain.m_strSenderNick;

		// For typed posts, the dictionary title and sender replace the server strings. The
		// exception is a guild war post, which keeps its own title when that title is non-empty.
		if( infoPostMain.m_byPostTitle != (byte)JDict.EPostTitle.NONE ) {

			JDict.JDictPostStrings dictString = Info.Reward.GetRewardPostString( (JDict.EPostTitle)infoPostMain.m_byPostTitle );
			if( dictString != null ) {
				if( infoPostMain.m_byPostTitle == (byte)JDict.EPostTitle.GUILD_WAR && infoPostMain.m_strPostTitle.Length > 0 ) {
					m_textTitle.text = infoPostMain.m_strPostTitle;
				} else {
					m_textTitle.text = dictString.m_strTitle;
				}

				m_textSender.text = dictString.m_strSender;
			}
		}
		
		// Picks one unit by size: above 1440 it shows value/60/24, above 60 it shows
		// (value%1440)/60, and above 5 it shows value%60. Anything else gets the UI0175 text with
		// 5. For 3000 that is 50/24 = 2, and for 90 it is 1.
		if( infoPostMain.m_nRemainTime > 5 ) {
			int min = infoPostMain.m_nRemainTime % 60;
			string remain = min.ToString() + STR.Get("UI0173");
			
			if( infoPostMain.m_nRemainTime > 60 ) {
				remain = ( ( infoPostMain.m_nRemainTime % 1440 ) / 60).ToString() + STR.Get("UI0171");
				
				int remainDay = infoPostMain.m_nRemainTime / 60;
				if( infoPostMain.m_nRemainTime > 1440 ) {
					remain = (remainDay / 24).ToString() + STR.Get("UI0170");
				}
			}
			
			m_textRemain.text = remain + " " + STR.Get("UI0176");
		} else {
			m_textRemain.text = STR.Get("UI0175", "5");
		}
		
		m_objAlert.SetActive( !infoPostMain.m_bRead );
	}
	
	public void OnClick()
	{
		if( PagePostList.obj != null ){
			PagePostList.obj.OnReadPost(m_infoPostMain.m_nPostUID);
		}
	}
}
