/*
 * Lets the player choose how many of one owned random box to open, then sends that count to the
 * server. SetRandomBoxID stores the box's unique id and calls RefreshUI. RefreshUI looks the box
 * up in the account's consume-item dictionary, fills the icon slot and name, and caps the gauge at
 * the owned amount. Moving the gauge updates the use-count label through OnScrValueChange.
 * OnOpenRandomBox looks the box up again and requests opening with the gauge's current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageRandomBoxUse : PageTiny
{
  public static PageRandomBoxUse obj;

  private DynamicSlot slot;

  public Text txtName;
  public Text txtAmount;
  public Text txtUseCount;

  public GaugeScrollBar scrUseCount;

  /// <summary>
  /// Stays -1 until SetRandomBoxID is called, and OnOpenRandomBox refuses any value of zero or
  /// below.
  /// </summary>
  private long m_randomBoxUID = -1L;
  private int m_curAmount = 1;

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

    slot = Any.CHILD<DynamicSlot>(transform, "Board/ItemInfo/Icon");
    slot.SetBtnEnable(false);
    
    // Hooked here so every gauge move reaches OnScrValueChange. The float it passes is ignored,
    // and the integer value is read back from the gauge.
    scrUseCount.callbackValueChange = OnScrValueChange;
  }

  protected override void Start()
  {
    base.Start();
  }
  #endregion

  public void SetRandomBoxID(long uid)
  {
    m_randomBoxUID = uid;
    RefreshUI();
  }

  public void RefreshUI()
  {
    JClass.JConsumeItemInfo itemInfo;

    if (Info.jAccountInfo.m_dictComsumeItem.TryGetValue(m_randomBoxUID, out itemInfo))
    {
      m_curAmount = itemInfo.m_nConsumeItemCnt;

      JDict.JDictConsumeItemInfo dictItem = Info.ConsumeItem.GetConsumeItem(itemInfo.m_sConsumeItemID);

      if (dictItem != null)
      {
        slot.SetConsumeItemID(itemInfo.m_sConsumeItemID);
        TooltipCreator.Add(slot, false);

        txtName.text = dictItem.m_strName;
      }
    }
    else
    {
      // When the box is not found, the amount label shows 0 and the gauge maximum becomes 0, while
      // the name and icon keep whatever they showed before.
      m_curAmount = 0;
    }

    txtAmount.text = STR.Get("UI0035", m_curAmount.ToString());
    scrUseCount.SetScrollMaxValue(m_curAmount);
  }

  public void OnScrValueChange(float val)
  {
    int count = scrUseCount.GetScrollValue();
    txtUseCount.text = STR.Get("UI1315", count.ToString());
  }

  #region BUTTON_EVENT
  public void OnOpenRandomBox()
  {
    if (m_randomBoxUID <= 0)
    {
      Debug.LogError("Invalid randomBoxUID - " + m_randomBoxUID.ToString());
      return;
    }

    if (scrUseCount == null)
    {
      Debug.LogError("Invalid use Count - scrUseCount is null!");
      return;
    }

    JClass.JConsumeItemInfo itemInfo;

    if (!Info.jAccountInfo.m_dictComsumeItem.TryGetValue(m_randomBoxUID, out itemInfo))
      return;

    FenviDex.JNetClient.Obj.RandomBoxUse_REQ(itemInfo.m_sConsumeItemID, scrUseCount.GetScrollValue());
  }
  #endregion
}
