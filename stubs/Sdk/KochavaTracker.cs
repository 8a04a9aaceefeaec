// Stand-in for the Kochava attribution tracker (KochavaTracker): records nothing; events are only logged.
using System;

public static class KochavaTracker
{
	static void Log(string text)
	{
		UnityEngine.Debug.Log("[Kochava] " + text);
	}

	public static void CreateNick() { Log("CreateNick"); }
	public static void TutorialComplete() { Log("TutorialComplete"); }
	public static void VIPLevel(int level) { Log("VIPLevel " + level); }
	public static void LevelUp(int level) { Log("LevelUp " + level); }
	public static void Purchase(double price, string currency, string productID, string transactionID) { Log("Purchase " + productID + " " + price + " " + currency + " " + transactionID); }
	public static void BuyLenus() { Log("BuyLenus"); }
	public static void BuyGogi() { Log("BuyGogi"); }
	public static void BuyGold() { Log("BuyGold"); }
	public static void CubicGacha() { Log("CubicGacha"); }
	public static void PrimiumGacha() { Log("PrimiumGacha"); }
}
