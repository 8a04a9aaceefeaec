/*
 * Drives one on-screen combat button. Awake finds the cooldown ring, countdown text, moving light
 * and lock icon, which the normal attack lacks. Start gives the attached SkillEnergyChecker this
 * button's energy cost. Callers then push icon and lock state through SetSkillIcon and cooldown
 * progress through UpdateCooltime. RefreshButtonColor dims the button while the ring is visible or
 * the energy check fails, so it runs after each of these state changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
	public SkillButton.Type type;

	private MaskableGraphic imgAtkBtn;

	private Image imgCool;

	private Text imgCoolSec;

	private Image imgCoolLight;

	private Transform trLockIcon;

	private Button button;

	private ButtonEffect buttonEffect;

	/// <summary>
	/// Unscaled seconds since the cooldown reached full; it is zeroed on every in-progress update
	/// so the completion step runs once per cooldown.
	/// </summary>
	private float elapsedCoolFinish;

	private bool buttonLock;

	private SkillEnergyChecker skillEnergyChecker;

	private void Awake()
	{
		this.imgAtkBtn = base.GetComponent<MaskableGraphic>();
		Smart.BeginSearch(this);
		// For NormalAttack these cooldown and lock fields stay null.
		if (this.type != SkillButton.Type.NormalAttack)
		{
			this.imgCool = Smart.CHILD<Image>("Circle");
			this.imgCoolSec = Smart.CHILD<Text>("Circle/Second");
			this.imgCoolLight = Smart.CHILD<Image>("Circle/CLight");
			this.trLockIcon = Smart.CHILD("LockIcon");
			this.trLockIcon.gameObject.SetActive(false);
		}
		this.button = base.GetComponentInChildren<Button>();
		this.buttonEffect = base.GetComponentInChildren<ButtonEffect>();
		this.skillEnergyChecker = base.GetComponent<SkillEnergyChecker>();
	}

	private void Start()
	{
		switch (this.type)
		{
		// Dodge is the only type passing ignoreSheep true, so it stays usable while the hero's
		// sheep flag is set.
		case SkillButton.Type.Avoid:
			this.skillEnergyChecker.Set((float)Info.Statics.m_fSkillEnergyDodge, 0, true);
			break;
		case SkillButton.Type.Defence:
			this.skillEnergyChecker.Set((float)Info.Statics.m_fSkillEnergyStartDefence, 0, false);
			break;
		case SkillButton.Type.SkillA:
			this.skillEnergyChecker.Set((float)Info.Statics.m_fSkillEnergySkillA, 0, false);
			break;
		case SkillButton.Type.SkillB:
			this.skillEnergyChecker.Set((float)Info.Statics.m_fSkillEnergySkillB, 0, false);
			break;
		case SkillButton.Type.SkillC:
			this.skillEnergyChecker.Set((float)Info.Statics.m_fSkillEnergySkillC, 0, false);
			break;
		case SkillButton.Type.NormalAttack:
			this.skillEnergyChecker.Set(0f, 0, false);
			break;
		}
	}

	public void SetSkillIcon(JDict.DictSkillInfo skillInfo, bool isLock)
	{
		((RawImage)this.imgAtkBtn).texture = ContainerSys.TexContainer.single.GetTex(skillInfo.m_strIcon);
		this.buttonLock = isLock;
		this.RefreshButtonColor();
		// A locked skill hides the clickable child, stops its press effect and shows the lock icon
		// instead.
		this.button.gameObject.SetActive(!this.buttonLock);
		this.buttonEffect.enabled = !this.buttonLock;
		if (this.trLockIcon)
		{
			this.trLockIcon.gameObject.SetActive(this.buttonLock);
		}
		this.imgCool.gameObject.SetActive(false);
	}

	public void UpdateCooltime(float rate, string sec)
	{
		if (!base.gameObject.activeSelf || this.buttonLock)
		{
			return;
		}
		if (rate < 1f)
		{
			if (!this.imgCool.gameObject.activeSelf)
			{
				this.imgCool.gameObject.SetActive(true);
			}
			if (this.imgCoolSec.text != sec)
			{
				this.imgCoolSec.text = sec;
			}
			this.elapsedCoolFinish = 0f;
			this.RefreshButtonColor();
			RectTransform rectTransform = this.imgCoolLight.transform as RectTransform;
			this.imgCool.fillAmount = rate;
			// The light rides a 55-unit circle at angle rate·2π, clockwise from the top. For rate
			// 0.25, f = π/2 gives position (55, 0) and rotation (0.25 − 0.02)·−360 = −82.8°,
			// slightly behind the fill edge.
			rectTransform.localEulerAngles = new Vector3(0f, 0f, (rate - 0.02f) * -360f);
			float f = rate * 3.14159274f * 2f;
			rectTransform.anchoredPosition = new Vector2(Mathf.Sin(f) * 55f, Mathf.Cos(f) * 55f);
		}
		else if (rate >= 1f)
		{
			float num = this.elapsedCoolFinish;
			this.elapsedCoolFinish += Time.unscaledDeltaTime;
			// num is zero only on the first full-rate call after a reset, so the ring is hidden
			// and the effect played once, while later frames just keep accumulating.
			if (num < 0.5f && num == 0f)
			{
				this.imgCool.gameObject.SetActive(false);
				if (PagePlayAtk.obj && PagePlayAtk.obj.IsShowAtkBtn())
				{
					Any3D.AddGUIEffect(base.transform, "coolcomplete", "coolcomplete", 1f);
				}
				this.RefreshButtonColor();
			}
		}
	}

	public void RefreshButtonColor()
	{
		bool flag = true;
		if (this.skillEnergyChecker)
		{
			flag = this.skillEnergyChecker.Check(true);
		}
		Color color = Color.white;
		// Grey while cooling down or when the energy check fails, which includes the sheep block.
		if ((this.imgCool != null && this.imgCool.gameObject.activeSelf) || !flag)
		{
			color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		this.imgAtkBtn.color = color;
		if (this.imgAtkBtn.gameObject != this.button.gameObject)
		{
			this.button.GetComponent<Image>().color = color;
		}
	}

	public enum Type
	{
		Avoid,
		Defence,
		SkillA,
		SkillB,
		SkillC,
		NormalAttack,
		SK = SkillA,	// the first skill button; skill i is SK + i
	}
}
