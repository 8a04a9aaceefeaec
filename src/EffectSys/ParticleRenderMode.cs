namespace EffectSys
{
	/// <summary>
	/// How a particle element faces the camera ("render_mode" attribute; a stretch makes it Stretch).
	/// </summary>
	public enum ParticleRenderMode
	{
		Billboard = 0,
		SortedBillboard = 2,
		Stretch = 3,
		HorizontalBillboard = 4,
		VerticalBillboard = 5,
	}
}
