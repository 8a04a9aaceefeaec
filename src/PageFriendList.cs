/*
 * Lists the player's Facebook friends page by page through the Graph API, and handles Facebook
 * login and game-request invites from the same page. Awake requests the first page when the player
 * is already logged in. Every response, whether from FBFriend, PrevPage or NextPage, goes through
 * _fb_friend_callback, which parses the friends and paging URLs and hands them to
 * Info.SetFBFriendData. SetList builds one row per entry of Info.FBFriendList. The next URL stored
 * in Info, together with the local page counter, drives the paging buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;
using Facebook.Unity;
using System.Collections.Generic;
using JDefine;
using FenviDex;
using JClass;
using UtilSys;

public class PageFriendList : PageTiny
{
#region ■ 变量 [login] [Facebook]

    public static PageFriendList obj;

    /// <summary>
    /// Page size, sent as the limit parameter of the friends request.
    /// </summary>
    public static int FRIEND_LIMIT_COUNT = 10;
    /// <summary>
    /// Width and height, in pixels, asked for each friend picture.
    /// </summary>
    public static int PICTURE_SIZE = 64;

    [SerializeField]
	public Text textEmpty;
    [SerializeField]
    public Text txtPageIdx;
    [SerializeField]
    public Text textBtnFacebook;
    [SerializeField]
    public Button btnPrevPage;
    [SerializeField]
    public Button btnNextPage;
    [SerializeField]
    public RectTransform rtScrollRect;
    [SerializeField]
    public ScrollRect scrollRect;
    [SerializeField]
    public GameObject objWaiting;

    /// <summary>
    /// Starts at 1. NextPage increments it and PrevPage decrements it, never below 1, as soon as
    /// the request is sent rather than when the response arrives.
    /// </summary>
    int nFBFriendPageIndex = 1;
    /// <summary>
    /// Row components built by SetList; RefreshFriendInfo searches them to update a displayed row.
    /// </summary>
    List<FriendListElt> listElt = new List<FriendListElt>();

#endregion

#region ■ 功能 [login] [Facebook]

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
        {
            obj = null;
        }
    }

    // 初始化
    protected override void Awake()
    {
        base.Awake();

        // 메시지 대기 UI
        textEmpty.text = string.Empty;

        // Facebook 로그인 확인
        if (FB.IsLoggedIn)
        {
            FBFriend();
        }
        else
        {
            // When the player is not logged in, no request is made, so the prompt text is shown
            // and the spinner is hidden.
            textEmpty.text = STR.Get("UI2262");
            objWaiting.SetActive(false);
        }

        _refresh_btn_facebook();
    }

    // Facebook 로그인 버튼 설정
    void _refresh_btn_facebook()
    {
        // When logged in, the parent button is narrow (180) at x 430; when logged out, it is wide
        // (380) and centered at x 0. Both sit at y 60.
        textBtnFacebook.text = (FB.IsLoggedIn) ? STR.Get("UI2253") : STR.Get("UI2252");

        RectTransform trBtnFacebook = (RectTransform)textBtnFacebook.transform.parent.transform;
        trBtnFacebook.anchoredPosition = new Vector2((FB.IsLoggedIn) ? 430.0f : 0.0f, 60.0f);
        trBtnFacebook.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (FB.IsLoggedIn) ? 180.0f : 380.0f);
    }

    // FB 친구목록을 요청한다
    public void FBFriend()
    {
        textEmpty.text = string.Empty;
        objWaiting.SetActive(true);

        // With the defaults the path is
        // me/friends?limit=10&fields=id,name,picture.width(64).height(64).
        FB.API("me/friends?limit=" + FRIEND_LIMIT_COUNT.ToString() + "&fields=id,name,picture.width(" + PICTURE_SIZE + ").height(" + PICTURE_SIZE + ")", HttpMethod.GET, _fb_friend_callback);
    }

    // FB 친구목록 요청의 응답
    void _fb_friend_callback(IResult result)
    {
        objWaiting.SetActive(false);

        // A cancelled request shows a message and closes this page before any parsing happens.
        if (result.Cancelled)
        {
            PageMgr.AddSystemMessage(STR.Get("UI2263", STR.Get("UI2249")));
            PageMgr.RemoveTop(this);
            return;
        }

        List<string> listFriendID = new List<string>();
        List<FBFriendInfo> listFriend = new List<FBFriendInfo>();
        // The Cancelled check is already settled by the return above, so only Error decides this
        // branch.
        if (result.Error == null && !result.Cancelled)
        {
            // The parse expects data, id, name and picture.data.url to be present; the dictionary
            // indexer throws if one of them is absent.
            var dictDeserialize = (Dictionary<string, object>)Json.Deserialize(result.RawResult);

            // data 가져오기
            List<System.Object> jFriendList = dictDeserialize["data"] as List<System.Object>;
            if (jFriendList.Count > 0)
			{
				for (int nFriendIdx = 0; nFriendIdx < jFriendList.Count; nFriendIdx++) 
				{
					Dictionary<string, object> dictFriend = jFriendList[nFriendIdx] as Dictionary<string, object>;

					string id = dictFriend["id"] as string;
					string name = dictFriend["name"] as string;

					Dictionary<string, object> dictPicture = dictFriend["picture"] as Dictionary<string, object>;
					Dictionary<string, object> dictData = dictPicture["data"] as Dictionary<string, object>;
					string pictureURL = dictData["url"] as string;

					// listFriendID is filled in the same order as listFriend, so both are handed
					// to Info in parallel.
					listFriendID.Add(id);
					listFriend.Add(new FBFriendInfo(id, name, pictureURL));
				}
			}

            // paging 가져오기
            Dictionary<string, object> dictPaging = new Dictionary<string, object>();
            if (dictDeserialize.ContainsKey("paging"))
            {
                dictPaging = dictDeserialize["paging"] as Dictionary<string, object>;
            }

            string previousURL = string.Empty;
            string nextURL = string.Empty;
            // When paging is missing, both URLs stay empty strings, which PrevPage and NextPage
            // treat as no further page.
            if (dictPaging.Count > 0)
            {
                if (dictPaging.ContainsKey("previous"))
                {
                    previousURL = dictPaging["previous"] as string;
                }
                if (dictPaging.ContainsKey("next"))
                {
                    nextURL = dictPaging["next"] as string;
                }
            }

            // The object initializer runs after the constructor's Init, so the parsed list
            // replaces the empty one.
            Info.SetFBFriendData(new FBFriendDataInfo() {strPreviousURL = previousURL, strNextURL = nextURL, listFriend = listFriend}, listFriendID);
        }
        else
        {
            Debug.LogError("FB_Friend Error: " + result.Error);
        }

        // This is also reached after an error, because listFriendID then stays empty. The
        // no-friends text appears only if Info holds no friends at all.
        if (listFriendID.Count == 0)
        {
            textEmpty.text = (Info.FBFriendList.Count > 0) ? string.Empty : STR.Get("UI2259");
        }
    }

    public void SetList()
    {
        // SetList does not destroy earlier row objects; PrevPage and NextPage remove them through
        // _clear_list before a new page is requested.
        listElt.Clear();

        float userY = 0.0f;

        // 친구 Elt
        List<FBFriendInfo> listFriend = Info.FBFriendList;
        for (int i = 0; i < listFriend.Count; i++)
        {
            GameObject elt = Instantiate(UIContainer.single.Get("FriendListElt")) as GameObject;
            elt.name = "Elt" + i.ToString();
            RectTransform tr = (RectTransform)elt.transform;
            tr.SetParent(rtScrollRect);

            JUtil.InitTransform(tr);
            tr.anchorMin = new Vector2(0.5f, 1.0f);
            tr.anchorMax = new Vector2(0.5f, 1.0f);
            // Rows stack down from the top anchor. With row height 100, row 0 centers at
            // -(0.5)*100-4 = -54 and row 1 at -154, so consecutive rows touch.
            tr.anchoredPosition = new Vector2(0, -(i + 0.5f) * tr.rect.height - 4);
            FriendListElt item = elt.GetComponent<FriendListElt>();
            item.SetInfo(listFriend[i]);
            listElt.Add(item);
            // After the last row, userY is that row's bottom edge minus 4; two 100-high rows give
            // -154-50-4 = -208.
            userY = tr.anchoredPosition.y - tr.rect.height * 0.5f - 4.0f;
        }

        // Content height is -userY (208 in the example, 0 for an empty list), and the view scrolls
        // back to the top.
        rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -userY);
        scrollRect.verticalNormalizedPosition = 1.0f;
        _refresh_btn_facebook();

        _refresh_page_btn_enable();
    }

    private void _clear_list()
    {
        listElt.Clear();

        // Unity's Destroy is deferred to the end of the frame, so childCount stays the same during
        // the loop and every child is visited.
        for (int i = 0; i < rtScrollRect.childCount; i++)
        {
            Transform child = rtScrollRect.GetChild(i);

            if (child != null)
                Destroy(child.gameObject);
        }
    }

    // 이전페이지 버튼
    public void PrevPage()
    {
        // Does nothing unless the player is logged in and Info holds a previous-page URL.
        if (!FB.IsLoggedIn || Info.FBPreviousFriendURL.Length <= 0)
        {
            return;
        }

        _clear_list();
        objWaiting.SetActive(true);

        FB.API(Info.FBPreviousFriendURL, HttpMethod.GET, _fb_friend_callback);
        // The counter moves when the request is sent, even though the response has not come back
        // yet.
        nFBFriendPageIndex--;
        nFBFriendPageIndex = Mathf.Max(1, nFBFriendPageIndex);
    }

    // 다음페이지 버튼
    public void NextPage()
    {
        if (!FB.IsLoggedIn || Info.FBNextFriendURL.Length <= 0)
        {
            return;
        }

        _clear_list();
        objWaiting.SetActive(true);

        FB.API(Info.FBNextFriendURL, HttpMethod.GET, _fb_friend_callback);
        nFBFriendPageIndex++;
    }

    // 페이지 버튼 갱신
    void _refresh_page_btn_enable()
    {
        txtPageIdx.text = nFBFriendPageIndex.ToString();
        // Next is enabled by the stored next URL, while previous depends on the local counter
        // rather than on the previous URL.
        Info.SetButtonEnable(btnNextPage, (Info.FBNextFriendURL.Length > 0), true);
        Info.SetButtonEnable(btnPrevPage, (nFBFriendPageIndex > 1), true);
    }

    // Facebook 버튼
    public void FacebookAction()
    {
        // When logged in, the button opens the invite dialog; otherwise it starts the login.
        if (FB.IsLoggedIn)
        {
            _fb_invite();
        }
        else
        {
            _fb_login();
        }
    }

    // Facebook 로그인 처리
    void _fb_login()
    {
        textEmpty.text = string.Empty;
        objWaiting.SetActive(true);

        // user_friends is among the requested read permissions, and the me/friends request depends
        // on it.
        List<string> scope = new List<string>();
        scope.Add("public_profile");
        scope.Add("email");
        scope.Add("user_friends");

        FB.LogInWithReadPermissions(scope, _fb_login_callback);
    }

    // Facebook 로그인 응답
    void _fb_login_callback(IResult result)
    {
        objWaiting.SetActive(false);

        bool isFailed = true;
        string message = string.Empty;

        // Cancel, an error, or still being logged out after the callback each leave a message in
        // textEmpty and stop here.
        if (result.Cancelled)
        {
            message = STR.Get("UI2263", STR.Get("UI2252"));
        }
        else if (result.Error != null || !FB.IsLoggedIn)
        {
            message = STR.Get("UI0917");
        }
        else
        {
            isFailed = false;
        }

        if (isFailed)
        {
            textEmpty.text = message;
            return;
        }

        textEmpty.text = string.Empty;
        _refresh_btn_facebook();

        // An account that already has a Facebook ID loads friends right away. Otherwise the
        // current Facebook user ID is sent to the server for linking, and no friend request is
        // made here.
        if (string.IsNullOrEmpty(Info.jAccountInfo.m_strFacebookID))
        {
            // 계정정보에 Facebook ID가 없으면 연동요청
            JNetClient.Obj.Facebook_Linkage_REQ(AccessToken.CurrentAccessToken.UserId);
        }
        else
        {
            // 친구 정보 갱신
            FBFriend();
        }
    }

    // Game Request dialog를 띄움
    void _fb_invite()
    {
        textEmpty.text = string.Empty;
        objWaiting.SetActive(true);
        // Message and title both use the UI2264 string; the null arguments leave recipients,
        // filters, excluded IDs and the maximum count unset, and data is empty.
        FB.AppRequest(STR.Get("UI2264"), null, null, null, null, string.Empty, STR.Get("UI2264"), _fb_invite_callback);
    }

    // Game Request 응답
    void _fb_invite_callback(IAppRequestResult result)
    {
        // Only cancellation is reported; success and errors just hide the spinner.
        objWaiting.SetActive(false);

        if (result.Cancelled)
        {
            PageMgr.AddSystemMessage(STR.Get("UI2263", STR.Get("UI2264")));
        }
    }

    public void RefreshFriendInfo(JFriend jInfo)
    {
        FBFriendInfo info = null;
        // A stored friend matches only when DB index, mail and account UID are all equal; the
        // first match takes jInfo's server fields.
        for (int i = 0; i < Info.FBFriendList.Count; i++)
        {
            if (Info.FBFriendList[i].m_sDBIdx == jInfo.m_sDBIdx
             && Info.FBFriendList[i].m_strMail == jInfo.m_strMail
             && Info.FBFriendList[i].m_nAccountUID == jInfo.m_nAccountUID)
            {
                Info.FBFriendList[i].SetInfo(jInfo);
                info = Info.FBFriendList[i];
                break;
            }
        }

        // The displayed row is found separately through isCompare and is refreshed with the stored
        // entry located above.
        for (int i = 0; i < listElt.Count; i++)
        {
            if (listElt[i].isCompare(jInfo))
            {
                listElt[i].SetInfo(info);
                break;
            }
        }
    }

#endregion
}
