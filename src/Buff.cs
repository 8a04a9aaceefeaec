/*
 * Represents one timed magic effect on a unit. The constructor resolves the effect info, derives
 * the buff ids and a scaled duration, and starts any visual effect on the target. IsOverTime is
 * polled against level time. End removes a looping visual and marks the buff invalid.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buff
{
	private const float MIN_BUFF_LENGTH = 2f;

	// Buff totals (UnitBattle.buffVal slots) read by name: UNBEATABLE is the tough (no flinch) total.
	public enum IDs { UNBEATABLE = (int)JDict.MagicEffectEltType.Tuff }

	public int			uid		= -1;
	public int			uidNet	= -1;
	public int			uidEff	= -1;
	public bool			do_not_sync;
	
	public byte			lv		= 1;
	public byte			grade	= 1;
	public UnitBattle	target;
	public List<JDict.JDictMagicEffectElt> listEffectElt = new List<JDict.JDictMagicEffectElt>();
	
	public bool	valide;		// EffInfo에 있는 timeLength는 최소 2초는 되어야 한다. 따라서 한번 발동되면 유효화된다.
							// 버프가 적용되는 몹이 죽으면 무효화된다.
	public bool	one_time_live;
	
	public float	val_ratio = 1f;
	
	public float			timeToStart;
	public float			timeLength;	// 0이면 1회짜리 버프이다.
	public JDict.JDictMagicEffectInfo info;

	public Buff(short id, UnitBattle unitTo, byte levelTo, byte gradeTo, float duration_ratio, float value_ratio, int dupl_idx)
	{
		switch( id )
		{
		case -99:					info = Info.MagicEff.perfectStunEff; break;
		case -98:					info = Info.MagicEff.perfectGuardEff; break;
		case -97:					info = World.single.towerEffInfo; break;
		case -95:					info = unitTo.relationEffInfo;  break;
		case -94:					info = unitTo.spiritEffInfo;  break;
		case -96:					info = unitTo.costumeEffInfo;  break;
		case -93:					info = unitTo.todayHeroEffInfo;  break;
		default:					info = Info.MagicEff.GetEffect(id); break;
		}

		// Unknown effect: the object keeps its default fields, so valide stays false.
		if( info == null ) 
			return;
		
		// uid keys the buff by unit, effect id and duplicate slot; uidNet also folds in the level,
		// so a different level yields a different net id.
		string uidStr = unitTo.uid.ToString() + "/" + id.ToString() + "/" + dupl_idx.ToString();
		uid = uidStr.GetHashCode();
		uidStr += levelTo.ToString();
		uidNet = uidStr.GetHashCode();
		
        timeToStart = Time.timeSinceLevelLoad;
		target = unitTo;
		lv = levelTo;
		grade = gradeTo;
		listEffectElt = info.m_listElt;
		val_ratio = value_ratio;
		
		// Only the part beyond 2 seconds is scaled: duration 10 with ratio 0.5 gives (10-2)*0.5+2
		// = 6, while duration 1 stays 1.
		timeLength = (int)info.m_nDuration <= MIN_BUFF_LENGTH ? (int)info.m_nDuration : Mathf.Max(0f, (int)info.m_nDuration-MIN_BUFF_LENGTH) * duration_ratio + MIN_BUFF_LENGTH;
		
		string effStr = info.m_strEffect;
		if( effStr != null && effStr.Length>0 && effStr != "none" )
		{
			EffectSys.Effect eff = EffectSys.EffManager.single.Add( effStr, target.transform );
			// Only a looping effect's uid is kept, for End to remove.
			if( eff && eff.is_loop )
				uidEff = eff.uid;
		}

		valide = true;
		one_time_live = (timeLength == 0);
	}
	public void End()
	{
		if( uidEff != -1 )
			EffectSys.EffManager.single.RemoveEff(uidEff);
		uidEff = -1;
		valide = false;
	}
	/// <summary>
	/// 타임오버인지 검사한다. timeLength가 음수면 항상 false가 리턴된다.
	/// </summary>
	public bool IsOverTime()
	{
		if( timeLength < 0 )
			return false;

        // A zero length counts as over on the first check, since the elapsed time is not below
        // zero.
        if (Time.timeSinceLevelLoad - timeToStart < timeLength)
			return false;
		
		return true;
	}
}
