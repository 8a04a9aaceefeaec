/*
 * Plays received voice through a looping one-second streaming clip whose audio callback pulls Opus
 * packets from a queue and decodes them on demand. saveVoice splits a blob of concatenated packets
 * by a parallel list of per-packet byte lengths and queues each one; playSavedVoice starts the
 * source together with a coroutine that ends playback once the callback has run out of data and
 * the play head has passed every delivered sample. The audio callback and main-thread code share
 * the queue, the leftover buffer and the read counters under lockVoice. Turning IsActivePlay off
 * stops the source, drops the clip and empties the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ContainerSys;

[RequireComponent(typeof(AudioSource))]
public class VoiceChatPlayer : MonoBehaviour
{
	private const float TIME_FOR_WAIT_ACK = 3f;
	public static VoiceChatPlayer obj = null;
	private AudioSource srcAudio;

	/// <summary>
	/// Total samples played, unwrapped across loops; with a 16000-sample clip, 2 loops and
	/// timeSamples 500 it is 32500. The setter splits such a total back into a loop count and a
	/// position within the clip.
	/// </summary>
	private int playSamplePos
    {
        get
        {
			if (srcAudio.clip == null)
				return 0;

			return playLoopCount * srcAudio.clip.samples + srcAudio.timeSamples;
        }
        set
        {
            if (null != srcAudio && srcAudio.clip != null)
            {
                srcAudio.timeSamples = value % srcAudio.clip.samples;
                playLoopCount = value / srcAudio.clip.samples;
				sourceTimeSamplesPrev = srcAudio.timeSamples;
			}
        }
    }
	/// <summary>
	/// Last seen clip position; a smaller position on the next check means the clip wrapped, which
	/// checkEndStreaming counts in playLoopCount.
	/// </summary>
	int sourceTimeSamplesPrev;
	int playLoopCount = 0;


	/// <summary>
	/// Holds the tail of a decoded frame that did not fit into the previous callback's data array,
	/// to be written first on the next callback.
	/// </summary>
	float[] buf = new float[VoiceChatInfo.frameSize];
	int lengthBuf = 0;
	/// <summary>
	/// Samples handed to the clip since init; checkEndStreaming compares it with playSamplePos to
	/// tell when the delivered audio has been heard.
	/// </summary>
	public int posReadTotal = 0;

	/// <summary>
	/// Set by the audio callback when it finds the queue empty and delivers nothing, signalling
	/// that the stream is finished.
	/// </summary>
	bool isAllReadAudioData = false;

	bool isCalculatedNormalizeDecibel = false;
    float valueNormalizeDecibel = 0f;

	/// <summary>
	/// Last sample delivered, repeated to fill any gap so the output holds its level instead of
	/// dropping to zero.
	/// </summary>
	float lastValue = 0f;

	void Awake()
    {
        if (null == obj)
        {
            obj = this;
        }

        srcAudio = GetComponent<AudioSource>();
        if (null == srcAudio)
        {
            Debug.LogError("AudioSource in Player is null");
        }
		registerVoice(VoiceChatInfo.activePreset.frequency, VoiceChatInfo.frameSize);
	}

	void OnDestroy()
    {
        IsActivePlay = false;
        obj = null;
    }

    bool isActivePlay = false;

    public bool IsActivePlay
    {
        get
        {
            return isActivePlay;
        }

        set
        {
            if (value == isActivePlay)
            {
                return;
            }
            isActivePlay = value;
			

			// The music fade follows the new play state only while no recording is active.
			if (null != MusicContainer.single && false == VoiceChatInfo.isActiveRecord())
				MusicContainer.single.FadeInOrOut(0.5f, isActivePlay);
			

			if (isActivePlay == false)
            {
                unregisterVoice();
            }
        }
    }
	Queue<List<byte>> queueVoice = new Queue<List<byte>>();
	readonly object lockVoice = new object();

	void registerVoice(int _freqeuncy, int _sampleSize)
	{
		if (null == srcAudio)
		{
			throw new System.NullReferenceException("VoiceChatPlayer.srcAudio is null");
		}

		// A one-second mono clip (its length in samples equals the frequency) in streaming mode,
		// so Unity calls OnAudioRead to fill it rather than reading stored data.
		srcAudio.clip = AudioClip.Create("Voice",
											_freqeuncy,
											1,
											_freqeuncy,
											true,
											OnAudioRead);
		// Looping keeps the callback running indefinitely; checkEndStreaming decides when playback
		// actually ends.
		srcAudio.loop = true;

		init();
	}

	void init()
	{
		lock (lockVoice)
		{
		// Setting 0 resets the clip position, the loop count and the previous position together,
		// so wrap detection starts fresh.
		playSamplePos = 0;
		System.Array.Clear(buf, 0, buf.Length);
		posReadTotal = 0;
		lengthBuf = 0;
		isAllReadAudioData = false;
		// The shared preset decoder is reset so decoder state from the previous stream does not
		// carry into the next one.
		VoiceChatInfo.activePreset.initDecoder();
	
		// clipping
		isCalculatedNormalizeDecibel = false;
		valueNormalizeDecibel = 0f;
		}
	}


	/// <summary>
	/// Runs on Unity's audio thread each time the clip needs samples. Leftover samples from buf are
	/// written first, then queued packets are decoded until data is full, with the last frame split
	/// so its tail waits in buf.
	/// </summary>
	void OnAudioRead(float[] data)
	{
		if (false == isActivePlay)
		{
			return;
		}


		lock (lockVoice)
		{
		int idxOff = 0;
		if (0 < lengthBuf)
		{
			lastValue = buf[lengthBuf - 1];
			System.Array.Copy(buf, 0, data, 0, lengthBuf);
			System.Array.Clear(buf, 0, buf.Length);
			idxOff = lengthBuf;
			lengthBuf = 0;
		}

		// Only leftover samples are counted here; decoded samples are added inside the loop as
		// they are copied.
		posReadTotal += idxOff;

		while (idxOff < data.Length && 0 < queueVoice.Count)
		{
			List<byte> _encodedVoice = queueVoice.Dequeue();
			float[] _his = VoiceChatInfo.activePreset.decode(_encodedVoice);
			// Packets that fail to decode are skipped without consuming any output space.
			if (null == _his || 0 == _his.Length)
				continue;

			// With data 4096 long, idxOff 4000 and a 320-sample frame, 96 samples are copied now
			// and the other 224 go to buf.
			bool isOverflow = idxOff + _his.Length > data.Length;
			int lenCpy = isOverflow ?
				(data.Length - idxOff) : _his.Length;

			System.Array.Copy(_his, 0, data, idxOff, lenCpy);
			if (isOverflow)
			{
				lengthBuf = _his.Length - lenCpy;
				System.Array.Copy(_his, lenCpy, buf, 0, lengthBuf);
			}

			idxOff += lenCpy;
			posReadTotal += lenCpy;

			lastValue = _his[lenCpy - 1];
		}


		// With the queue empty, a callback that delivered nothing marks the stream finished, and
		// any unfilled slots repeat lastValue.
		if (queueVoice.Count == 0)
		{
			if (idxOff == 0)
				isAllReadAudioData = true;
			if (idxOff <= data.Length)
				for (var i = idxOff; i < data.Length; i++)
					data[i] = lastValue; // Do not fecth new samples. 
		}
		}
	}


	void amplifyVoice(float[] _pcm)
	{
		if (false == isCalculatedNormalizeDecibel)
		{
			// The normalization value is measured once from the first frame after init and reused
			// for every later frame.
			valueNormalizeDecibel = VoiceChatInfo.getPowValueNormalizeDecibel(_pcm);
			isCalculatedNormalizeDecibel = true;
		}

		VoiceChatInfo.amplifyVoice(_pcm, valueNormalizeDecibel);
	}

	void unregisterVoice()
	{
		if (null == srcAudio || null == srcAudio.clip)
		{
			return;
		}

		srcAudio.Stop();
		srcAudio.clip = null;


		Info.reqPlayVoice(true);

		// The progress callback is dropped so a stopped player no longer drives a play bar.
		delUpdatePlayBarProgress = null;
		lock (lockVoice)
			queueVoice.Clear();
	}

	void _initAudioInfo(PresetEnum.ePreset _selectedPreset, eEncodeFrame _encodeFrame)
	{
		// Returns early when neither the preset nor the frame setting changed, so the clip and the
		// decoder are rebuilt only on a real change.
		if (VoiceChatInfo.selectPreset == _selectedPreset &&
			VoiceChatInfo.encodeFrame == _encodeFrame)
			return;

		VoiceChatInfo.activePreset = PresetEnum.create(_selectedPreset);
		VoiceChatInfo.selectPreset = _selectedPreset;


		VoiceChatInfo.encodeFrame = _encodeFrame;
		VoiceChatInfo.frameSize = VoiceChatUtil.getFrameSizeByDelay(_encodeFrame, VoiceChatInfo.activePreset.frequency);

		_initAudioInfo(_encodeFrame, VoiceChatInfo.activePreset.frequency);
	}

	void _initAudioInfo(eEncodeFrame _encodeFrame, int _frequency)
	{
		// Because the clip is one second long, a sample count equal to the frequency means the
		// clip already uses this rate.
		if (null != srcAudio.clip && srcAudio.clip.samples == _frequency)
			return;

		int _frameSize = VoiceChatUtil.getFrameSizeByDelay(_encodeFrame, _frequency);
		registerVoice(_frequency, _frameSize);
	}


	void saveVoice(List<byte> _voiceData)
	{
		lock (lockVoice)
			queueVoice.Enqueue(_voiceData);
	}

	public int totalVoiceChatSize = 0;
	/// <summary>
	/// _voiceData is all packets back to back and _voiceLength holds each packet's byte count in
	/// order; lengths [40, 38] over 78 bytes queue bytes 0–39 and 40–77. A length that runs past
	/// the end stops the split, and unconsumed bytes are logged afterwards.
	/// </summary>
	public void saveVoice(List<byte> _voiceData, List<byte> _voiceLength)
	{
		if (VoiceChatInfo.activePreset == null)
		{
			throw new System.NullReferenceException();
		}
		// Recreating the clip also runs init under the lock, resetting positions and the decoder
		// before the new packets are queued.
		registerVoice(VoiceChatInfo.activePreset.frequency, VoiceChatInfo.frameSize);

		int idxOff = 0;

		for (int i = 0, size = _voiceLength.Count; i < size; i++)
		{
			byte _voiceSize = _voiceLength[i];

			if (_voiceSize > _voiceData.Count - idxOff)
			{
				Debug.LogError("invalid voice data or length");
				break;
			}

			List<byte> _voiceBuf = _voiceData.GetRange(idxOff, _voiceSize);
			saveVoice(_voiceBuf);

			idxOff += _voiceSize;
		}
		// Counts the lengths given, even when the split stopped early.
		totalVoiceChatSize = _voiceLength.Count;


		if (idxOff != _voiceData.Count)
		{
			Debug.LogError("invalid voice data or length");
		}
	}

	public Info.updatePlayBarProgress delUpdatePlayBarProgress;

	public void playSavedVoice()
	{
		if (queueVoice.Count == 0)
		{
			return;
		}

		IsActivePlay = true;
		if (delUpdatePlayBarProgress != null)
		{
			delUpdatePlayBarProgress();
		}

		srcAudio.Play();
		// The coroutine runs for as long as this play stays active and the clip exists.
		StartCoroutine(checkEndStreaming());
	}

	/// <summary>
	/// Checks once per frame: counts clip wraps when timeSamples moves backwards, then ends
	/// playback once the callback has reported no more data and the play head has reached
	/// posReadTotal, so the last delivered samples are still heard.
	/// </summary>
	IEnumerator checkEndStreaming()
	{
		while (null != srcAudio &&
				null != srcAudio.clip &&
				isActivePlay == true)
		{
			if (srcAudio.isPlaying)
			{
				if (srcAudio.timeSamples < sourceTimeSamplesPrev)
				{
					playLoopCount++;
				}
				sourceTimeSamplesPrev = srcAudio.timeSamples;
			}

			int playPos = playSamplePos;

			if (true == srcAudio.isPlaying)
			{
				if (isAllReadAudioData == true && playPos >= posReadTotal)
				{
					isAllReadAudioData = false;
					IsActivePlay = false;
				}
			}
			yield return null;
		}
	}

	#region[LinkContents Function]
	public int getCountQueueVoice()
	{
		return queueVoice.Count;
	}

	public void setUpdatePlayBarOnChatElt(Info.updatePlayBarProgress _delPlayBar)
	{
		delUpdatePlayBarProgress = _delPlayBar;
		if (null != delUpdatePlayBarProgress && true == isActivePlay)
		{
			delUpdatePlayBarProgress();
		}
	}

	bool isEnableWaitACK = false;
	public void startWaitACK()
	{
		// Starts at most one wait, and only while a voice request is pending.
		if (false == Info.isSendVoiceChatReq || isEnableWaitACK)
			return;


		StartCoroutine(waitACK());
		isEnableWaitACK = true;
	}
	
	/// <summary>
	/// Polls every 0.1 s for up to TIME_FOR_WAIT_ACK seconds of real time; if the request flag is
	/// still set then, it is cleared together with the active link id so the request does not stay
	/// pending.
	/// </summary>
	IEnumerator waitACK()
	{
		float timeStart = Time.realtimeSinceStartup;

		while (Info.isSendVoiceChatReq == true && Time.realtimeSinceStartup - timeStart < TIME_FOR_WAIT_ACK)
		{
			yield return new WaitForSeconds(0.1f);
		}

		if (Info.isSendVoiceChatReq == true)
		{
			Info.isSendVoiceChatReq = false;
			Info.activeLinkUIDPlayVoive = -1;
		}
		isEnableWaitACK = false;
		yield return null;
	}
	#endregion
}
