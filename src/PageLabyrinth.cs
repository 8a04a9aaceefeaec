/*
 * Runs the labyrinth selection page. Awake caches the coin label and the three type panels, and
 * Start calls RefreshUI. RefreshUI fills each panel from the type table and progress state and
 * shows the coin count. It then starts a coroutine, either at once or through the loading page's
 * callback. The coroutine waits out reward popups and message boxes, may show a floor-change
 * notice, and reopens the info popup for the labyrinth stored by SetPlayingLbyID. Type buttons
 * pass through _check_valid_type, which either opens the info popup or shows a message box whose
 * give-up choice reaches ExcuteCommand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageLabyrinth : PageMgr {
  /// <summary>
  /// Set in OnEnable and cleared in OnDestroy only while it still points to this instance, so an
  /// older page being destroyed does not clear a newer one.
  /// </summary>
  public static PageLabyrinth obj = null;

  /// <summary>
  /// Panels for types A, B and C in that order, found as children Labyrinth1 to Labyrinth3.
  /// RefreshUI depends on this index-to-type pairing.
  /// </summary>
  Transform[] m_trLbyTypeInfo = new Transform[3];

  void OnEnable() {
    obj = this;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    if(obj == this) {
      obj = null;
    }
  }

  public static void SetPlayingLbyID(short lbyID) {
    m_beforePlayingLbyID = lbyID;
  }
  public static void ResetPlayingLbyID() {
    m_beforePlayingLbyID = -1;
  }
  /// <summary>
  /// -1 means no remembered labyrinth, and _open_last_playType then stops early.
  /// </summary>
  static short m_beforePlayingLbyID = -1;

  /// <summary>
  /// Returns false when account info is not loaded. Otherwise it returns true only if the ID is in
  /// the labyrinth history.
  /// </summary>
  public static bool CheckSweepable(short lbyID) {
    if(Info.jAccountInfo == null) {
      return false;
    }
    return Info.jAccountInfo.m_listLabyHistory.Contains(lbyID);
  }

  private Text textCoin = null;

  protected override void Awake() {
    base.Awake();

    Smart.BeginSearch(this);
    textCoin           = Smart.CHILD<Text>("Board/DCoinTitle/DragonCoin");

    Smart.IN("Board/LabyrinthList");
      for(int i=0; i<3; i++) {
        m_trLbyTypeInfo[i] = Smart.CHILD("Labyrinth" + (i + 1));
      }
    Smart.OUT();
  }

  protected override void Start() {
    base.Start(); 
    RefreshUI();
  }

  public void RefreshUI() {
    _set_lby_type(JDict.ELbyType.eA_Type, m_trLbyTypeInfo[0]);
    _set_lby_type(JDict.ELbyType.eB_Type, m_trLbyTypeInfo[1]);
    _set_lby_type(JDict.ELbyType.eC_Type, m_trLbyTypeInfo[2]);

    RefreshCoin();

    // When a loading page exists, CheckLbyOpen is handed to it as callback_func instead of running
    // now.
    if(PageLoading.obj != null) {
      PageLoading.obj.callback_func = CheckLbyOpen;
    } else {
      CheckLbyOpen();
    }

    // .. 던전 가주 초기화
    Info.curSelectedDunID = -1;

    ContainerSys.MusicContainer.single.Play("defcon");
  }

  public override void ExcuteCommand(string cmd) {
    switch(cmd) {
    case "lby_giveup":
      {
        // Gives up the labyrinth currently in progress (labyrinthProg.lbyID), whichever type
        // button led to the prompt.
        FenviDex.JNetClient.Obj.LabyrinthGiveup_REQ(Info.labyrinthProg.lbyID);
      }
      break;
    }
    // The base handler still runs for every command, including lby_giveup.
    base.ExcuteCommand(cmd);
  }

  private void _set_lby_type(JDict.ELbyType eType, Transform trParent) {
    Smart.BeginSearch(trParent);
      var txtLbyName       = Any.CHILD<Text>(trParent, "Title/Text");
      var txtWeekend       = Smart.CHILD<Text>("Desc"); // NOTE : 재사용함
      var imgLbyType       = Smart.CHILD<RawImage>("RawImage");
      var btn              = trParent.GetComponent<Button>();
      var btnEffect        = trParent.GetComponent<ButtonEffect>();
      var txtProg          = Any.CHILD<Text>(trParent, "Progress");
      var imgStamp         = Any.CHILD<Image>(trParent, "Stamp");
      var imgDisable       = Any.CHILD<Transform>(trParent, "Disable").gameObject;

    JDict.JDictLbyType infoType;
    // If the type has no entry, the name, weekday text and image are hidden and the button is left
    // untouched.
    if(false == Info.Labyrinth.m_dicLbyTypeInfo.TryGetValue(eType, out infoType)) {
      txtLbyName.gameObject.SetActive(false);
      txtWeekend.gameObject.SetActive(false);
      imgLbyType.gameObject.SetActive(false);
      return;
    }

    var isOpened = Info.labyrinthProg.GetEnableType(infoType.m_eLbyType);
    // Types that are not open are drawn at 30% grey.
    var dyingColor = isOpened ? 1.0f : 0.3f;
    imgLbyType.color = new Color(dyingColor, dyingColor, dyingColor, 1.0f);

    if(isOpened) {
      btn.enabled = true;

      // The active type is stamped with UI0079. Another open type with no entries left is stamped
      // red with UI0115, and its button is disabled.
      if(Info.curLbyType == infoType.m_eLbyType) {
        txtProg.text = STR.Get("UI0079");
        txtProg.gameObject.SetActive(true);
        imgStamp.gameObject.SetActive(true);
      } else {
        if(Info.labyrinthProg.GetEnterCnt(infoType.m_eLbyType) <= 0) {
          txtProg.text = STR.Get("UI0115");
          txtProg.gameObject.SetActive(true);
          imgStamp.gameObject.SetActive(true);

          txtProg.color = Color.red;
          imgStamp.color = Color.red;

          btn.enabled = false;
        }
      }
    } else {
      // This branch runs only when isOpened is false, so the disable overlay is always shown here.
      imgDisable.SetActive(!isOpened);
      txtWeekend.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);

      btn.enabled = isOpened;
      btnEffect.enabled = isOpened;
    }

    txtLbyName.text  = infoType.m_strName;
    txtWeekend.text = Info.GetLbyWeekdayString(eType);
  }
  public void SetLbyType_A() {
    _set_lbyType(JDict.ELbyType.eA_Type);
  }
  public void SetLbyType_B() {
    _set_lbyType(JDict.ELbyType.eB_Type);
  }
  public void SetLbyType_C() {
    _set_lbyType(JDict.ELbyType.eC_Type);
  }

  private bool _check_valid_type(JDict.ELbyType eLbyType) {
    // Valid at once when nothing is selected and entries remain. Otherwise the in-progress
    // labyrinth must exist and match the type; for example, with type A in progress, clicking B
    // returns false.
    if(Info.isLbyNotSelected && Info.labyrinthProg.GetEnterCnt(eLbyType) > 0) {
      return true;
    }

    // .... 플레이 중일 떄
    JDict.JDictLabyrinthInfo infoLabyrinth;
    if(false == Info.Labyrinth.m_dicLabyrinthList.TryGetValue(Info.labyrinthProg.lbyID, out infoLabyrinth)) {
      return false;
    }
    if(infoLabyrinth.m_eLbyType != eLbyType) {
      return false;
    }

    // On the last floor with nothing selected, having no entries left also makes the type invalid.
    if(Info.IsLbyLastFloor(Info.labyrinthProg.lbyID) && Info.isLbyNotSelected) {
      if(Info.labyrinthProg.GetEnterCnt(eLbyType) <= 0) {
        return false;
      }
    }

    return true;
  }
  private void _set_lbyType(JDict.ELbyType eLbyType) {
    if(!_check_valid_type(eLbyType)) {
      var msg = PageMgr.AddMsgBox();
      msg.SetTitle("UI0000");

      // With no entries left only a notice is shown. Otherwise the box asks to give up, and Yes
      // sends lby_giveup.
      if(Info.labyrinthProg.GetEnterCnt(eLbyType) <= 0) {
        msg.SetConfirm("UI0113", null);
        return;
      }

      //. 기권하시겠습니까?
      msg.SetText("UI0120");
      msg.SetBtnYes("UI0004", "lby_giveup");
      msg.SetBtnNo("UI0005");
      return;
    }

    PageLabyrinthInfo pageInfo = (PageLabyrinthInfo)PageMgr.Add("PopupLabyrinthInfo");
    pageInfo.SetType(eLbyType);
  }

  private void CheckLbyOpen() {
    StartCoroutine(_open_last_playType());
  }
  private IEnumerator _open_last_playType() {
    //. 보상 팝업이 열려있으면 리턴
    while(null != PageMultipleReward.obj) {
      yield return null;
    }

    // The flag is cleared before the notice opens, so it shows once. If another box is already
    // open, the flag stays set for a later run.
    if(PageMsgBox.obj == null && Info.labyrinthProg.m_IsChangeFloor) {
      Info.labyrinthProg.m_IsChangeFloor = false;

      var msg = PageMgr.AddMsgBox();
      msg.SetTitle("UI0000");
      msg.SetText(STR.Get("UI1785"));
      msg.SetBtnYes("UI0003");
    }

    //. 메시지 박스가 열려 있으면 리턴
    while(PageMsgBox.obj != null) {
      yield return null;
    }

    if(m_beforePlayingLbyID == -1) {
      yield break;
    }

    // Skips reopening when the remembered ID is a last floor and the field progress ID equals
    // lastLbyID.
    if(Info.IsLbyLastFloor(m_beforePlayingLbyID) && Info.lbyFieldProg.m_sLbyID == Info.labyrinthProg.lastLbyID) {
      yield break;
    }

    // 진행중일 떄 페이지가 바로 열림 ㄳㄳ
    JDict.JDictLabyrinthInfo infoLby;
    if(false == Info.Labyrinth.m_dicLabyrinthList.TryGetValue(m_beforePlayingLbyID, out infoLby)) {
      yield break;
    }

    PageLabyrinthInfo page = (PageLabyrinthInfo)PageMgr.Add("PopupLabyrinthInfo");
    page.SetType(infoLby.m_eLbyType);
    yield return null;
  }

  public void RefreshCoin() {
    textCoin.text = Info.jAccountInfo.m_nLabyrinthPoint.ToString();
  }

  public void CallHelpPopup() {
    // PopupHelp reads its content type from Info.byHelpContent, so this value is set before the
    // page is added.
    Info.byHelpContent = (byte)(JDict.EDunHelpType.eLabyrinth);
    PageMgr.Add("PopupHelp");
  }
}
