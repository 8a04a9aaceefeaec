/*
 * Each frame, while the owner moves freely and has a tarBest, turns it toward that target and
 * keeps it moving until squared distance is 0.1 or less.
 */
using UnityEngine;
using UtilSys;

public class UnitCtrlTrace : UnitCtrl
{
	protected override void Start()
	{
		base.Start();
	}
	protected override void Update()
	{
		base.Update();
		// @trace 에서는 active 이 우선!
		if(owner.IsFreeMove() && owner.tarBest)
		{
			Vector2 posTar = owner.tarBest.GetPos();
			owner.AngleToTarget(posTar, true);
			owner.mustMoving = (owner.GetPos() - posTar).sqrMagnitude > 0.1f;
		}
	}
}
