/*
 * Counts down whole seconds from m_remainSec into a child Text, playing a "count" sound on each
 * change. FuncFinishCountDown runs when zero is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageTinyCountdown : PageTiny {
	private Text 	m_txtCountDown;
	protected float m_timeStartTo;
	protected int	m_remainSec = 5;
	protected bool	m_use = true;

	protected override void Awake() {
		base.Awake();
		m_txtCountDown = Any.CHILD<Text>(transform, "Board/CountDown");
	}

	protected override void Start() {
		base.Start();
		m_txtCountDown.text = m_remainSec.ToString();
		// The extra 0.99 keeps the first shown value for almost a full second: with 5, the
		// deadline is now+5.99 and truncation shows 5 until 0.99 s pass.
		m_timeStartTo = Time.realtimeSinceStartup + m_remainSec + 0.99f;
	}

	virtual protected void FuncFinishCountDown() {
	}

	private void _update_count_down() {
		if (!m_use)
			return;

		// A deadline of 0 or less turns the countdown off.
		if (m_timeStartTo <= 0f)
			return;

		int nSec = (int)Mathf.Max(0f, m_timeStartTo-Time.realtimeSinceStartup);
		// Nothing happens until the truncated second changes.
		if (nSec == m_remainSec)
			return;

		m_remainSec = nSec;

		var sTxt = m_remainSec.ToString();
		if (sTxt != m_txtCountDown.text) {
			ContainerSys.SoundContainer.single.Play("count", 1.0f, false);
			m_txtCountDown.text = sTxt;
		}

		// Runs once, because after that nSec and m_remainSec both stay 0 and the equality check
		// above returns early.
		if (nSec <= 0) {
			this.FuncFinishCountDown();
			return;
		}
	}

	protected void Update() { this._update_count_down(); }
}
