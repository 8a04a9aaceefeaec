/*
 * Wraps a native Opus encoder that turns float PCM frames into compressed packets. The constructor
 * validates rate, channels and application mode, creates the handle, applies the bitrate from
 * VoiceChatInfo.bitrate and allocates one output buffer that every encode reuses; BitRate reads
 * and writes the same setting later. encode copies each packet out into a fresh array, init resets
 * the native state and Dispose releases the handle once.
 */
using System;
using UnityEngine;

public class OpusEncoder : IDisposable
{
    private IntPtr _encoder = IntPtr.Zero;
    private byte[] _bufEncoded;
    /// <summary>
    /// Read from the shared VoiceChatInfo setting when the encoder is constructed, so later changes
    /// there do not affect this instance.
    /// </summary>
    int _bitrate = VoiceChatInfo.bitrate;

    public OpusEncoder(int _Fs, eOpusChannel _Channels, eOpusApplication _application)
    {
        if (_Fs != 8000 && _Fs != 12000 && _Fs != 16000 && _Fs != 24000 && _Fs != 48000)
        {
            throw new ArgumentOutOfRangeException("_Fs");
        }
        if (_Channels != eOpusChannel.Mono && _Channels != eOpusChannel.Stereo)
        {
            throw new ArgumentOutOfRangeException("_Channels");
        }
        if (_application != eOpusApplication.Voip && _application != eOpusApplication.Audio && _application != eOpusApplication.RestrictedLowDelay)
        {
            throw new ArgumentOutOfRangeException("_application");
        }
        Fs = _Fs;
        InputCh = _Channels;
        Applciation = _application;
        // 4000 bytes is the output capacity passed to the encoder for every packet.
        MaxDataBytes = 4000;

        IntPtr _error;
		_encoder = VoiceChatWrapperOpus.opus_encoder_create(Fs, InputCh, Applciation, out _error);
		// A nonzero code is only logged; construction continues and the ctl calls below run on
		// whatever handle was returned.
		if ((int)_error != 0)
		{
			Debug.LogError("" + (eOpusErrorCode)(int)_error);
		}

		// If the encoder rejects the configured bitrate, a second request sets -1000 instead, and
		// that call's result is not checked.
		int ret = VoiceChatWrapperOpus.opus_encoder_ctl(_encoder, eOpusCTLSetReq.Bitrate, _bitrate);
		if (ret != 0)
		{
			VoiceChatWrapperOpus.opus_encoder_ctl(_encoder, eOpusCTLSetReq.Bitrate, -1000);
        }
        _bufEncoded = new byte[MaxDataBytes];
	}
    public int Fs
    {
        get;
        private set;
    }
    public eOpusChannel InputCh
    {
        get;
        private set;
    }
    public eOpusApplication Applciation
    {
        get;
        private set;
    }
    public int MaxDataBytes
    {
        get;
        private set;
    }
    public int BitRate
    {
        get
        {
            int ret = 0;
            // The value is queried from the encoder on each read rather than cached, so it
            // reflects the constructor's setting, its fallback or a later set.
            VoiceChatWrapperOpus.opus_encoder_ctl(_encoder, eOpusCTLGetReq.Bitrate, out ret);
            return ret;
        }
        set
        {
			VoiceChatWrapperOpus.opus_encoder_ctl(_encoder, eOpusCTLSetReq.Bitrate, value);
        }
    }
    public void init()
    {
        if (IntPtr.Zero == _encoder)
        {
            return;
        }

        eOpusErrorCode _error = VoiceChatWrapperOpus.opus_encoder_init(_encoder, Fs, InputCh, Applciation);
        if (_error != 0)
        {
            Debug.LogError("" + _error);
        }
    }

    public byte encode(float[] _pcm, out byte[] _encodedVoice)
    {
        // _pcm.Length is passed as the frame size, so the array must be exactly one valid Opus
        // frame; at 24000 Hz mono a 20 ms frame is 480 samples.
        Int16 _y = (Int16)VoiceChatWrapperOpus.opus_encode_float(_encoder, _pcm, _pcm.Length, _bufEncoded, MaxDataBytes);

        // Zero or negative means nothing was written or an error code; the caller gets an empty
        // array and a size of 0.
        if(0 >= _y)
        {
            Debug.LogError("" + (eOpusErrorCode)_y);
            _encodedVoice = new byte[0];
            return 0;
        }
        else
        {
			// A fresh array is returned each time, so the caller can keep it while _bufEncoded is
			// reused for the next frame.
			_encodedVoice = new byte[(int)_y];
			Buffer.BlockCopy(_bufEncoded, 0, _encodedVoice, 0, _y * sizeof(byte));

            // The length is narrowed to a byte, so a 300-byte packet is reported as 44.
            return (byte)_y;
        }
    }

    public void Dispose()
    {
        if (IntPtr.Zero == _encoder)
        {
            return;
        }

        VoiceChatWrapperOpus.opus_encoder_destroy(_encoder);
        // Zeroing the handle makes repeated Dispose or a later init a no-op.
        _encoder = IntPtr.Zero;
    }
}
