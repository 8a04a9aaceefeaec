/*
 * Builds the ranking screen: a left column of main categories taken from the ranking dictionary,
 * and a paged list of ranked accounts for the chosen category. The static curCategory holds the
 * selected main, sub and leaf elements, and its ChangeCategory overloads move the selection
 * highlight and set the list title. SetRanking takes a rank-keyed dictionary and resets paging to
 * ranks 1 to 10. RefreshRankingList rebuilds only the rows whose keys fall in the current window,
 * and NextPage shifts that window by ten within 1 to 100. GetCategoryList keeps one shared
 * category-list object, which Hide deactivates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PageRanking : PageTiny
{
  public static PageRanking obj;

  /// <summary>
  /// Its ChangeCategory methods read and write PageRanking.curCategory rather than their own
  /// fields, so they always act on the shared static instance, whichever object they are called on.
  /// </summary>
  public class RankingCategory
  {
    public RankingMainCategoryElt curMain;
    public RankingSubCategoryElt curSub;
    public RankingCategoryElt curElt;

    public bool isMainChanged;
    
    public RankingCategory()
    {
      Init();
    }

    public void Init()
    {
      curMain = null;
      curSub = null;
      curElt = null;
      isMainChanged = false;
    }

    /// <summary>
    /// Does nothing when the same main element is picked again. isMainChanged is true when there
    /// was no previous main, or the previous one has a different category; for example, the very
    /// first selection gives true.
    /// </summary>
    public void ChangeCategory(RankingMainCategoryElt elt)
    {
      if (PageRanking.curCategory.curMain == elt)
        return;

      if (PageRanking.curCategory.curMain != null)
        PageRanking.curCategory.curMain.OffSelectCategory();

      isMainChanged = (PageRanking.curCategory.curMain != null) ? (PageRanking.curCategory.curMain.GetCategory == elt.GetCategory) ? false : true : true;
      elt.OnSelectCategory();
    }

    /// <summary>
    /// Unlike the main overload, picking the same sub element again still calls OnSelectCategory on
    /// it; only a different previous element is deselected.
    /// </summary>
    public void ChangeCategory(RankingSubCategoryElt elt)
    {
      if (PageRanking.curCategory.curSub != elt)
      {
        if (PageRanking.curCategory.curSub != null)
          PageRanking.curCategory.curSub.OffSelectCategory();
      }

      PageRanking.curCategory.curSub = elt;
      PageRanking.curCategory.curSub.OnSelectCategory();
    }

    /// <summary>
    /// Clears isMainChanged on any leaf selection, even a repeat. A repeated leaf then returns
    /// before the title is set.
    /// </summary>
    public void ChangeCategory(RankingCategoryElt elt)
    {
      if (isMainChanged)
        isMainChanged = false;

      if (PageRanking.curCategory.curElt == elt)
        return;

      // The title lookup expects the ranking dictionary to hold an entry for the leaf's category,
      // because the result of GetRankingInfo is used without a null check.
      PageRanking.curCategory.curElt = elt;

      // 현재 랭킹 이름 변경
      if (PageRanking.obj != null)
        PageRanking.obj.SetRankingListTitle(Info.Ranking.GetRankingInfo(elt.GetCategory).m_strName);
    }
  }

  /// <summary>
  /// Ranks are shown ten at a time between rank 1 and rank 100, and these constants bound the
  /// start_idx to end_idx window.
  /// </summary>
  private const int START_COUNT = 1;
  private const int LAST_COUNT = 100;
  private const int MAX_LIST_COUNT = 10;

  public ScrollRect srCateogry;
  public ScrollRect srRanking;

  public RectTransform rtCategoryList;
  public RectTransform rtRankingList;

  public Text txtPage;

  public GameObject objNoResult;		// 결과가 없는 경우
  public GameObject objPrevArrow;    // 이전 페이지 이동 화살표 버튼
  public GameObject objNextArrow;    // 다음 페이지 이동 화살표 버튼

  // 랭킹 리스트 타이틀 변경
  public Text txtListTitle;

  /// <summary>
  /// Height of the category column with no entry expanded; SetListSize adds the expanded height on
  /// top of it.
  /// </summary>
  float originRectHeight;
  /// <summary>
  /// Top padding used by SetListSize; SetMainCategory uses a local of the same value.
  /// </summary>
  float startPosY = 5F;

  /// <summary>
  /// Inclusive rank window compared with the dictionary keys, for example 11 and 20 on the second
  /// page.
  /// </summary>
  int start_idx;
  int end_idx;

  List<RankingMainCategoryElt> listMainElt = new List<RankingMainCategoryElt>();

  public static RankingCategory curCategory = new RankingCategory();

  Dictionary<int, JClass.JAccountRankingInfo> dictAccountRankingInfo = new Dictionary<int, JClass.JAccountRankingInfo>();
  List<RankingListElt> listRankingElt = new List<RankingListElt>();

  public static bool categoryAni = false;

  /// <summary>
  /// Shared by all instances and created by GetCategoryList; Hide only deactivates it.
  /// </summary>
  static GameObject objCategoryList;

  #region INHERITED_MEMBERS
  void OnEnable()
  {
    obj = this;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    if (obj == this)
      obj = null;
  }

  protected override void Awake()
  {
    base.Awake();

    start_idx = START_COUNT;
    end_idx = MAX_LIST_COUNT;
  }

  public override void Hide(bool destroy)
  {
    base.Hide(destroy);

    if (objCategoryList != null)
      objCategoryList.SetActive(false);
  }

  protected override void Start()
  {
    base.Start();

    // SetMainCategory also selects the first main entry, and RefreshIndexPage then shows the
    // arrows and page label for the starting 1-10 window.
    SetMainCategory();
    RefreshIndexPage();
  }
  #endregion
  
  // 컨텐츠 가이드 데이터 기준으로 Main category를 설정한다
  void SetMainCategory()
  {
    // 컨텐츠 오픈에 대한 처리
    List<JDict.DictRankingMainCategory> listDictCategoryElt = new List<JDict.DictRankingMainCategory>();

    // A main category is listed only if at least one child ranking has an open content type; the
    // inner loop stops at the first open child.
    foreach (KeyValuePair<byte, JDict.DictRankingMainCategory> dict in Info.Ranking.m_dictRankingMain)
    {
      bool isExistMemberContent = false;
      
      // 1뎁스의 하위 랭킹 정보의 컨텐츠 타입을 체크한다
      // 하위 랭킹 중 하나라도 열려있는 경우에는 왼쪽 카테고리의 1뎁스를 표현한다
      for (int i = 0; i < dict.Value.m_listChildRankingInfo.Count; i++)
      {
        JClass.ELimitContentType type = (JClass.ELimitContentType)dict.Value.m_listChildRankingInfo[i].m_byLimitContentType;
        isExistMemberContent = Info.IsOnContent(type);

        if (isExistMemberContent == true)
          break;
      }

      // 1뎁스에 해당하는 하위 랭킹이 하나도 열려있지 않은 경우에는 노출하지 않는다
      if (isExistMemberContent == false)
        continue;

      // 랭킹 센터 메뉴만 상위로 노출
      if (dict.Value.m_byMainCategoryType == 9)
        listDictCategoryElt.Insert(0, dict.Value);
      else
        listDictCategoryElt.Add(dict.Value);
    }

    float totalSize = 0F;
    int cnt = 0;
    float startPosY = 5F;

    for (int i = 0; i < listDictCategoryElt.Count; i++)
    {
      GameObject obj = GameObject.Instantiate(UIContainer.single.Get("RankingMainCategoryElt"));

      RectTransform trans = obj.GetComponent<RectTransform>();
      trans.SetParent(rtCategoryList);
      UtilSys.JUtil.InitTransform(trans);

      RankingMainCategoryElt script = ((Component)trans).GetComponent<RankingMainCategoryElt>();
      script.SetCategory(listDictCategoryElt[i]);
      listMainElt.Add(script);

      // Entries stack downward from 5 units below the top. With rows 40 high, the third entry (cnt
      // 2) sits at -5 - 80 = -85.
      float posY = -startPosY - cnt * trans.rect.height;
      trans.anchoredPosition = new Vector2(0, posY);

      totalSize += trans.rect.height;
      cnt++;
    }

    // Padding is counted at both top and bottom, so three 40-high entries give 5*2 + 120 = 130.
    originRectHeight = startPosY * 2F + totalSize;
    rtCategoryList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, originRectHeight);

    if (listMainElt.Count <= 0)
      return;
    
    // With no open categories nothing is selected, so no ranking list is requested through a
    // selection.
    listMainElt[0].OnSelect();
  }
  
  /// <summary>
  /// Makes room for an expanded category by pushing every main entry after the selected one down by
  /// size and growing the column by the same amount. pos is found inside the loop, so entries up to
  /// and including the selected one are skipped. With no selection nothing moves, but the height
  /// still grows.
  /// </summary>
  public void SetListSize(float size)
  {
    int pos = -1;

    for (int i = 0; i < listMainElt.Count; i++)
    {
      if (curCategory.curMain == listMainElt[i])
        pos = i;

      if (pos == -1 || pos >= i)
        continue;

      RectTransform originTrans = ((Component)listMainElt[i]).GetComponent<RectTransform>();
      // Example: with 40-high entries, size 120 and the selection at index 1, entry 2 moves to -5
      // - 80 - 120 = -205.
      float posY = -this.startPosY - i * originTrans.rect.height - size;
      originTrans.anchoredPosition = new Vector2(0, posY);
    }

    rtCategoryList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, originRectHeight + size);
    // Scrolls so the selected entry's share of the list is shown. With a single entry or no
    // selection the scroll position is left as it is.
    if (pos >= 0 && listMainElt.Count > 1)
      srCateogry.verticalNormalizedPosition = 1F - ((float)pos / (float)(listMainElt.Count - 1));
  }

  // 서버에서 요청한 정보를 셋팅한다
  public void SetRanking(Dictionary<int, JClass.JAccountRankingInfo> rankingInfo)
  {
    // The cleared dictionary is then replaced by the caller's own dictionary object, so the page
    // holds the caller's reference from here on.
    dictAccountRankingInfo.Clear();
    // New ranking data always starts back at ranks 1 to 10.
    start_idx = START_COUNT;
    end_idx = MAX_LIST_COUNT;

    dictAccountRankingInfo = rankingInfo;
    RefreshRankingList();
  }
  
  // 현재 페이지에서 노출 되어야 하는 랭킹 리스트를 보여준다
  public void RefreshRankingList()
  {
    // 현재 보여지고 있는 랭킹리스트 제거하기
    if (listRankingElt.Count > 0)
    {
      for (int i = 0; i < listRankingElt.Count; i++)
      {
        Destroy(listRankingElt[i].gameObject);
      }

      listRankingElt.Clear();
    }

    float totalSize = 0F;
    float startPosY = 0F;
    int cnt = 0;

    // Keys are ranks. The loop stops at the first key above end_idx, so it expects the dictionary
    // to enumerate keys in ascending order.
    foreach (KeyValuePair<int, JClass.JAccountRankingInfo> dict in dictAccountRankingInfo)
    {
      if (end_idx < dict.Key)
        break;

      if (start_idx > dict.Key)
        continue;

      GameObject obj = GameObject.Instantiate(UIContainer.single.Get("RankingListElt"));

      RectTransform trans = obj.GetComponent<RectTransform>();
      trans.SetParent(rtRankingList);
      UtilSys.JUtil.InitTransform(trans);

      RankingListElt script = ((Component)trans).GetComponent<RankingListElt>();
      // A leaf category must be selected, because curElt is dereferenced for every row built.
      script.SetRankingInfo(curCategory.curElt.GetCategory, dict.Value);
      listRankingElt.Add(script);

      float posY = -startPosY - cnt * trans.rect.height;
      trans.anchoredPosition = new Vector2(0, posY);

      totalSize += trans.rect.height;
      cnt++;
    }

    // The no-result marker shows when no key falls inside the current window.
    objNoResult.SetActive(cnt == 0);

    RefreshIndexPage();

    // The local startPosY is zero here, so the content height equals the summed row heights.
    rtRankingList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, startPosY + totalSize);
    // Scrolls back to the top after each rebuild.
    srRanking.verticalNormalizedPosition = 1F;
  }

  /// <summary>
  /// Moves the window by ten ranks and rebuilds. A window that would start below 1 or end past 100
  /// is rejected; for example, from 91-100, next would give 101-110 and is ignored. Nothing happens
  /// when there is no ranking data.
  /// </summary>
  public void NextPage(bool isNext)
  {
    if (dictAccountRankingInfo.Count <= 0)
      return;

    int start = start_idx;
    int end = end_idx;

    if (isNext)
    {
      start += MAX_LIST_COUNT;
      end += MAX_LIST_COUNT;
    }
    else
    {
      start -= MAX_LIST_COUNT;
      end -= MAX_LIST_COUNT;
    }

    if (start <= 0)
      return;
    
    if (end > LAST_COUNT)
      return;
    
    start_idx = start;
    end_idx = end;

    RefreshRankingList();
  }

  /// <summary>
  /// Returns the single shared list object, destroying and recreating it when a different prefab
  /// name is asked for. The object is renamed to the prefab name so later calls can compare names.
  /// </summary>
  public static GameObject GetCategoryList(string prefabName = "RankingCategoryList")
  {
    if (objCategoryList != null && objCategoryList.name != prefabName)
    {
      Destroy(objCategoryList);
      objCategoryList = null;
    }

    if (objCategoryList == null)
    {
      objCategoryList = GameObject.Instantiate(UIContainer.single.Get(prefabName));
      objCategoryList.name = prefabName;
    }

    return objCategoryList;
  }

  #region BUTTON_EVENT
  public void OpenDailyRankingReward()
  {
    PageMgr.Add("PopupRankingReward");
  }
  #endregion

  // 현재 페이지를 표현한다
  private void RefreshIndexPage()
  {
    // 시작 인덱스가 1이 아닌 경우 이전 버튼을 표현한다
    objPrevArrow.SetActive(start_idx == 1 ? false : true);

    // 마지막 인덱스가 LAST_COUNT가 아닌 경우 다음 버튼을 표현한다(총 100개 이므로)
    objNextArrow.SetActive(end_idx == LAST_COUNT ? false : true);

    // Both ends use the same UI0474 format, so the second page shows 11 and 20.
    txtPage.text = (STR.Get("UI0474", start_idx.ToString()) + " - " + STR.Get("UI0474", end_idx.ToString()));
  }

  // 현재 보여지는 랭킹 리스트의 타이틀을 변경한다 
  public void SetRankingListTitle(string title)
  {
    txtListTitle.text = title;
  }
}
