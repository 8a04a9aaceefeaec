/*
 * Requests notices and banners from the server in Start; SetData then receives the reply text.
 * ParseStr reads it tag by tag, keeping only entries whose Filter lists the current store name,
 * and RefreshNotice fills the notice and banner elements, downloading each banner image in turn
 * before showing the list. Until then only the waiting object is visible. ShowNoticeContents swaps
 * the list for a detail view of one notice with an optional link, and ShowNoticeList swaps back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using FenviDex;

/// <summary>
/// One parsed notice; fields are filled in the order their tags appear in the server text.
/// </summary>
public class JNoticeInfo
{
    public string category;
    public string date;
    public string title;
    public string contentsLinkText;
    public string contentsLink;
    public string contents;
}

/// <summary>
/// One parsed banner; img stays null until its download in RefreshNotice succeeds.
/// </summary>
public class JBannerInfo
{
    public string addrImg;
    public Texture img;
    public string link;

    public string contents;
}

public class PageNotice : PageTiny
{
    /// <summary>
    /// Used as extra vertical space above the contents when a link line is shown.
    /// </summary>
    const float LINK_TEXT_WIDTH = 100.0f;

    //싱글톤 방식으로 선언
    public static PageNotice obj;
    
    public GameObject objEmpty;
    public GameObject objNoticeList;
    public NoticeElt[] noticeElts;
    public BannerElt[] bannerElts;

    public GameObject objNoticeContents;
    public Text openedTitle;
    public Text openedContents;
    public Text openedContentsLink;
    public RectTransform openedContentsLinkUnderline;
    public RectTransform rtScrollRect;
    public ScrollRect scrollContents;

    public GameObject objWaiting;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        //obj가 본인일때만
        if (obj == this)
            obj = null; //제거
    }

    protected override void Awake()
    {
        base.Awake();

        objWaiting.SetActive(true);
        objEmpty.SetActive(false);
        objNoticeList.SetActive(false);
        objNoticeContents.SetActive(false);
        // Raises this page's canvas order so it draws above canvases with a lower order.
        canvas.sortingOrder = 100;
    }

    protected override void Start()
    {
        base.Start();

        JNetClient.Obj.NoticeGet_REQ();
    }

    /// <summary>
    /// strTemp is passed by ref to every Load_Keyword call, so each tag is searched for in what the
    /// previous calls left. A missing Filter or count tag ends parsing there, while a missing field
    /// tag skips only that notice or banner.
    /// </summary>
    void ParseStr(string str, out List<JNoticeInfo> listNotice, out List<JBannerInfo> listBanner)
    {
        listNotice = new List<JNoticeInfo>();
        listBanner = new List<JBannerInfo>();

        if (string.IsNullOrEmpty(str) == true)
            return;

        string strTemp = str;
        string strKeyword;


        // NumNotice
        if (JUtil.Load_Keyword(ref strTemp, out strKeyword, "NumNotice<", ">") == false)
            return;
        // int.Parse throws if the count text is not a number.
        int numNotice = int.Parse(strKeyword);

        for (int i = 0; i < numNotice; ++i)
        {
            // Filter
            if (JUtil.Load_Keyword(ref strTemp, out strKeyword, "Filter<", ">") == false)
                return;

            // 필터 체크
            bool bProcNotice = false;
            // The filter is a comma list; each name is lowercased and compared with the store
            // name, and one match is enough to keep the entry.
            string[] arrExcept = strKeyword.Split(',');
            for (int excId = 0; excId < arrExcept.Length; ++excId)
            {
                string exceptStore = arrExcept[excId].ToLower();    //문자열 소문자로 반환
                if (exceptStore == BundleHelper.GetStoreFullName())
                {
                    bProcNotice = true;
                    break;
                }
            }
            // 현재 스토어 명이 해당 공지의 필터 리스트에 없으면 Skip
            if (bProcNotice == false)
                continue;

            // 1. Category
            JNoticeInfo newInfo = new JNoticeInfo();
            // Category, Date, Title, ContentsLink, ContentsLinkText and Contents must all be found
            // in that order, or the notice is dropped.
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.category, "Category<", ">") == false)
                continue;

            // 2. Date
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.date, "Date<", ">") == false)
                continue;

            // 3. Title
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.title, "Title<", ">") == false)
                continue;

            // 4~5. 컨텐츠 링크(없을 경우 NONE)
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.contentsLink, "ContentsLink<", ">") == false)
                continue;
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.contentsLinkText, "ContentsLinkText<", ">") == false)
                continue;

            // 6. Contents
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.contents, "Contents<", ">") == false)
                continue;

            listNotice.Add(newInfo);
        }

        // NumBanner
        if (JUtil.Load_Keyword(ref strTemp, out strKeyword, "NumBanner<", ">") == false)
            return;
        // Banners are read only after all notices have been handled.
        int numBanner = int.Parse(strKeyword);

        for (int i = 0; i < numBanner; ++i)
        {
            // Filter
            if (JUtil.Load_Keyword(ref strTemp, out strKeyword, "Filter<", ">") == false)
                return;

            // 필터 체크
            bool bProcNotice = false;
            string[] arrExcept = strKeyword.Split(',');
            for (int excId = 0; excId < arrExcept.Length; ++excId)
            {
                string exceptStore = arrExcept[excId].ToLower();    //문자열 소문자로 반환
                if (exceptStore == BundleHelper.GetStoreFullName())
                {
                    bProcNotice = true;
                    break;
                }
            }
            // 현재 스토어 명이 해당 배너의 필터 리스트에 없으면 Skip
            if (bProcNotice == false)
                continue;

            JBannerInfo newInfo = new JBannerInfo();

            // 1. Img
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.addrImg, "Img<", ">") == false)
                continue;

            // 2. Link
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.link, "Link<", ">") == false)
                continue;

            // 3. Contents[]
            newInfo.contents = string.Empty;
            if (JUtil.Load_Keyword(ref strTemp, out newInfo.contents, "Contents<", ">") == false)
                continue;

            // 이미지 없음
            newInfo.img = null;
            
            listBanner.Add(newInfo);
        }  

    }
    public void SetData(string str)
    {
        List<JNoticeInfo> listNotice;
        List<JBannerInfo> listBanner;
        ParseStr(str, out listNotice, out listBanner);
        // The lists are filled before the coroutine starts, so RefreshNotice never gets null
        // lists.
        StartCoroutine(RefreshNotice(listNotice, listBanner));
    }

    public IEnumerator RefreshNotice(List<JNoticeInfo> listNotice, List<JBannerInfo> listBanner)
    {
        objWaiting.SetActive(true);

        // The empty object is shown only when no notice passed the filter.
        objEmpty.SetActive(listNotice.Count <= 0);
        for (int i = 0; i < noticeElts.Length; ++i)
        {
            if (noticeElts[i] == null)
                continue;

            // Elements beyond the notice count are hidden; notices beyond the number of elements
            // are not shown.
            noticeElts[i].gameObject.SetActive(i < listNotice.Count);

            if (i >= listNotice.Count)
                continue;

            noticeElts[i].SetInfo(listNotice[i]);
        }

        for (int i = 0; i < bannerElts.Length; ++i)
        {
            if (bannerElts[i] == null)
                continue;

            bannerElts[i].gameObject.SetActive(i < listBanner.Count);

            if (i >= listBanner.Count)
                continue;

            // Banners are downloaded one after another, each in its own yield.
            WWW www = new WWW(listBanner[i].addrImg);
            yield return www;

            // A failed download leaves the banner element active but without new info.
            if (!string.IsNullOrEmpty(www.error) || !www.isDone)
                continue;

            listBanner[i].img = www.texture;
            bannerElts[i].SetInfo(listBanner[i]);
        }

        objWaiting.SetActive(false);
        ShowNoticeList();
    }

    public void ShowNoticeContents(string title, string contents, string contentsLink = "", string contentsLinkText = "")
    {
        float moveDown = 0;

        // 명시되면 링크 보여주자
        openedContentsLink.gameObject.SetActive(false);
        // The link line is shown only when the link text contains "://"; the empty default hides
        // it.
        if (contentsLink.Contains("://") == true)  // URL 비슷한거 판단
        {
            moveDown = LINK_TEXT_WIDTH;

            openedContentsLink.gameObject.SetActive(true);
            // An empty or "none" link text (any case) falls back to a label string followed by the
            // raw link.
            if (string.IsNullOrEmpty(contentsLinkText) == true || contentsLinkText.ToLower() == "none")
                openedContentsLink.text = STR.Get("UI1018") + " : " + contentsLink;
            else
                openedContentsLink.text = contentsLinkText;
            // The underline matches the text width but never exceeds the link label's own width.
            openedContentsLinkUnderline.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Min(openedContentsLink.preferredWidth, openedContentsLink.rectTransform.rect.width));

            Button btnLink = openedContentsLink.GetComponent<Button>();
            btnLink.onClick.RemoveAllListeners();
            btnLink.onClick.AddListener(delegate { OpenContentsLink(contentsLink); });
        }

        // 제목,내용 채우기
        openedTitle.text = title;
        openedContents.text = contents;
        // Contents start 20 units down, or 120 when a link line sits above them.
        openedContents.rectTransform.anchoredPosition = Vector2.up * -(20 + moveDown);

        // 스크롤용 길이 = 컨텐츠 길이
        rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, openedContents.preferredHeight + 50 + moveDown);
        // 1 puts the scroll view at the top of the notice.
        scrollContents.verticalNormalizedPosition = 1;

        objNoticeList.SetActive(false);
        objNoticeContents.SetActive(true);
    }

    public void ShowNoticeList()
    {
        objNoticeList.SetActive(true);
        objNoticeContents.SetActive(false);
    }

    public void OpenContentsLink(string url)
    {
        Application.OpenURL(url);
    }
}
