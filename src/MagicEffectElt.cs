using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// One buff icon ("MagicEffectElt" view): shows the effect's icon and, while pressed, its tooltip.
/// A timed buff counts down from SetStartTime over the time length given to SetEff.
/// </summary>
public class MagicEffectElt : MonoBehaviour
{
	[HideInInspector] public int uid = -1;
	[HideInInspector] public JDictMagicEffectInfo info;
	[HideInInspector] public byte level = 1;
	[HideInInspector] public byte grade = 1;

	float timeToStart;
	float timeLength;		// 0 or less: no countdown

	Image imgIcon;

	void _init()
	{
		if (imgIcon != null)
			return;
		Transform tr = transform.FindChild("Icon");
		imgIcon = tr != null ? tr.GetComponent<Image>() : GetComponent<Image>();
	}

	public void SetEff(int uidTo, JDictMagicEffectInfo infoTo, byte lv, byte gradeTo, float timeLengthTo, float fValRatio = 1f)
	{
		_init();
		uid = uidTo;
		info = infoTo;
		level = lv;
		grade = gradeTo;
		timeLength = timeLengthTo;
		timeToStart = Time.timeSinceLevelLoad;

		if (imgIcon != null && info != null)
			imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(info.m_strIcon);

		TooltipCreator.Add(this, fValRatio);
	}

	public void SetEffID(int uidTo, short effID, byte lv, byte gradeTo, float fValRatio)
	{
		JDictMagicEffectInfo infoTo = Info.MagicEff.GetEffect(effID);
		gameObject.SetActive(infoTo != null);
		if (infoTo == null)
			return;
		SetEff(uidTo, infoTo, lv, gradeTo, -1f, fValRatio);
	}

	public void SetStartTime(float time)
	{
		timeToStart = time;
	}

	/// <summary>Seconds left of a timed buff; 0 for one without a countdown or one that has run out.</summary>
	public float GetRemainSec()
	{
		if (timeLength <= 0f)
			return 0f;
		return Mathf.Max(0f, timeToStart + timeLength - Time.timeSinceLevelLoad);
	}
}
