/*
 * Defines two Opus presets, small sample-count helpers and a pool of frame buffers used by the
 * recorder. Each preset fixes a sample rate and builds a mono VoIP Opus codec, and the helpers
 * convert encode-frame settings and packet counts into sample counts and seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Opus16K : Preset
{
	public Opus16K()
		: base(16000, 640)
	{
	}

	protected override void _initCodec()
	{
		useCompress = new Opus(frequency, eOpusChannel.Mono, eOpusApplication.Voip);
	}
}

public class Opus24K : Preset
{
	public Opus24K()
		: base(24000, 960)
	{
	}

	protected override void _initCodec()
	{
		useCompress = new Opus(frequency, eOpusChannel.Mono, eOpusApplication.Voip);
	}
}

public static class VoiceChatUtil
{
	/// <summary>
	/// Returns the smallest power of two not below the value, 1 for anything up to 1; 600 gives
	/// 1024.
	/// </summary>
	public static int makePowTwo(int _value)
	{
		int i = 1;
		for (; i < _value; i <<= 1) ;
		return i;
	}
	/// <summary>
	/// Each output slot takes the source sample at floor(i × srcLength / dstLength), so 960 samples
	/// into 320 keeps every third sample.
	/// </summary>
	public static void resampling(float[] _bufSrc, float[] _bufDst)
	{
		float fData = 1f / _bufDst.Length;
		int _sizeSrc = _bufSrc.Length;
		for (int i = 0, size = _bufDst.Length; i < size; i++)
		{
			float _idx = (fData * i) * _sizeSrc;
			_bufDst[i] = _bufSrc[(int)_idx];
		}
	}
	public static int getFrameSizeByDelay(eEncodeFrame _delay, int _samplingRate)
	{
		// The rate is integer-divided by 1000 first, so 22050 becomes 22; with an enum value of
		// 40, 24000 gives 24 × 40 / 2 = 480.
		return (int)((decimal)(_samplingRate / 1000) * (byte)_delay / 2);
	}
	public static float getSecByDataLength(int _length, int _frequency, int _encodeSize)
	{
		// Packet count divided by packets per second, where packets per second is the frequency
		// over the samples per packet.
		return _length / ((float)_frequency / _encodeSize);
	}
}

public class VoiceChatPool
{
	public VoiceChatPool()
	{
	}
	public static readonly VoiceChatPool instance = new VoiceChatPool();

	private Queue<float[]> queue = new Queue<float[]>();

	/// <summary>
	/// A returned array is reused even if frameSize has changed since it was made; otherwise a new
	/// frameSize array is allocated, and a frameSize of 0 throws.
	/// </summary>
	public float[] getPool()
	{
		if (0 < queue.Count)
			return queue.Dequeue();
		if (VoiceChatInfo.frameSize == 0)
			throw new IndexOutOfRangeException();
		return new float[VoiceChatInfo.frameSize];
	}
	public void returnPool(float[] _return)
	{
		queue.Enqueue(_return);
	}
	public void clearPool()
	{
		queue.Clear();
	}
}
