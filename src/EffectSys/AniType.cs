namespace EffectSys
{
	/// <summary>
	/// Property an effect animation track drives; Max marks a track whose tag was not recognised.
	/// </summary>
	public enum AniType
	{
		Pos,
		PosX,
		PosY,
		PosZ,
		Scale,
		ScaleX,
		ScaleY,
		ScaleZ,
		Rot,
		Euler,
		Rate,
		Arrive,
		Alpha,
		UV,
		TexScale,
		TexOffset,
		Active,
		Event,
		Max,
	}
}
