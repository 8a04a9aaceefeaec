/*
 * Sways the prev and next arrows apart and together around their starting x, by up to 10 units,
 * once each time UpdateFocus is called.
 */
using UnityEngine;
using UnityEngine.UI;

// 유닛 선택시 양 옆에 따라다니는 화살표
public class UnitSelectArrow : MonoBehaviour
{
	public RectTransform rtPrev;
	public RectTransform rtNext;

	float m_posPrev;
	float m_posNext;
	float m_rateArrowMove;

	protected void Awake()
	{
		m_posPrev = rtPrev.anchoredPosition.x;
		m_posNext = rtNext.anchoredPosition.x;
	}

	public void UpdateFocus()
	{
		// The phase runs over 0 to 2, so one full sine cycle takes about 1.33 seconds.
		m_rateArrowMove += Time.unscaledDeltaTime * 1.5f;
		if (m_rateArrowMove > 2f)
			m_rateArrowMove -= 2f;

		float posx = Mathf.Sin( (m_rateArrowMove) * Mathf.PI ) * 10f;

		if (rtPrev != null)
			rtPrev.anchoredPosition = new Vector2( m_posPrev-posx, rtPrev.anchoredPosition.y );

		if (rtNext != null)
			rtNext.anchoredPosition = new Vector2( m_posNext+posx, rtNext.anchoredPosition.y );
	}
}
