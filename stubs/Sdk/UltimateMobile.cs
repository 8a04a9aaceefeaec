// Stand-in for Stan's Assets Ultimate Mobile plugin (UM_*): no game service is connected; the settings hold no store prices.
using System;
using UnityEngine;

public class UM_InAppProductTemplate
{
	public string id = string.Empty;
}

public class UM_InAppProduct
{
	public UM_InAppProductTemplate template = new UM_InAppProductTemplate();

	/// <summary>No store has answered with a price: empty code, price 0.</summary>
	public string CurrencyCode
	{
		get { return string.Empty; }
	}

	public double ActualPriceValue
	{
		get { return 0.0; }
	}
}

public class UltimateMobileSettings
{
	static UltimateMobileSettings s_instance;

	public static UltimateMobileSettings Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new UltimateMobileSettings();
			return s_instance;
		}
	}

	/// <summary>The product by id, with no price known (the store was never reached).</summary>
	public UM_InAppProduct GetProductById(string id)
	{
		UM_InAppProduct product = new UM_InAppProduct();
		product.template.id = id;
		return product;
	}
}

/// <summary>Game services (achievements, leaderboards): never connected on this host.</summary>
public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
	public bool IsConnected
	{
		get { return false; }
	}

	public float GetAchievementProgress(string id, bool isInternal)
	{
		return 0f;
	}

	public void UnlockAchievement(string id, bool isInternal) { }
	public void RevealAchievement(string id, bool isInternal) { }
	public void IncrementAchievement(string id, float percentages, bool isInternal) { }
	public void SubmitScore(string leaderboardId, long score, bool isInternal) { }
}
