namespace UtilSys
{
	/// <summary>
	/// One entry of JNetRobot.heavy: a request name and the slowest reply time (seconds) measured
	/// for it.
	/// </summary>
	public class HeavyPacket
	{
		public string name = string.Empty;
		public float time = 0f;
	}
}
