/*
 * Runs an automatic search loop that looks for a mine to rob until one meets the player's gold,
 * experience or battle-score targets. Start checks gold and candles, shows the targets, then
 * starts _search_target, which opens the rob info popup if needed and sends a search request. The
 * result comes back through RobSearchResult, whose coroutine either starts the rob or runs
 * _search_target again. Every stop in this class goes through GatherAutoCancel, which turns auto
 * mode off, stops coroutines, closes the popup and this page, and shows a message on the mine
 * page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PageResearchMineAuto : Page
{
  /// <summary>
  /// m_nResearchCnt counts search requests sent. A result is rejected once the count exceeds 15, so
  /// the sixteenth result ends the loop.
  /// </summary>
  private const int LIMIT_SEARCH_COUNT = 15;
  public static PageResearchMineAuto obj;

  private int m_nResearchCnt = 0;

  public TextFit m_txtGoldVal;
  public TextFit m_txtExpVal;

  public TextFit m_txtBattleScoreVal;

  public Image m_imgGold;
  public Image m_imgExp;

  Coroutine researchCoroutine = null;

  #region INGERITED_FUNCTION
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

  protected override void Start()
  {
    base.Start();

    if (Info.jAccountInfo.m_nGold < Info.Mine.GetSearchCost((byte)Info.accountLv))
    {
      GatherAutoCancel("eFRET_MONEY_NOT_ENOUGH");
      return ;
    }

    // At least two candles are needed to begin.
    if (Info.jAccountInfo.m_sCandleCnt < 2)
    {
      GatherAutoCancel("UI1606", true);
      return;
    }

    if (Info.mineRobAutoInfo.m_bGold == true)
    {
      m_txtGoldVal.SetText(STR.Get("UI1602", Info.mineRobAutoInfo.m_nSearchGold.ToString()));
    }
    else
    {
      m_txtGoldVal.SetText(STR.Get("UI1609"));
    }

    // Disabled targets show their icon and label in gray.
    m_imgGold.color = Info.mineRobAutoInfo.m_bGold == true ? Color.white : Color.gray;
    m_txtGoldVal.SetColor(m_imgGold.color);


    if (Info.mineRobAutoInfo.m_bExp == true)
    {
      m_txtExpVal.SetText(STR.Get("UI1602", Info.mineRobAutoInfo.m_nSearchExp.ToString()));
    }
    else
    {
      m_txtExpVal.SetText(STR.Get("UI1609"));
    }

    m_imgExp.color = Info.mineRobAutoInfo.m_bExp == true ? Color.white : Color.gray;
    m_txtExpVal.SetColor(m_imgExp.color);

    if (Info.mineRobAutoInfo.m_bBattleScore == true)
    {
      m_txtBattleScoreVal.SetText(STR.Get("UI1670", Info.mineRobAutoInfo.m_nSearchBattleScore.ToString()));
    }
    else
    {
      m_txtBattleScoreVal.SetText(STR.Get("UI1677"));
    }

    m_txtBattleScoreVal.SetColor(Info.mineRobAutoInfo.m_bBattleScore == true ? Color.white : Color.gray);

    StartCoroutine(_search_target());
  }

  /// <summary>
  /// Makes the page active again once no waiting or loading page exists.
  /// </summary>
  public override void UpdateFocus()
  {
    base.UpdateFocus();

    if (PageWaiting.obj == null &&
        PageLoading.obj == null &&
        this.gameObject.activeSelf == false)
    {
      gameObject.SetActive(true);
    }
  }
  #endregion

  #region BUTTON
  public void OnGatherAutoCancel()
  {
    GatherAutoCancel("UI1604", true);
  }

  #endregion

  private void GatherAutoCancel(string str, bool addResult = false)
  {
    Info.mineRobAutoInfo.m_bAuto = false;

    // Stops both the search and result coroutines, so no further request is sent after cancelling.
    StopAllCoroutines();

    if ((bool)PageGatherRobInfo.obj)
      PageMgr.RemoveTop(PageGatherRobInfo.obj);
    
    // With addResult, the key is translated first and the try and success counts are added on a
    // new line. Otherwise the string goes to the message box as given.
    if (addResult == true)
    {
      str = STR.Get(str);
      str = str + "\n" + STR.Get("UI1671", Info.mineRobAutoInfo.m_sTryCount.ToString(), Info.mineRobAutoInfo.m_sSuccessCount.ToString());
    }
    // The dwarven mine page must exist, because its obj is used without a check.
    PageDwarvenMine.obj.GatherAutoMsgBox(str);

    PageMgr.RemoveTop(this);

    Info.Vibrate();
  }
  
  IEnumerator _search_target()
  {
    // Gold is checked again before every search, because each search costs gold that depends on
    // the account level.
    if (Info.jAccountInfo.m_nGold < Info.Mine.GetSearchCost((byte)Info.accountLv))
    {
      GatherAutoCancel("eFRET_MONEY_NOT_ENOUGH");
      yield break;
    }

    if (PageGatherRobInfo.obj == null)
    {
      // Waits half a second before opening the popup, then another half second before each
      // request.
      yield return new WaitForSeconds(0.5F);
      // 조작 UI 뛰우기
      PageMgr.Add("PopupGatherRobInfo");
    }

    yield return new WaitForSeconds(0.5F);

    m_nResearchCnt++;
    
    // 광산 검색 요청
    FenviDex.JNetClient.Obj.MineRobSearch_REQ();
  }

  public void RobSearchResult(JClass.JMineGatherInfo info)
  {
    // Only one result coroutine runs at a time; a new result replaces one that is still waiting.
    if (researchCoroutine != null)
    {
      StopCoroutine(researchCoroutine);
      researchCoroutine = null;
    }

    researchCoroutine = StartCoroutine(_research_target(info));
  }

  IEnumerator _research_target(JClass.JMineGatherInfo info)
  {
    if (m_nResearchCnt > LIMIT_SEARCH_COUNT)
    {
      GatherAutoCancel("UI1605", true);
      yield break;
    }

    // After a 1.5-second pause, the find's points are scaled by the rob rate and rounded up. For
    // example, 1000 points at rate 0.15 give 150, which must reach the gold or exp target.
    yield return new WaitForSeconds(1.5F);

    // 찾은 광산이 목표이면 이것을 따라한다

    int resultValue = Mathf.CeilToInt((info.m_nGetPoint * Info.Statics.m_fMineRobRate));

    // Passes when the battle-score filter is off, or when the target's total score is at most the
    // set limit.
    bool checkBattleScore = (Info.mineRobAutoInfo.m_bBattleScore == false || Info.mineRobAutoInfo.m_nSearchBattleScore >= info.m_nTotalBattleScore);

    // Type 0 is checked against the gold target and type 1 against the exp target. Any other type
    // never matches, so the search continues.
    if ((info.m_byType == 0 && Info.mineRobAutoInfo.m_bGold == true && Info.mineRobAutoInfo.m_nSearchGold <= resultValue && checkBattleScore) ||
        (info.m_byType == 1 && Info.mineRobAutoInfo.m_bExp == true && Info.mineRobAutoInfo.m_nSearchExp <= resultValue && checkBattleScore))
    {
      FenviDex.JNetClient.Obj.MineRobStart_REQ();
    }
    else
    {
      // 계속 찾는다
      StartCoroutine(_search_target());
    }
  }
}
