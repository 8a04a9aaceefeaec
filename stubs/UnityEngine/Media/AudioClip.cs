// Part of the Unity engine stand-in: UnityEngine.AudioClip (sample data held as floats; plays nothing).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds a clip's sample count, channel count and frequency, along with an interleaved float
	/// buffer. GetData and SetData wrap reads and writes around the buffer's end. A clip made by
	/// Create may fill that buffer from a reader callback.
	/// </summary>
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3,
	}

	public sealed class AudioClip : Object
	{
		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);

		[SerializeField] int m_Samples;
		[SerializeField] int m_Channels = 1;
		[SerializeField] int m_Frequency = 44100;
		[SerializeField] bool m_Stream;
		// Interleaved samples (samples * channels); null for a streamed clip.
		float[] m_Data;
		[NonSerialized] internal PCMReaderCallback m_ReaderCallback;
		[NonSerialized] internal PCMSetPositionCallback m_PositionCallback;

		AudioClip() { name = ""; }

		internal AudioClip(AudioClip source)
		{
			name = source.name;
			m_Samples = source.m_Samples;
			m_Channels = source.m_Channels;
			m_Frequency = source.m_Frequency;
			m_Stream = source.m_Stream;
			if (source.m_Data != null) m_Data = (float[])source.m_Data.Clone();
			m_ReaderCallback = source.m_ReaderCallback;
			m_PositionCallback = source.m_PositionCallback;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream, null, null);
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
		{
			return Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
		}
		// A clip that is not streamed is filled once from the reader; a streamed one asks the reader
		// as it plays.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
		{
			if (name == null) throw new NullReferenceException();
			if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
			if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
			if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
			clip.m_Stream = stream;
			clip.m_ReaderCallback = pcmreadercallback;
			clip.m_PositionCallback = pcmsetpositioncallback;
			if (!stream)
			{
				clip.m_Data = new float[lengthSamples * channels];
				if (pcmreadercallback != null)
				{
					if (pcmsetpositioncallback != null) pcmsetpositioncallback(0);
					pcmreadercallback(clip.m_Data);
				}
			}
			return clip;
		}

		// For an asset loader: takes samples, channels and frequency from a RIFF/WAVE header (the
		// sample data is not decoded). False when the bytes are not a WAVE file.
		internal bool ReadWaveHeader(byte[] d)
		{
			if (d == null || d.Length < 12 || d[0] != 'R' || d[1] != 'I' || d[2] != 'F' || d[3] != 'F' || d[8] != 'W' || d[9] != 'A' || d[10] != 'V' || d[11] != 'E') return false;
			int pos = 12, channels = 0, freq = 0, bits = 0;
			while (pos + 8 <= d.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(d, pos, 4);
				int size = BitConverter.ToInt32(d, pos + 4);
				if (id == "fmt " && pos + 24 <= d.Length)
				{
					channels = BitConverter.ToInt16(d, pos + 10);
					freq = BitConverter.ToInt32(d, pos + 12);
					bits = BitConverter.ToInt16(d, pos + 22);
				}
				else if (id == "data" && channels > 0 && bits > 0 && freq > 0)
				{
					m_Channels = channels;
					m_Frequency = freq;
					m_Samples = size / (channels * (bits / 8));
					m_Data = null;
					return true;
				}
				if (size < 0) break;
				pos += 8 + size + (size & 1);
			}
			return false;
		}

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		/// <summary>
		/// These properties have fixed values, so every clip always reports itself ready, loaded
		/// and preloaded, while Unity reports the clip's real load state.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }
		public bool loadInBackground { get { return false; } }
		internal bool isStreamed { get { return m_Stream; } }

		/// <summary>
		/// Loads and unloads nothing here, and always returns true.
		/// </summary>
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }

		float[] Data { get { return m_Data ?? (m_Data = new float[Math.Max(0, m_Samples * m_Channels)]); } }

		// Reads data.Length values from the sample offset, wrapping to the clip's start.
		public bool GetData(float[] data, int offsetSamples)
		{
			if (m_Stream || data == null || m_Samples <= 0) return false;
			float[] d = Data;
			int total = d.Length;
			int pos = (((offsetSamples % m_Samples) + m_Samples) % m_Samples) * m_Channels;
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = d[pos];
				pos++;
				if (pos >= total) pos = 0;
			}
			return true;
		}

		// Writes data from the sample offset, wrapping to the clip's start.
		public bool SetData(float[] data, int offsetSamples)
		{
			if (m_Stream || data == null || m_Samples <= 0) return false;
			float[] d = Data;
			int total = d.Length;
			int pos = (((offsetSamples % m_Samples) + m_Samples) % m_Samples) * m_Channels;
			for (int i = 0; i < data.Length && i < total; i++)
			{
				d[pos] = data[i];
				pos++;
				if (pos >= total) pos = 0;
			}
			return true;
		}
	}
}
