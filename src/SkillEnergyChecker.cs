/*
 * Gates a button press on the main hero's skill energy. Set stores the cost and options, and Check
 * compares that cost plus any tag surcharge with the current energy. OnPressAtk forwards presses
 * to the attack page only when the checks pass, and shows a throttled shortage message when energy
 * runs short.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillEnergyChecker : MonoBehaviour
{
	private float useSkillEnergy;

	private int tagIdx;

	private bool ignoreSheep;

	private Dictionary<string, float> messageTimer = new Dictionary<string, float>();

	public void Set(float useSkillEnergy, int tagIdx = 0, bool ignoreSheep = false)
	{
		this.useSkillEnergy = useSkillEnergy;
		this.tagIdx = tagIdx;
		this.ignoreSheep = ignoreSheep;
	}

	public bool Check(bool checkAll = true)
	{
		if (World.mainHero == null)
		{
			return false;
		}
		if (checkAll && !this.ignoreSheep && World.mainHero.sheep)
		{
			return false;
		}
		float num = this.useSkillEnergy + World.mainHero.GetAdditionalTagEnergy(this.tagIdx);
		return num <= World.mainHero.GetCurSkillEnergy();
	}

	public void OnPressAtk(int btn)
	{
		if (World.mainHero == null)
		{
			return;
		}
		if (Info.isHighPingPVP)
		{
			PageMgr.AddSystemMessage("UI2248", string.Empty, string.Empty, string.Empty);
			return;
		}
		if (World.single && !World.single.isHeltantDefTagBtn(btn))
		{
			if (!World.mainHero.CheckInputFromUI(btn))
			{
				return;
			}
			// If only the sheep block failed, Check(false) passes and the press is dropped
			// silently; the message appears only when energy itself is short.
			if (!this.Check(true))
			{
				if (!this.Check(false))
				{
					this.NotEnoughSkillEnergy(btn);
				}
				return;
			}
		}
		if (PagePlayAtk.obj)
		{
			PagePlayAtk.obj.OnPressAtk(btn);
		}
	}

	public void OnReleaseAtk(int btn)
	{
		if (PagePlayAtk.obj)
		{
			PagePlayAtk.obj.OnReleaseAtk(btn);
		}
	}

	private void NotEnoughSkillEnergy(int btn)
	{
		string text = "sameKey";
		if (!this.messageTimer.ContainsKey(text))
		{
			this.messageTimer.Add(text, Time.unscaledTime);
		}
		else
		{
			// Throttles to one message per second. Shown at t=10.0, a call at 10.5 returns without
			// updating the time, and a call at 11.2 shows it again.
			if (this.messageTimer[text] + 1f > Time.unscaledTime)
			{
				return;
			}
			this.messageTimer[text] = Time.unscaledTime;
		}
		PageMgr.AddSystemMessage("UI0404", string.Empty, string.Empty, string.Empty);
	}
}
