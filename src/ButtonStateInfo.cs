/*
 * Stores a button state and stamps the real time of every assignment, so elpased gives seconds
 * since the last set, ignoring time scale.
 */
using UnityEngine;
using JUtil = UtilSys.JUtil;

public class ButtonStateInfo
{
	private UnitBattle.ButtonState m_state = UnitBattle.ButtonState.None;
	private float m_timeStateChange;

	public ButtonStateInfo()
	{
	}
	public UnitBattle.ButtonState state
	{
		get { return m_state; }
		set {
			m_state = value;
			m_timeStateChange = Time.realtimeSinceStartup;
		}
	}
	public float elpased
	{
		get { return Time.realtimeSinceStartup - m_timeStateChange; }
	}
}
