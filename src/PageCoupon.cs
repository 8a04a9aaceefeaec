/*
 * Sends a typed coupon code to the server and shows a system message for empty input or server
 * errors. The last sent code and its error text are remembered, so resubmitting the same code
 * repeats the stored message without a new request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageCoupon : PageTiny
{
	public static PageCoupon	obj;

	InputField					input;

	string						lastSend = string.Empty;
	string						lastErrorMsg = string.Empty;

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

	protected override void Awake()
	{
		base.Awake();

		input = Any.CHILD<InputField>(transform, "Board/Input");
	}
	#endregion

	public void AcceptCouponNumber()
	{
		if (string.IsNullOrEmpty(input.text))
		{
			PageMgr.AddSystemMessage("UI0979", string.Empty, string.Empty, string.Empty);
			return;
		}

		// An identical resend shows lastErrorMsg, which stays empty until ErrorMessage has run.
		if (lastSend == input.text)
		{
			PageMgr.AddSystemMessage(lastErrorMsg, string.Empty, string.Empty, string.Empty);
			return;
		}

		FenviDex.JNetClient.Obj.CouponEnter_REQ(input.text);
		lastSend = input.text;
	}

	/// <summary>
	/// The error enum's name is used as the string table key.
	/// </summary>
	public void ErrorMessage(JEvtSys.JError error)
	{
		lastErrorMsg = STR.Get(error.ToString());
		PageMgr.AddSystemMessage(lastErrorMsg, string.Empty, string.Empty, string.Empty);
	}
}
