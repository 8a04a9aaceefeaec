/*
 * Shows the account's current rest points and offers a jump to the rest section of the shop.
 */
using UnityEngine.UI;
using UtilSys;

public class PageRestPoint : PageTiny
{
  public static PageRestPoint obj;

  Text m_textCurrent;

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
    
    // Finds the Block/Current label under Board once in Awake and fills it then, so the value is
    // not refreshed while the page stays open.
    Smart.BeginSearch(this);
    Smart.IN("Board");
    m_textCurrent = Smart.CHILD<Text>("Block/Current");
    Smart.OUT();

    m_textCurrent.text = Info.jAccountInfo.m_nCurRestPoint.ToString();
  }
  #endregion

  public void OnShopButton()
  {
    // Closes this page before opening the shop popup on its rest tab with a blurred background.
    PageMgr.RemoveTop();
    PageShop pageShop = (PageShop)PageMgr.Add("PopupShop");
    pageShop.SetType(JDict.EShopType.eShopRest);
    BackgroundCapture.BlurFading(pageShop);
  }
}
