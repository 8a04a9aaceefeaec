/*
 * Captures microphone audio, cuts it into fixed-size frames, optionally drops silent frames, then
 * normalizes and Opus-encodes each frame and collects the packets for sending. MicWrapper picks a
 * device and rate and tracks an unwrapped read position against the looping mic clip.
 * VoiceChatRecorder runs a coroutine that reads each complete frame from that clip, resamples it
 * to the preset frame size, and appends the encoded bytes and their lengths to activePacket.
 * Switching IsActiveVoiceChat on starts recording; switching it off sends what was collected and
 * then stops the microphone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MicWrapper
{
	private const int DEFAULT_MIC_SAMPLING_RATE = 24000;

	public int recordFrequency { get; private set; }
	public int recordSampleSize { get; private set; }
	public readonly string deviceName;

	int prevPos; // last mic pos
	int cntLoop; // loop cnt
	public int posRead; // read pos(time sample)

	public MicWrapper(string _deviceName)
    {
		deviceName = _deviceName;
		recordFrequency = 0;
		recordSampleSize = 0;
    }

	/// <summary>
	/// recordFrequency must already be set, which create does through _initFrequency; counters
	/// reset so reading begins at sample 0 of the new clip, and the frame size is the record-rate
	/// sample count for the current encode frame.
	/// </summary>
	public AudioClip Start(bool _loop, int _lengthSec)
	{
		if (null == deviceName)
		{
			throw new System.NullReferenceException("deviceName is null");
		}
		if (0 == recordFrequency)
		{
			throw new System.ArgumentOutOfRangeException("recordFrequency is zero");
		}

		prevPos = 0;
		cntLoop = 0;
		posRead = 0;

		recordSampleSize = VoiceChatUtil.getFrameSizeByDelay(VoiceChatInfo.encodeFrame, recordFrequency);
		return Microphone.Start(deviceName, _loop, _lengthSec, recordFrequency);
	}

	public int getPosition()
	{
		return Microphone.GetPosition(deviceName);
	}
	/// <summary>
	/// Unwraps the mic position by adding recordFrequency per observed wrap, which matches the
	/// one-second clip the recorder starts. Returns true only when more than one full frame past
	/// posRead has been recorded: at 24000 Hz with 480-sample frames and posRead 960, the position
	/// must exceed 1440.
	/// </summary>
	public bool isPossibleRead()
	{
		int x = getPosition();
		if (prevPos > x)
			cntLoop++;
		prevPos = x;

		int posClip = cntLoop * recordFrequency + x;
		bool ok = posClip > posRead + recordSampleSize;
		return ok;
	}
	public void updateReadPosition()
    {
		posRead += recordSampleSize;
	}

	public void End()
	{
		Microphone.End(deviceName);
	}

	/// <summary>
	/// Picks the device reporting the highest maximum rate. A device reporting 0 and 0 (any rate)
	/// is taken at 44100, but a later device with a higher maximum can still replace it. When no
	/// device exists, a system message is posted and null is returned.
	/// </summary>
	public static MicWrapper create()
	{
		string[] devices = Microphone.devices;
		int minFreq = 0;
		int maxFreq = 0;
		string deviceName = null;

		foreach (string device in devices)
		{
			int _minFreq;
			int _maxFreq;
			Microphone.GetDeviceCaps(device, out _minFreq, out _maxFreq);


			if (_minFreq == 0 && _maxFreq == 0)
			{
				deviceName = device;
				minFreq = maxFreq = 44100;
			}
			else if (maxFreq < _maxFreq)
			{
				deviceName = device;
				minFreq = _minFreq;
				maxFreq = _maxFreq;
			}
		}


		if (deviceName == null)
		{
			VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eNotFoundMicrophone);
			Debug.LogError("Not support Microphone");
			return null;
		}

		MicWrapper _micWrap = new MicWrapper(deviceName);
		
		_initFrequency(_micWrap, minFreq, maxFreq);
		return _micWrap;
	}

	/// <summary>
	/// Uses 24000 when the device's range includes it; otherwise uses the device maximum, or 24000
	/// when that maximum is 0. A range of 8000–16000 gives 16000.
	/// </summary>
	private static void _initFrequency(MicWrapper _mic, int _minFreq, int _maxFreq)
	{
		_mic.recordFrequency = DEFAULT_MIC_SAMPLING_RATE;
		if (DEFAULT_MIC_SAMPLING_RATE < _minFreq ||
			DEFAULT_MIC_SAMPLING_RATE > _maxFreq)
		{
			_mic.recordFrequency = _maxFreq != 0 ? _maxFreq : DEFAULT_MIC_SAMPLING_RATE;

			Debug.Log("record min Freq = " + _minFreq + ", max Freq = " + _maxFreq
				+ ", recommend Freq = " + _mic.recordFrequency);
		}
	}
}

[RequireComponent(typeof(AudioSource))]
public class VoiceChatRecorder : MonoBehaviour
{
    private const float THRESHOLD_RMS_DEFAULT = 0.001f;
    private const int IGNORE_SILENCE = 500;
	#region
	/// <summary>
	/// Shortest recording, in seconds, that sendPackets hands on without being forced.
	/// </summary>
	readonly float MIN_SEC_SEND_PACKETS = 0.5f;
	public readonly float MAX_SEC_SEND_PACKETS = 60f;
	#endregion


	public static VoiceChatRecorder obj = null;

	private AudioSource srcAudio;
	private MicWrapper mic;
	private float[] bufPeriod;

	public float thresholdRMS = THRESHOLD_RMS_DEFAULT; // silence limit for pitch detection using RMS
	public bool isSoundDetect = false; // if false, always send records
	public bool isEcho = false;
	public float recordingSec = 0;
	Coroutine recordCoroutine = null;

	private bool isActiveVoiceChat = false;
	public bool IsActiveVoiceChat
	{
		get
		{
			return isActiveVoiceChat;
		}
		set
		{
			if (value == isActiveVoiceChat)
			{
				Debug.Log("isActiveVoicechat value");
				return;
			}
			isActiveVoiceChat = value;

			if (isActiveVoiceChat == true)
				_startRecord();
			else
			{
				// Packets are sent before the microphone stops, so frames collected so far go out
				// even if they are shorter than the minimum.
				sendPackets(true);
				_stopRecord();
			}
		}
	}

	int silenceCnt = 0;
	void Awake()
    {
        if (null == obj)
        {
            obj = this;
        }
		_initPacket();
        // The field is set directly, so the setter does not start or stop any recording during
        // Awake.
        isActiveVoiceChat = false;
	}

	void OnDestroy()
    {
        obj = null;
    }

	bool isCalculatedNormalizeDecibel = false;
	float valueNormalizeDecibel = 0f;

	void _startRecord()
    {
        // A running recording coroutine is stopped first, so a restart never leaves two coroutines
        // reading the same microphone.
        if (null != recordCoroutine)
        {
            StopCoroutine(recordCoroutine);
            recordCoroutine = null;
        }

        if (null == mic)
        {
			mic = MicWrapper.create();
			if (null == mic)
			{
				// Without a microphone, the push-to-talk control is hidden and recording does not
				// start.
				if (null != PushToTalk.obj)
					PushToTalk.obj.gameObject.SetActive(false);
				return;
			}
		}

        if(null == srcAudio)
        {
			srcAudio = gameObject.GetComponent<AudioSource>();
        }
        
		// The mic records into a looping one-second clip, which the source plays muted so the
		// recording is not heard locally.
		srcAudio.clip = mic.Start(true, 1);
        srcAudio.loop = true;
        srcAudio.mute = true;
        srcAudio.Play();

		recordingSec = 0;
		isCalculatedNormalizeDecibel = false;
		valueNormalizeDecibel = 0;
		// One frame at the record rate; readData fills it and resampling converts it to the preset
		// frame size.
		bufPeriod = new float[mic.recordSampleSize];

        recordCoroutine = StartCoroutine(_recording());

		if (activePacket.listLength == null || activePacket.listLength.Count == 0)
			;
		else
			Debug.LogWarning("[StartRecord]not empty active packet datas");
	}

	void _stopRecord()
    {
        if (null != recordCoroutine)
            StopCoroutine(recordCoroutine);
        recordCoroutine = null;

        if (null != mic)
        {
            mic.End();
        }
        mic = null;

        if (null != srcAudio)
        {
            srcAudio.Stop();
            srcAudio.clip = null;
        }

		if (activePacket.listLength == null || activePacket.listLength.Count == 0)
			;
		else
			Debug.LogWarning("[StopRecord]not empty active packet datas");
	}

	/// <summary>
	/// Each frame, stops with a system message if the device has stopped recording; otherwise reads
	/// every complete frame available, advancing posRead only after a successful GetData, and
	/// forwards frames that pass sound detection.
	/// </summary>
	IEnumerator _recording()
    {
		while (IsActiveVoiceChat == true)
		{
			if (false == Microphone.IsRecording(mic.deviceName))
			{
				VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eFailedRecord);
				Debug.LogWarning("not enable record device, device name = " + mic.deviceName);
				break;
			}

			while (IsActiveVoiceChat == true && mic.isPossibleRead() == true)
			{
				if (readData())
				{
					mic.updateReadPosition();

					if (calcSoundDetect(bufPeriod))
					{
						float[] buf = resampling(bufPeriod);
						onTransmitting(buf);
					}
				}
				else
					break;
			}
			yield return null;
		}


		#region[when stop record, clearing recording]
		// Reaching this point while still active means the device failed rather than the user
		// stopping, so push-to-talk is hidden.
		if (isActiveVoiceChat == true)
		{
			PushToTalk.obj.gameObject.SetActive(false);
		}
		#endregion
	}

	bool readData()
    {
		// posRead is unwrapped, so taking it modulo the clip length maps it back into the looping
		// clip.
		bool isSuccess = srcAudio.clip.GetData(bufPeriod, mic.posRead % srcAudio.clip.samples);

		return isSuccess;
	}

	bool calcSoundDetect(float[] _buf)
	{
		// With detection off, every frame is sent.
		if (isSoundDetect == false)
			return true;


		bool nowSilence = detectSound(_buf);

		return nowSilence;
	}

	/// <summary>
	/// silenceThreashold is IGNORE_SILENCE divided by frames per second, so 24000 Hz with
	/// 480-sample frames gives 500 / 50 = 10. A frame louder than thresholdRMS resets the count; a
	/// quieter one raises it, capped at threshold plus one, and rescales the threshold by exp(2·rms
	/// − threshold). The first ten quiet frames still pass, and the eleventh does not.
	/// </summary>
	bool detectSound(float[] _src)
    {
        int silenceThreashold = IGNORE_SILENCE / (mic.recordFrequency / mic.recordSampleSize);

        float sum = 0;
        for (int i = 0; i < _src.Length; ++i)
            sum += Mathf.Pow(_src[i], 2);

		// The sum is divided by VoiceChatInfo.frameSize, not by the length of _src.
		float rms = Mathf.Sqrt(sum / VoiceChatInfo.frameSize); // rms = square root of average

        if (thresholdRMS < rms ) // this is not a silence
            silenceCnt = 0;
        else
        {
            silenceCnt = Mathf.Min(silenceCnt, silenceThreashold) + 1;
            thresholdRMS *= Mathf.Exp(rms * 2f - thresholdRMS); // adjust silence limit
        }

        return silenceThreashold >= silenceCnt;
    }

	#region Command
	private float[] resampling(float[] _bufIn)
	{
		// Pooled arrays are frameSize long; a same-length frame is copied directly, otherwise it
		// is resampled by nearest sample from the record-rate frame.
		float[] _bufOut = VoiceChatPool.instance.getPool();
		if (bufPeriod.Length == _bufOut.Length)
			System.Array.Copy(bufPeriod, _bufOut, _bufOut.Length);
		else // calc by resampling
			VoiceChatUtil.resampling(bufPeriod, _bufOut);

		return _bufOut;
	}
	#endregion

	void onTransmitting(float[] _buf)
	{
		#region Voice normalization based Record
		// Gain is measured from the first frame after each start and reused for every later frame
		// of that recording.
		if (false == isCalculatedNormalizeDecibel)
		{
			valueNormalizeDecibel = VoiceChatInfo.getPowValueNormalizeDecibel(_buf);
			isCalculatedNormalizeDecibel = true;

			Debug.Log("[VoiceChat] Record Decibel = " +VoiceChatInfo.getDecibel(_buf) +", pow value = " + valueNormalizeDecibel);
		}

		VoiceChatInfo.amplifyVoice(_buf, valueNormalizeDecibel);
		#endregion

		byte[] _dst;
		byte _size = VoiceChatInfo.activePreset.encode(_buf, out _dst);

		if (_size == (byte)_dst.Length)
		{
			#region
			// Bytes go into one flat list and each packet's size into listLength, the layout that
			// the player's saveVoice splits back apart.
			activePacket.listDatas.AddRange(_dst);
			activePacket.listLength.Add(_size);
			// Packets divided by packets per second: 25 packets at 16000 Hz with 320-sample frames
			// is 25 / 50 = 0.5 s, exactly MIN_SEC_SEND_PACKETS.
			recordingSec = VoiceChatUtil.getSecByDataLength(activePacket.listLength.Count,
															VoiceChatInfo.activePreset.frequency,
															VoiceChatInfo.frameSize);
			#endregion
		}
		else
		{
			Debug.LogError("failed encode");
			if (null != PushToTalk.obj)
				PushToTalk.obj.gameObject.SetActive(false);
		}

		// The frame is returned to the pool only after encode has copied its output into _dst.
		VoiceChatPool.instance.returnPool(_buf);
	}

	public delegate void reqVoiceChatRecord(packetVoice _data);
	public reqVoiceChatRecord reqVoiceRecord = null;

	/// <summary>
	/// Hands activePacket to reqVoiceRecord when forced or at least MIN_SEC_SEND_PACKETS long,
	/// otherwise posts a too-short message. Whenever the lists exist, they are cleared right after
	/// the handler runs, so the handler must copy anything it keeps.
	/// </summary>
	public bool sendPackets(bool _forceSend = false)
	{
		bool isSuccessSend = false;
		if (activePacket.listLength == null)
		{
			return isSuccessSend;
		}


		if (activePacket.listLength.Count == 0)
		{
			Debug.LogError("empty recorded data");
		}
		#region
		else if(_forceSend || recordingSec >= MIN_SEC_SEND_PACKETS)
		{
			if (null != reqVoiceRecord)
				reqVoiceRecord(activePacket);
			isSuccessSend = true;
		}
		else
		{
			VoiceChatInfo.addSystemMsg(eErrorMessageVoiceChat.eNotEnoughVoiceChat);
		}		
		#endregion

		activePacket.listDatas.Clear();
		activePacket.listLength.Clear();
		
		recordingSec = 0f;

		return isSuccessSend;
	}

	packetVoice activePacket = new packetVoice();
	/// <summary>
	/// Called once from Awake; the same two lists are cleared and reused across every recording.
	/// </summary>
	void _initPacket()
    {
        activePacket.listDatas = new List<byte>();
        activePacket.listLength = new List<byte>();
	}
}
