// Stand-in for the ONE store in-app billing bridge (IapManager): the store sells nothing here, every payment is answered unpaid.
using UnityEngine;

public class IapManager
{
	static IapManager s_obj;

	public static IapManager Obj
	{
		get
		{
			if (s_obj == null)
				s_obj = new IapManager();
			return s_obj;
		}
	}

	public delegate void PaymentResultDelegate(string productID, string payload, bool paid);

	/// <summary>Where the store's answer to RequestPaymenet goes; every answer is unpaid.</summary>
	public static event PaymentResultDelegate PaymentResult;

	public void RequestPaymenet(string productID, string payload)
	{
		Debug.Log("[IapManager] RequestPaymenet " + productID + " -> unpaid");
		if (PaymentResult != null)
			PaymentResult(productID, payload, false);
	}
}
