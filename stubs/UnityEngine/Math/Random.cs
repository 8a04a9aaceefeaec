// Part of the Unity engine stand-in: UnityEngine.Random (seedable; int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// The generator is System.Random, so a given seed from InitState or seed produces a
		/// different sequence here than in Unity.
		/// </summary>
		static System.Random s_Rand = new System.Random();

		public static void InitState(int seed) { s_Rand = new System.Random(seed); }
		public static int seed { set { InitState(value); } }

		// 0..1 inclusive.
		public static float value { get { return (float)(s_Rand.Next(0, 0x1000001) / (double)0x1000000); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Rand.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double ang = s_Rand.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(s_Rand.NextDouble());
				return new Vector2((float)(Math.Cos(ang) * r), (float)(Math.Sin(ang) * r));
			}
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				double zz = s_Rand.NextDouble() * 2.0 - 1.0;
				double ang = s_Rand.NextDouble() * Math.PI * 2.0;
				double rr = Math.Sqrt(1.0 - zz * zz);
				return new Vector3((float)(Math.Cos(ang) * rr), (float)(Math.Sin(ang) * rr), (float)zz);
			}
		}
		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(s_Rand.NextDouble(), 1.0 / 3.0); }
		}
		public static Quaternion rotation
		{
			get { return Quaternion.AngleAxis(Range(0f, 360f), onUnitSphere); }
		}
	}
}
