/*
 * Drives an automatic run of consecutive gacha ticket uses. Each refresh shows the remaining
 * count, waits one second, then asks PageDimension for the next purchase. The run ends with a
 * summary message box once the target count is reached or the player cancels. Progress is read
 * from the shared Info.continuousUseItem, whose m_bAuto flag is cleared when the run ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using JDict;
using JClass;

public class PageContinuousUsing : Page
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only while it still points at this instance, so a
	/// newer page's reference survives an older one being destroyed.
	/// </summary>
	public static PageContinuousUsing	obj;

	public GameObject		m_objRollFire;

	public Text				m_txtUseCount;

	Coroutine				routine;

	#region Unity Methods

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

		RefreshContinuousRoutine();
	}

	/// <summary>
	/// Stops any pending wait first so at most one purchase is ever scheduled. Example: m_nCount 10
	/// and m_nCurCount 3 shows 7 remaining, while equal counts end the run with the UI2151 summary
	/// instead.
	/// </summary>
	public void RefreshContinuousRoutine()
	{
		if (routine != null)
		{
			StopCoroutine(routine);
			routine = null;
		}

		if (Info.continuousUseItem.m_nCount == Info.continuousUseItem.m_nCurCount)
		{
			UseCancel(STR.Get("UI2151"));
			return;
		}

		m_objRollFire.SetActive(true);
		m_txtUseCount.text = STR.Get("UI2152", (Info.continuousUseItem.m_nCount - Info.continuousUseItem.m_nCurCount).ToString());

		routine = StartCoroutine(GachaTicket());
	}

	public IEnumerator GachaTicket()
	{
		yield return new WaitForSeconds(1f);

		// PageDimension.obj must exist at this point; the consume item type is mapped to a gacha
		// dimension type and narrowed to a byte for the call.
		PageDimension.obj.DimensionPurchase((byte)Info.GetGachaDimensionType(Info.continuousUseItem.m_byConsumeItemType));
	}

	public override void UpdateFocus()										// Virtual
	{
		base.UpdateFocus();

		if (PageWaiting.obj == null || PageLoading.obj == null)
		{
			if (base.gameObject.activeSelf == false)
				base.gameObject.SetActive(true);
		}
	}
	#endregion

	public void OnCancel()
	{
		UseCancel(STR.Get("UI2153"));
	}

	/// <summary>
	/// callInCoroutine lets a caller skip StopCoroutine. Example summary: cur 8 with free 2 lists 8
	/// uses, 6 of the item and a second UI2150 entry of 2 under the UI0727 label.
	/// </summary>
	void UseCancel(string str, bool callInCoroutine = false)
	{
		if (routine != null && !callInCoroutine)
			StopCoroutine(routine);

		Info.continuousUseItem.m_bAuto = false;

		JDictConsumeItemInfo jCurItem = Info.ConsumeItem.GetConsumeItem(Info.continuousUseItem.m_sConsumeItemID);

		string strMessage = str + "\n";
		strMessage += STR.Get("UI2149", Info.continuousUseItem.m_nCurCount.ToString()) + "\n";
		strMessage += "<color=#acccff>(" + STR.Get("UI2150", jCurItem.m_strName, (Info.continuousUseItem.m_nCurCount - Info.continuousUseItem.m_nfreeCount).ToString());

		if (Info.continuousUseItem.m_nfreeCount > 0)
			strMessage += ", " + STR.Get("UI2150", STR.Get("UI0727"), Info.continuousUseItem.m_nfreeCount.ToString());

		strMessage += ")</color>";

		PageMsgBox page = PageMgr.AddMsgBox();
		page.SetTitle("UI0116");
		page.SetText(strMessage);
		page.SetBtnYes("UI0003", "finish_continuous_using");

		Info.Vibrate();

		// The message box is queued before this page is removed, so the summary outlives the page.
		PageMgr.RemoveTop(this);
	}
}
