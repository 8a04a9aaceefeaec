namespace JDefine
{
	/// <summary>
	/// Buff categories whose totals (UnitBattle.buffVal slots) keep a unit in the world's tick list
	/// of HP/energy changes over time.
	/// </summary>
	public static class JBuff
	{
		public enum EFFECT_CATEGORY1
		{
			stun = (int)JDict.MagicEffectEltType.ChangeHP,
		}

		public enum EFFECT_CATEGORY2
		{
			eStun = (int)JDict.MagicEffectEltType.SkEnergyChange,
		}
	}
}
