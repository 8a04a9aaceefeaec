/*
 * Shows the mailbox: a scrollable list of letters, a detail pane for the open letter, and a
 * receive-all run that claims every letter, or only the daily-ranking kinds, one after another.
 * The letter list and a cache of fetched details are static, so they outlive any single page.
 * Requests go out through the network client. The public methods ReadPost, ReceiveCurItem and
 * OnReceiveACK take in a letter's detail and the outcome of a receipt, and they advance
 * m_eRecvState, which the receive-all coroutine polls. PostReceiptInfo adds up the rewards of one
 * run so that a single popup can show them all.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Running totals of what one receive-all run claimed, and how many letters of each title were
/// merged.
/// </summary>
public class PostReceiptInfo
{
	private JClass.JDropInfo m_jResultDropInfo = new JClass.JDropInfo();
	private List<JClass.JMoneyInfo> m_listResultMoneyInfo = new List<JClass.JMoneyInfo>();
	private Dictionary<JDict.EPostTitle, short> m_typeCount = new Dictionary<JDict.EPostTitle, short>();

	public JClass.JDropInfo dropInfo{ get { return m_jResultDropInfo; } }
	public List<JClass.JMoneyInfo> moneys { get { return m_listResultMoneyInfo; } }

	/// <summary>
	/// Called at the start of each run, so totals never carry over from an earlier run.
	/// </summary>
	public void Init()
	{
		m_jResultDropInfo = new JClass.JDropInfo();
		m_listResultMoneyInfo = new List<JClass.JMoneyInfo>();
		m_typeCount = new Dictionary<JDict.EPostTitle, short>();
	}

	public void Merge(JDict.EPostTitle _rightType, JClass.JDropInfo _rightDrop, List<JClass.JMoneyInfo> _rightMoneys)
	{
		if (m_typeCount.ContainsKey(_rightType))
			m_typeCount[_rightType]++;
		else
			m_typeCount.Add(_rightType, 1);

		m_jResultDropInfo.Merge(_rightDrop);

		// Money entries with the same reward type are summed into one: gold 100 merged with gold
		// 50 leaves a single gold entry of 150. A reward type not seen yet is appended.
		foreach (JClass.JMoneyInfo _rightMoney in _rightMoneys)
		{
			JClass.JMoneyInfo leftMoney = m_listResultMoneyInfo.Find(obj => obj.m_byRewardType == _rightMoney.m_byRewardType);

			if (leftMoney != null)
			{
				leftMoney.m_nGetValue += _rightMoney.m_nGetValue;
                leftMoney.m_nRewardValue += _rightMoney.m_nRewardValue;
			}
			else
				m_listResultMoneyInfo.Add(_rightMoney);
		}
	}
}

public class PagePostList : PageTiny
{
	public static PagePostList											obj;
	/// <summary>
	/// Shared by every page instance. UpdatePostList and RefreshPostState read it, and receiving a
	/// letter removes that letter from it.
	/// </summary>
	public static List<JClass.JPostMainInfo>							listPost;
	/// <summary>
	/// Details fetched so far, keyed by post UID, so that reopening a letter needs no new request.
	/// </summary>
	private static Dictionary<long, JClass.JPostInfo>					dicPostDetail = new Dictionary<long, JClass.JPostInfo>();
	/// <summary>
	/// True while any letter in listPost is unread. RefreshPostState recomputes it.
	/// </summary>
	public static bool													bPostNew = false;

	private Transform													m_trScrollRect;			// 우편 목록 스크롤 뷰
	private GameObject													m_objWaiting;			// 서버에 정보 요청중
	private GameObject													m_objEmpty;				// 우편이 없을때
	private CanvasGroup													postContent;
	private Text														m_textTitle;			// 우편 제목
	private	Text														m_textSender;			// 우편 보낸이
	private Text														m_textContent;			// 우편 내용
	private Transform													m_trAttendList;
	private GameObject													m_objAttendEmpty;		// 첨부품 유무
	private GameObject													m_objReceiveBtn;
	private GameObject													m_objConfirmBtn;
	private GameObject													m_objDeleteBtn;
	/// <summary>
	/// -1 means no letter is open in the detail pane.
	/// </summary>
	private long														m_nCurPostUID = -1;		// 현재 우편 번호

	public GameObject													objReceiveBoard;		// 모두받기 보드
	public Image														imgGauge;				// 모두받기 진행도
	public Text															txtGaugeVal;			// 모두받기 진행도(String)
	public Text															txtRecvAllEmpty;		// 모두받기에 없다
	public ScrollRect													recvListScrollRect;		// 모두받기 받은 우편 스크롤영역
	public RectTransform												rtRecvListScroll;		

	private ERecvState													m_eRecvState;			// 모두받기 진행상태
	private PostReceiptInfo												m_jPostReceiptInfo = new PostReceiptInfo();
	private JDict.EPostTitle											m_eCurPostTitle;		// 모두받기 받는 우편의 제목


	void OnEnable()
	{
		if(obj != this)
		{
			FenviDex.JNetClient.Obj.PostList_REQ(); // listPost는 static이라... 다른 UI 객체에 의해 달라질 수 있기때문에 여기서 호출해준다.
		}
		obj = this;
        
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if(obj == this)
		{
			obj = null;
		}
	}

	public static void RefreshPostState()
	{
		bPostNew = listPost.Find(obj => !obj.m_bRead) != null;
	}

	protected override void Awake()
	{
		base.Awake ();
		m_trScrollRect = Any.CHILD(	transform,	"PostList/List/ScrollGroup/ScrollRect");
		m_objWaiting = Any.CHILD(	transform,	"PostList/Waiting").gameObject;
		m_objEmpty = Any.CHILD(		transform,	"PostList/Empty").gameObject;
		postContent = Any.CHILD<CanvasGroup>( transform,	"PostContent");
        m_textTitle = Any.CHILD<Text>(				transform,	"PostContent/Title/Text");
		m_objReceiveBtn = Any.CHILD(transform,	"PostContent/BtnReceive").gameObject;
		m_objConfirmBtn = Any.CHILD(transform,	"PostContent/BtnConfirm").gameObject;
		m_objDeleteBtn = Any.CHILD(transform,	"PostContent/BtnDelete").gameObject;

        m_textSender = Any.CHILD<Text>(				transform,	"PostContent/Content/TitleSender/Sender");
		m_textContent = Any.CHILD<Text>(			transform,	"PostContent/Content/Text");
		m_trAttendList = Any.CHILD(					transform,	"PostContent/Content/AttendList");
		m_objAttendEmpty = Any.CHILD(				transform,	"PostContent/Content/AttendEmpty").gameObject;

		// The detail pane, the empty notice and the receive-all board all start hidden.
		postContent.alpha = 0;
		m_objEmpty.SetActive(false);
		objReceiveBoard.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the visible rows from listPost, reusing child row objects and creating new ones
	/// only when more rows are needed.
	/// </summary>
	public void UpdatePostList()
	{
		m_objWaiting.SetActive(false);
		m_objEmpty.SetActive(listPost.Count <= 0);

		// Every row is hidden first. GetPostElt reactivates only the rows in use, so rows left
		// over from a longer list stay hidden.
		for(int i=0; i<m_trScrollRect.childCount; ++i)
		{
			m_trScrollRect.GetChild(i).gameObject.SetActive(false);
		}

		if(m_objEmpty.activeSelf)
			return;

		int iPost = 0;
		int i2=0;
		float offsetY = 0;
		while(true)
		{
			JClass.JPostMainInfo infoPost = null;

			if (iPost < listPost.Count)
			{
				infoPost = listPost[iPost++];
				
				// Expired letters get no row.
				if (infoPost.m_nRemainTime <= 0)
					continue;
			}
			else
			{
				// Once the real letters run out, rows with null info are added until there are
				// five rows in total.
				if (i2 >= 5)
					break;
			}

			GameObject objPostElt = GetPostElt(i2);
			PostElt postElt = objPostElt.GetComponent<PostElt>();
			// The row of the letter open in the detail pane is drawn as selected.
			postElt.SetPostInfo(infoPost, infoPost != null && m_nCurPostUID == infoPost.m_nPostUID);

			if(iPost <= listPost.Count)
			{
				RectTransform rtElt = (RectTransform)objPostElt.transform;
				// The bottom edge of the last row, minus a 6-unit gap, sets the content height.
				// With a row height of 80, row 0 sits at -46, so offsetY becomes -46-40-6 = -92.
				offsetY = rtElt.anchoredPosition.y - (rtElt.rect.height / 2) - 6;
			}

			i2++;
		}

		((RectTransform)m_trScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -offsetY);
	}

	/// <summary>
	/// Returns row number index, creating it from the prefab if no child exists yet, and stacks it
	/// top-down. Each row takes its height plus a 6-unit gap, with a 3-unit top margin: at height
	/// 80, row 0 is at y -46 and row 1 at -132.
	/// </summary>
	private GameObject GetPostElt(int index)
	{
		GameObject objPostElt = null;

		if(index >= m_trScrollRect.childCount)
		{
			objPostElt = Instantiate(UIContainer.single.Get("PostElt")) as GameObject;
			objPostElt.name = "PostElt_" + index.ToString();
			objPostElt.transform.SetParent(m_trScrollRect);
			UtilSys.JUtil.InitTransform(objPostElt.transform);
		}
		else
		{
			objPostElt = m_trScrollRect.GetChild(index).gameObject;
			objPostElt.SetActive(true);
		}

		RectTransform rtElt = (RectTransform)objPostElt.transform;
		rtElt.anchorMin = new Vector2(0.5f, 1);
		rtElt.anchorMax = new Vector2(0.5f, 1);
		rtElt.anchoredPosition = new Vector2(0, -index * (rtElt.rect.height + 6) - ((rtElt.rect.height + 6) / 2) - 3);

		return objPostElt;
	}

	/// <summary>
	/// Fills the detail pane for one letter and marks it as open. The text is chosen in layers:
	/// dictionary defaults by title code, then per-title formatting, then a sender nick override,
	/// then the raw content as a fallback.
	/// </summary>
	private void SetPostInfo(JClass.JPostInfo infoPost)
	{
		m_nCurPostUID = infoPost.m_nPostUID;
		m_textTitle.text = STR.Get("UI0181");
		m_textSender.text = string.Empty;
		m_textContent.text = string.Empty;
		if (infoPost.m_byPostTitle != 0)
		{
			JDict.JDictPostStrings dictStr = Info.Reward.GetRewardPostString((JDict.EPostTitle)infoPost.m_byPostTitle);
			if (dictStr != null)
			{
				// For title code 2, a non-empty custom title from the letter wins over the
				// dictionary title.
				if (infoPost.m_byPostTitle == 2 && infoPost.m_strPostTitle.Length > 0)
					m_textTitle.text = infoPost.m_strPostTitle;
				else
					m_textTitle.text = dictStr.m_strTitle;
				m_textSender.text = dictStr.m_strSender;
				m_textContent.text = STR.Get(dictStr.m_strContents, infoPost.m_strPostContent);

				if (infoPost.m_byPostTitle == (byte)JDict.EPostTitle.eAchieve || infoPost.m_byPostTitle == (byte)JDict.EPostTitle.eQuest)
				{
					// For these titles the content holds "category,value", which is turned into a
					// league name before it is formatted.
					string[] split = infoPost.m_strPostContent.Split(new string[] {","}, System.StringSplitOptions.None);

					byte byCategoryNum = byte.Parse(split[0]);
					int nCategoryVal = int.Parse(split[1]);

					m_textContent.text = STR.Get(dictStr.m_strContents, Info.GetLeagueName(byCategoryNum, nCategoryVal, false));
				}
				else if (infoPost.m_byPostTitle == (byte)JDict.EPostTitle.eMonthlyReward)
				{
					// The content holds two comma-separated values, and each is wrapped in a
					// yellow colour tag.
					string[] split = infoPost.m_strPostContent.Split(new string[] { "," }, System.StringSplitOptions.None);
					string available_month = "<color=#ffff00>" + split[0] + "</color>";
					string crime_point = "<color=#ffff00>" + split[1] + "</color>";
					m_textContent.text = STR.Get(dictStr.m_strContents, available_month, crime_point);
				}
			}
		}
		if (infoPost.m_strSenderNick != string.Empty)
		{
			m_textSender.text = infoPost.m_strSenderNick;
		}
		// If formatting produced nothing, or produced "-1", the letter's raw content is shown
		// instead.
		if (m_textContent.text == string.Empty || m_textContent.text == "-1")
		{
			m_textContent.text = infoPost.m_strPostContent;
		}

		// Attachment slots from the previously opened letter are destroyed before the new ones are
		// built.
		for(int i=m_trAttendList.childCount-1; i>=0; --i)
		{
			Destroy(m_trAttendList.GetChild(i).gameObject);
		}

		// Slots are centred around x = 0. With 3 rewards, halfWidth is -1, so the 130-wide slots
		// with 8-unit gaps land at -138, 0 and 138.
		float halfWidth = (infoPost.m_listPostRewardInfo.Count - 1) * -0.5f;
		int i2 = 0;

		foreach(var infoReward in infoPost.m_listPostRewardInfo)
		{
			// Rewards of type 0 get no slot.
			if (infoReward.m_byRewardType == 0)
				continue;

			GameObject objSlot = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
		

			objSlot.name = "Reward_" + i2.ToString();

			RectTransform rtSlot = (RectTransform)objSlot.transform;
			rtSlot.SetParent(m_trAttendList);
			UtilSys.JUtil.InitTransform(rtSlot);
			rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130f);
			rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 130f);
            float fAxis = (halfWidth + i2) * (rtSlot.rect.width + 8f);
			rtSlot.anchoredPosition = Vector3.right * (fAxis);


			DynamicSlot postSlot = rtSlot.GetComponent<DynamicSlot>();
			postSlot.SetRewardInfo(infoReward, true, true);
			postSlot.SetBtnEnable(false);

			i2++;
		}

		// Letters without attachments offer confirm and delete. Letters with attachments offer
		// receive.
		m_objConfirmBtn.SetActive(infoPost.m_listPostRewardInfo.Count <= 0);
		m_objDeleteBtn.SetActive(infoPost.m_listPostRewardInfo.Count <= 0);
		m_objAttendEmpty.SetActive(infoPost.m_listPostRewardInfo.Count <= 0);
		m_objReceiveBtn.SetActive(infoPost.m_listPostRewardInfo.Count > 0);

		StartAni("show_content");
		// Redraws the list so that the newly opened row shows as selected.
		UpdatePostList();
	}

	/// <summary>
	/// Clicking the open letter closes it. Any other letter is shown from the cache, or its detail
	/// is requested from the server.
	/// </summary>
	public void OnReadPost(long postUID)
	{
		if(m_nCurPostUID == postUID)
		{
			HidePostContent();
		}
		else if(dicPostDetail.ContainsKey(postUID))
		{
			ReadPost(dicPostDetail[postUID]);
        }
		else
		{
			FenviDex.JNetClient.Obj.PostDetail_REQ(postUID);
		}
	}

	public void OnReceive()
	{
		_OnReceive(m_nCurPostUID, true);
	}

	/// <summary>
	/// Returns false and sends nothing when the cached detail's rewards would go past a money
	/// maximum. If no detail is cached, the receipt request is sent without that check.
	/// </summary>
	private bool _OnReceive(long postUID, bool show_msg = true)
	{
		JClass.JPostInfo jPostInfo = null;
		if(dicPostDetail.TryGetValue(postUID, out jPostInfo))
		{
			if(Info.CheckMoneyMaxAmount(jPostInfo.m_listPostRewardInfo, show_msg))
			{
				return false;
			}
		}
		FenviDex.JNetClient.Obj.PostListReceipt_REQ(postUID);
		return true;
	}

	/// <summary>
	/// Stores or replaces the letter's detail in the cache.
	/// </summary>
	public void ReadPost(JClass.JPostInfo info)
	{
		if(dicPostDetail.ContainsKey(info.m_nPostUID))
		{
			dicPostDetail[info.m_nPostUID] = info;
		}
		else
		{
			dicPostDetail.Add(info.m_nPostUID, info);
		}

		// During a receive-all the detail only releases the coroutine's wait. The letter is
		// neither marked read nor opened in the pane.
		if(m_eRecvState == ERecvState.WaitDetail)
		{
			m_eRecvState = ERecvState.WaitReceive;
		}
		else
		{
			for(int i=0;i<listPost.Count;++i)
			{
				if(listPost[i].m_nPostUID == info.m_nPostUID)
				{
					listPost[i].m_bRead = true;
					break;
				}
			}

			RefreshPostState();
			SetPostInfo(info);
		}
	}

	public void ReceiveCurItem()
	{
		// During a receive-all every receipt reply ends the wait, also that of a letter with
		// nothing attached, which gets no OnReceiveACK.
		if (m_eRecvState == ERecvState.WaitReceive)
			m_eRecvState = ERecvState.ReceiveReady;
		// ReceiveAll hides any open letter before it starts, and it removes each letter it claims
		// through _ReceiveItem itself.
		if(m_nCurPostUID == -1)
			return;

		_ReceiveItem(m_nCurPostUID);
	}

	/// <summary>
	/// Drops the letter from the list and the cache, closes the pane, then recomputes the unread
	/// flag and redraws the list.
	/// </summary>
	private void _ReceiveItem(long curPostUID)
	{
		for(int i=0;i<listPost.Count;++i)
		{
			if(listPost[i].m_nPostUID == curPostUID)
			{
				listPost.RemoveAt(i);
				break;
			}
		}

		if(dicPostDetail.ContainsKey(curPostUID))
		{
			dicPostDetail.Remove(curPostUID);
		}

		HidePostContent();
		RefreshPostState();
		UpdatePostList();
	}

	public void HidePostContent()
	{
		// Returning early when nothing is open keeps the hide animation from replaying.
		if(m_nCurPostUID == -1)
			return;

		m_nCurPostUID = -1;
		StartAni("hide_content");
		UpdatePostList();
	}

	/// <summary>
	/// Title kinds that count as daily rewards for the daily-only receive-all filter.
	/// </summary>
	private bool _CheckDailyReward(byte byPostTitle)
	{
		switch ((JDict.EPostTitle)byPostTitle)
		{
		
		case JDict.EPostTitle.eLetti:
		case JDict.EPostTitle.eWorldRaidRank:
		case JDict.EPostTitle.eHeltantDefRank:
		case JDict.EPostTitle.eDailyRanking:
		case JDict.EPostTitle.eArena:
		case JDict.EPostTitle.eLenus:
			return true;
		}
		return false;
	}

	public void OnReceiveAll(bool onlyDailyReward)
	{
		StartCoroutine(ReceiveAll(onlyDailyReward));
	}

	/// <summary>
	/// Outside a receive-all the rewards are shown at once. Inside one they are merged under the
	/// current letter's title, and the coroutine is released to go on.
	/// </summary>
	public void OnReceiveACK(JClass.JDropInfo jResultDropInfo, List<JClass.JMoneyInfo> listResultMoneyInfo)
	{
		if (m_eRecvState == ERecvState.None)
		{
			PageMgr.Add("PopupMultipleReward");
			PageMultipleReward.obj.SetReward(jResultDropInfo, listResultMoneyInfo);
		}
		else
		{
			m_jPostReceiptInfo.Merge(m_eCurPostTitle, jResultDropInfo, listResultMoneyInfo);

			m_eRecvState = ERecvState.ReceiveReady;
			RefreshPostState();
			UpdatePostList();
		}
	}

	/// <summary>
	/// Claims each target letter in turn as a small state machine: request the detail (WaitDetail),
	/// let ReadPost move the state to WaitReceive, send the receipt, then let ReceiveCurItem or
	/// OnReceiveACK set ReceiveReady. CancelRecvAll can set Break at any time, and Break is checked
	/// after each wait.
	/// </summary>
	private IEnumerator ReceiveAll(bool onlyDailyReward)
	{
		m_eRecvState = ERecvState.ReceiveReady;
		m_jPostReceiptInfo.Init();
		
		objReceiveBoard.SetActive(true);


		if (m_nCurPostUID != -1)
			HidePostContent();

		// The targets are copied into a separate list because _ReceiveItem removes letters from
		// listPost during the loop.
		List<JClass.JPostMainInfo> targetPosts = new List<JClass.JPostMainInfo>();
		for (int i = 0; i < listPost.Count; i++)
		{
			if (onlyDailyReward && !_CheckDailyReward(listPost[i].m_byPostTitle))
				continue;
			targetPosts.Add(listPost[i]);
		}
		txtRecvAllEmpty.gameObject.SetActive(targetPosts.Count <= 0);
		for (int i = 0; i < rtRecvListScroll.childCount; i++)
			Destroy(rtRecvListScroll.GetChild(i).gameObject);
		PostRecvAllElt.dicTitleCount.Clear();
		bool _get_reward = false;
		for (int i = 0; i < targetPosts.Count; i++)
		{
			// The gauge grows to (i+1)/count of its parent's width: with 4 letters in a 400-wide
			// parent it reads 100, 200, 300 and 400.
			float gauge_size = ((RectTransform)imgGauge.transform.parent).rect.width * (i+1) / (float)targetPosts.Count;
			((RectTransform)imgGauge.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gauge_size);
			txtGaugeVal.text = (i+1).ToString() + "/" + targetPosts.Count.ToString();
			
			if (m_eRecvState == ERecvState.Break)
				break;

			m_eRecvState = ERecvState.WaitDetail;
			m_eCurPostTitle = (JDict.EPostTitle)targetPosts[i].m_byPostTitle;
			long postUID = targetPosts[i].m_nPostUID;
			FenviDex.JNetClient.Obj.PostDetail_REQ(postUID);
			while (m_eRecvState == ERecvState.WaitDetail)
				yield return null;
			if (m_eRecvState == ERecvState.Break)
				break;
			// A letter refused for a money maximum is skipped without waiting and is listed as not
			// received.
			bool _receive = _OnReceive(postUID, false);
			if (_receive)
			{
				while (m_eRecvState == ERecvState.WaitReceive)
					yield return null;
				_ReceiveItem(postUID);
				_get_reward = true;
			}

			GameObject elt = Instantiate(UIContainer.single.Get("PostRecvAllElt")) as GameObject;
			RectTransform rtElt = (RectTransform)elt.transform;
			rtElt.SetParent(rtRecvListScroll.transform);
			UtilSys.JUtil.InitTransform(rtElt);
			// Result rows stack 25 units below the top. The content height becomes 50 +
			// height*(i+1), which is 90 for the first 40-high row.
			rtElt.anchoredPosition = new Vector2(0, -25 - rtElt.rect.height * i);
			float fScrollY = rtElt.anchoredPosition.y - rtElt.rect.height - 25;
			rtRecvListScroll.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fScrollY);
			// Scrolls to the bottom so the newest row stays in view.
			recvListScrollRect.verticalNormalizedPosition = 0;
			PostRecvAllElt recvElt = elt.GetComponent<PostRecvAllElt>();
			recvElt.Set(m_eCurPostTitle, _receive);

			if (m_eRecvState == ERecvState.Break)
				break;

			yield return new WaitForSeconds(0.25f);
			m_eCurPostTitle = JDict.EPostTitle.eNone;
		}
		string sys_msg = STR.Get("UI2103");
		// The combined popup appears only if at least one receipt was sent, and it includes a run
		// that was cancelled partway.
		if (_get_reward)
		{
			PageMgr.Add("PopupMultipleReward");
			PageMultipleReward.obj.SetReward(m_jPostReceiptInfo.dropInfo, m_jPostReceiptInfo.moneys);

			sys_msg = STR.Get("UI2102");
		}
		PageMgr.AddSystemMessage(sys_msg);
		
		// Returning to None sends later receipts back to the single-letter popup path.
		m_eRecvState = ERecvState.None;
		objReceiveBoard.SetActive(false);
	}

	/// <summary>
	/// Only flags the run. The coroutine stops at its next Break check.
	/// </summary>
	public void CancelRecvAll()
	{
		if (m_eRecvState != ERecvState.None)
			m_eRecvState = ERecvState.Break;
	}

	public override void ExcuteCommand(string cmd)
	{
		// Closing during a run cancels the run instead, so the page stays open until a later close
		// command.
		if (cmd == "close_page" && m_eRecvState != ERecvState.None)
		{
			CancelRecvAll();
			return;
		}
		base.ExcuteCommand(cmd);
	}

	/// <summary>
	/// State of the receive-all run. None means no run is active.
	/// </summary>
	private enum ERecvState
	{
		None = 0,
		ReceiveReady,
		WaitDetail,
		WaitReceive,
		Break
	}
}
