/*
 * Shows one friend row and drives its gift buttons. SetInfo copies the friend data, binds the
 * receive button to a request or a message, and checks the send cooldown. While time remains,
 * _gift_remain_time updates the countdown text every second and hands back to
 * _check_gift_remain_time at zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JClass;
using FenviDex;
using JDict;

public class FriendListElt : MonoBehaviour 
{
	public Text DBIdx;
	public Text Nick;
	public Text LastConnect;
	public Text textRemainTime;
	public Text textNoLinking;
	public RawImage Icon;
	public Button btnSendGift;
	public Button btnGetGift;

	public GameObject[] objBtnSendGift;
	
	int remainTime;
	int curRemainTime;

	private FBFriendInfo _info;
	float remainStartTime = -1.0f;

	public void SetInfo(FBFriendInfo jInfo)
	{
		_info = jInfo;

		DBIdx.text = STR.Get("UI1112", jInfo.m_sDBIdx.ToString());
		Nick.text = jInfo.GetNick(true);
		LastConnect.text = Info.GetLastConnectStr(jInfo.m_sLastConnectTime);
		TextureFromURL.Set(Icon, jInfo.strPictureURL);

		remainTime = _info.m_nGiftRemainTime;
		remainStartTime = -1.0f;
	
		_check_gift_remain_time();

		bool bEnabledGetGift = jInfo.m_bGiftRecieve;

		// Cleared first because the row can be filled again, and a kept listener would fire twice.
		btnGetGift.onClick.RemoveAllListeners();
		if (bEnabledGetGift)
		{
			btnGetGift.onClick.AddListener(() =>
                {
                    OnFriendGet();
                }
			);
		}
		else
		{
			btnGetGift.onClick.AddListener(() =>
	            {
	                OnFriendNotGet();
	            }
			);
		}


		textNoLinking.text = STR.Get("UI2266", jInfo.strName);
		textNoLinking.transform.parent.gameObject.SetActive(!jInfo.isLinking);
		Info.SetButtonEnable(btnGetGift, bEnabledGetGift, false);

		if (!jInfo.isLinking)
		{
			Button btn = GetComponent<Button>();
			btn.enabled = false;
		}
		else
		{
			GetComponent<Button>().enabled = true;
		}
	}

	public void OpenDetail()
	{
		if (_info == null) return;

		PageFriendDetailInfo pageInfo = PageMgr.Add("PopupFriendDetailInfo") as PageFriendDetailInfo;
		pageInfo.SetInfo(_info);
	}

	void _check_gift_remain_time()
	{
		// Sending is allowed only at zero cooldown; objBtnSendGift[0] shows while it is allowed
		// and [1] while it is not.
		bool enabled = remainTime <= 0;
		Info.SetButtonEnable(btnSendGift, enabled, false);
		objBtnSendGift[0].SetActive(enabled);
		objBtnSendGift[1].SetActive(!enabled);
		
		if (!enabled)
		{
			// Stopping by name first keeps a single countdown running.
			StopCoroutine("_gift_remain_time");
			StartCoroutine("_gift_remain_time");
		}
	}

	IEnumerator _gift_remain_time()
	{
		curRemainTime = 0;

		// The start time is reset when the countdown ends or the row is refilled, so it measures
		// from the latest remaining time received.
		if (remainStartTime < 0.0f)
		{
			remainStartTime = Mathf.CeilToInt(Time.timeSinceLevelLoad);
		}
		while (true)
		{
			// Elapsed seconds are rounded up: 65 left, a start of 100 and a clock of 103.4 take
			// off 4, leaving 61.
			curRemainTime = Mathf.Max(remainTime - Mathf.CeilToInt(Time.timeSinceLevelLoad - remainStartTime), 0);
			if (curRemainTime <= 0)
				break;

			textRemainTime.text = STR.Get("UI2256", Info.TimeToString(curRemainTime));

			yield return new WaitForSecondsRealtime(1.0f);
		}

		remainStartTime = -1.0f;
		_check_gift_remain_time();
	}

	public void OnFriendSend()
	{
		JNetClient.Obj.FriendGiftSend_REQ(_info.m_strMail);
	}

	public void OnFriendNotSend()
	{
		// Uses the last value the countdown wrote, which can lag by up to a second.
		PageMgr.AddSystemMessage("UI2257", Info.TimeToString(curRemainTime, 3), string.Empty, string.Empty);
	}

	void OnFriendGet()
	{
		JNetClient.Obj.FriendGiftReceive_REQ(_info.m_strMail);
	}

	void OnFriendNotGet()
	{
		PageMgr.AddSystemMessage("UI2258");
	}

	/// <summary>
	/// True only when index, mail and account UID all match.
	/// </summary>
	public bool isCompare(JFriend jCompare)
	{
		if (_info.m_sDBIdx != jCompare.m_sDBIdx)			return false;
		if (_info.m_strMail != jCompare.m_strMail)			return false;
		if (_info.m_nAccountUID != jCompare.m_nAccountUID)	return false;

		return true;
	}
}
