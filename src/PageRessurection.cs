/*
 * Shows the revive offer after the player dies and sends a boss-raid revive request paid in
 * cubics. Awake hides the attack and move controls and disables both buttons. Start shows the
 * cubic cost for the current revive count, desaturates the world, enables the buttons after a
 * delay and adds a countdown. wait_ACK blocks repeat requests, and OnDestroy restores the controls
 * and, when no battle title page exists, the world color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UtilSys;

public class PageRessurection : PageTiny
{
  public static PageRessurection obj;

  public Text description;
  public Text curCubic;
  public Button btnOK;
  public Button btnExit;

  public bool wait_ACK = false;

  /// <summary>
  /// Count handed to the CountDown object created in _start_raid_die_count_down.
  /// </summary>
  int MAX_RAID_DIE_COUNT_DOWN = 10;

  #region INHERITED_MEMBERS
  void OnEnable()
  {
    obj = this;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    if (PagePlayAtk.obj)
    {
      PagePlayAtk.obj.ShowAtkBtn(true);
      PagePlayAtk.obj.trMoving.gameObject.SetActive(true);
    }

    if (obj == this)
      obj = null;

    // Saturation is stopped only when no battle title page is showing.
    if (World.single && World.single.saturation && PageBattleTitle.obj == null)
      World.single.saturation.Stop();

    Debug.Log("OnDestroy" + (PageBattleTitle.obj == null).ToString());
  }

  protected override void Awake()
  {
    base.Awake();

    if (PagePlayAtk.obj)
    {
      PagePlayAtk.obj.ShowAtkBtn(false);
      PagePlayAtk.obj.trMoving.gameObject.SetActive(false);
    }

    // Both buttons start inert, including their press effect, so an early tap cannot revive or
    // exit.
    btnOK.enabled = false;
    btnOK.GetComponent<ButtonEffect>().enabled = false;

    btnExit.enabled = false;
    btnExit.GetComponent<ButtonEffect>().enabled = false;

    wait_ACK = false;
  }

  protected override void Start()
  {
    base.Start();

    // Without account info the revive count stays 0, so the cost of a first revive is shown.
    short revial_counting = 0;
    if(Info.jAccountInfo != null)
      revial_counting = World.single.GetRessurectionCounting( World.single.DBIdx, Info.jAccountInfo.m_nAccountUID);

    int cubic = Info.Statics.GetRevivalCubic(revial_counting);

    description.text = STR.Get("UI1214", cubic.ToString());

    if (Info.jAccountInfo != null)
    {
      curCubic.text = "X " + Info.jAccountInfo.m_nCubic.ToString();

      // The OK button is disabled when the player holds fewer cubics than the cost.
      if (Info.jAccountInfo.m_nCubic < cubic)
        Info.SetButtonDisable(btnOK);
    }

    if (World.single && World.single.saturation)
    {
      World.single.saturation.StartSaturation(999F, true, 1F);
    }

    StartCoroutine(_DelayEnableButtons());

    _start_raid_die_count_down();
  }

  System.Collections.IEnumerator _DelayEnableButtons()
  {
    // 레이드이고, 부활 스톤이라면...
    float delay_time = 1F;
    // Auto raid revival lengthens the delay from one second to three.
    if (World.single && World.single.is_auto_raid_revial == true)
      delay_time += 2F;

    yield return new WaitForSeconds(delay_time);

    btnOK.enabled = true;
    btnOK.GetComponent<ButtonEffect>().enabled = true;

    btnExit.enabled = true;
    btnExit.GetComponent<ButtonEffect>().enabled = true;
  }

  void _start_raid_die_count_down()
  {
    GameObject obj = GameObject.Instantiate(UIContainer.single.Get("CountDown"));
    RectTransform rtrans = ((RectTransform)obj.transform);
    rtrans.SetParent(this.transform);
    UtilSys.JUtil.InitTransform(rtrans);

    CountDown countScript = obj.GetComponent<CountDown>();
    countScript.SetCount(MAX_RAID_DIE_COUNT_DOWN, STR.Get("UI1466"), false);
  }
  #endregion

  #region BUTTON_EVENT
  public void Ressurection()
  {
    // Ignores taps while a revive request is pending; wait_ACK is set false only in Awake.
    if (wait_ACK)
      return;

    // 큐빅 개수를 확인한다
    if (Info.jAccountInfo != null)
    {
      // The cost is read again at tap time rather than reused from Start.
      short revial_counting = World.single.GetRessurectionCounting(World.single.DBIdx, Info.jAccountInfo.m_nAccountUID);
      if (Info.jAccountInfo.m_nCubic < Info.Statics.GetRevivalCubic(revial_counting))
      {
        // 큐빅 개수 부족
        PageMgr.AddSystemMessage(STR.Get("UI0179"));
        return;
      }
    }

    // Without a boss client nothing is sent, and wait_ACK stays false.
    if (FenviDex.JBossClient.Obj != null)
    {
      wait_ACK = true;
      FenviDex.JBossClient.Obj.BossRaidRevial_REQ();
    }
  }
  #endregion

  void Update()
  {
    // Checked only while the OK button is enabled, which disables it once five seconds or less of
    // play time remain.
    if (btnOK.enabled)
    {
      if (PagePlay.obj && PagePlay.obj.GetRemainTime() <= 5.0f)
      {
        Info.SetButtonDisable(btnOK);
      }
    }
  }
}
