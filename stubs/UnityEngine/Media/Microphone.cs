// Part of the Unity engine stand-in: UnityEngine.Microphone (one device that records silence in real time).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Microphone
	{
		public const string kDeviceName = "Microphone";

		class Recording
		{
			public AudioClip clip;
			public bool loop;
			public float start;
		}

		static readonly Dictionary<string, Recording> s_Recordings = new Dictionary<string, Recording>();

		public static string[] devices { get { return new string[] { kDeviceName }; } }

		static string Resolve(string deviceName) { return string.IsNullOrEmpty(deviceName) ? kDeviceName : deviceName; }

		// 0 and 0: any frequency.
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
		{
			minFreq = 0;
			maxFreq = 0;
		}

		// A silent clip of lengthSec seconds that the device "writes" into as real time passes.
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			deviceName = Resolve(deviceName);
			if (deviceName != kDeviceName)
			{
				Debug.LogError("Microphone " + deviceName + " not found");
				return null;
			}
			if (lengthSec <= 0 || frequency <= 0) return null;
			AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			s_Recordings[deviceName] = new Recording { clip = clip, loop = loop, start = Time.realtimeSinceStartup };
			return clip;
		}

		public static void End(string deviceName) { s_Recordings.Remove(Resolve(deviceName)); }

		public static bool IsRecording(string deviceName)
		{
			Recording r;
			if (!s_Recordings.TryGetValue(Resolve(deviceName), out r)) return false;
			if (!r.loop && Elapsed(r) >= r.clip.samples) return false;
			return true;
		}

		static long Elapsed(Recording r)
		{
			return (long)((Time.realtimeSinceStartup - r.start) * r.clip.frequency);
		}

		// The write head in samples within the clip (wrapping when looping).
		public static int GetPosition(string deviceName)
		{
			Recording r;
			if (!s_Recordings.TryGetValue(Resolve(deviceName), out r)) return 0;
			long pos = Elapsed(r);
			int samples = r.clip.samples;
			if (r.loop) return (int)(pos % samples);
			return (int)System.Math.Min(pos, samples);
		}
	}
}
