/*
 * Wraps a native Opus decoder handle for one sample rate and channel layout, turning encoded
 * packets into float PCM. The constructor checks the rate and channel count, sizes the scratch
 * buffers and creates the handle; init resets its state and Dispose destroys it once. Both decode
 * overloads share the same scratch buffers and return the shared pcm array, so each result is
 * overwritten by the next decode on the same instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpusDecoder : IDisposable
{
    private IntPtr _decoder = IntPtr.Zero;
    private byte[] bufEncoded;
    private float[] bufDecode;
    private float[] pcm;

    public OpusDecoder(int _Fs, eOpusChannel _Channels)
    {
        // Only the five rates Opus accepts pass; any other, such as 44100, throws before any
        // native call is made.
        if (_Fs != 8000 && _Fs != 12000 && _Fs != 16000 && _Fs != 24000 && _Fs != 48000)
        {
            throw new ArgumentOutOfRangeException("_Fs");
        }
        if (_Channels != eOpusChannel.Mono && _Channels != eOpusChannel.Stereo)
        {
            throw new ArgumentOutOfRangeException("_Channels");
        }
        Fs = _Fs;
        InputCh = _Channels;
        // The same 5760 serves as the byte capacity for an incoming packet and as the float
        // capacity and frame limit handed to the decoder.
        MaxDataBytes = 5760;
        bufDecode = new float[MaxDataBytes];
        bufEncoded = new byte[MaxDataBytes];

        IntPtr error = IntPtr.Zero;
        // The error value is not read here; init and Dispose skip their native call only when the
        // handle is zero.
        _decoder = VoiceChatWrapperOpus.opus_decoder_create(Fs, InputCh, out error);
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
    public int MaxDataBytes
    {
        get;
        private set;
    }
    public void init()
    {
        if (IntPtr.Zero == _decoder)
        {
            return;
        }

        eOpusErrorCode _error = VoiceChatWrapperOpus.opus_decoder_init(_decoder, Fs, InputCh);
        if (_error != 0)
        {
            Debug.LogError("" + _error);
        }
    }

    public float[] decode(List<byte> _encodedVoice)
    {
        // The buffer is recreated if it was replaced or resized, so CopyTo always has MaxDataBytes
        // of room; a list longer than that makes CopyTo throw.
        if (false == (bufEncoded != null && bufEncoded.Length == MaxDataBytes))
        {
            bufEncoded = new byte[MaxDataBytes];
        }

        _encodedVoice.CopyTo(bufEncoded);

        // The list's count is passed so the decoder reads only the valid prefix of the larger
        // scratch buffer.
        return decode(bufEncoded, _encodedVoice.Count);
    }

    public float[] decode(byte[] _encodedVoice, int _encodedLength)
    {
        if (false == (bufDecode != null && bufDecode.Length == MaxDataBytes))
        {
            bufDecode = new float[MaxDataBytes];
        }

        int _bandwidth = VoiceChatWrapperOpus.opus_packet_get_bandwidth(_encodedVoice);
        int len = 0;
        // When the packet's bandwidth cannot be read, null data is decoded instead, which asks
        // Opus for a concealment frame rather than failing outright.
        if (_bandwidth == -4) // OPUS_INVALID_PACKET
        {
            len = VoiceChatWrapperOpus.opus_decode_float(_decoder, null, 0, bufDecode, MaxDataBytes, 0);
            Debug.LogError("Invalid Packet");
        }
        else
        {
            len = VoiceChatWrapperOpus.opus_decode_float(_decoder, _encodedVoice, _encodedLength, bufDecode, MaxDataBytes, 0);
        }

        // Zero or negative means no samples or an Opus error code; the cast only names the code in
        // the log, and callers get null.
        if(0 >= len)
		{
            Debug.LogError("" + (eOpusErrorCode)len);
            return null;
        }

        // Decode returns samples per channel; the buffer holds them interleaved for every channel.
        len *= (int)InputCh;

		// pcm is reallocated only when the sample count changes, so fixed-size frames reuse one
		// array and a caller that keeps a result must copy it first.
		if (false == (pcm != null && len == pcm.Length))
		{
			pcm = new float[len];
		}

		// BlockCopy counts bytes, so 320 mono samples copy 1280 bytes.
		Buffer.BlockCopy(bufDecode, 0, pcm, 0, len * sizeof(float));

        return pcm;
	}

    public void Dispose()
    {
        if (IntPtr.Zero == _decoder)
        {
            return;
        }

        VoiceChatWrapperOpus.opus_decoder_destroy(_decoder);
        // Zeroing the handle makes a second Dispose, or a later init, a no-op.
        _decoder = IntPtr.Zero;
    }
}
