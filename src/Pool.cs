using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps assets referenced so they stay loaded: InScene until the next scene change
/// (ClearScene), Unlimited until the app restarts (FinalClear).
/// </summary>
public static class Pool
{
	static HashSet<Object> m_setScene = new HashSet<Object>();
	static HashSet<Object> m_setUnlimited = new HashSet<Object>();

	public static void InScene(Object obj)
	{
		if (obj != null)
			m_setScene.Add(obj);
	}

	public static void Unlimited(Object obj)
	{
		if (obj != null)
			m_setUnlimited.Add(obj);
	}

	public static void ClearScene()
	{
		m_setScene.Clear();
	}

	public static void FinalClear()
	{
		m_setScene.Clear();
		m_setUnlimited.Clear();
	}
}
