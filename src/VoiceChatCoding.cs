/*
 * packetVoice carries an encoded voice clip as two byte lists. Opus pairs an encoder and a decoder
 * built for one sample rate and channel layout, and exposes them through the Compress interface
 * that presets use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct packetVoice {
    public List<byte> listDatas;
    public List<byte> listLength;

    /// <summary>
    /// Builds new lists from the source, so the copy and the original do not share storage.
    /// </summary>
    public packetVoice(packetVoice _packet) {
        listDatas = new List<byte>(_packet.listDatas);
        listLength = new List<byte>(_packet.listLength);
    }
}

public class Opus : Compress {
    OpusEncoder encoder;
    OpusDecoder decoder;

    public Opus(int _frequency, eOpusChannel _channel = eOpusChannel.Mono, eOpusApplication _application = eOpusApplication.Voip) {
        encoder = new OpusEncoder(_frequency, _channel, _application);
        decoder = new OpusDecoder(_frequency, _channel);
    }

    public byte encode(float[] _input, out byte[] _encodedVoice) {
        if (encoder == null)
            throw new NullReferenceException("Opus Encoder is null");
        // The encoded bytes come back through the out parameter and the encoder's byte result is
        // passed through.
        return encoder.encode(_input, out _encodedVoice);
    }

    public float[] decode(List<byte> _encodedVoice) {
        if (decoder == null)
            throw new NullReferenceException("Opus Decoder is null");
        return decoder.decode(_encodedVoice);
    }

    public float[] decode(byte[] _encodedVoice) {
        if (decoder == null)
            throw new NullReferenceException("Opus Decoder is null");
        // The whole array is decoded, using its full length.
        return decoder.decode(_encodedVoice, _encodedVoice.Length);
    }

    public void initEncoder() {
        encoder.init();
    }

    public void initDecoder() {
        decoder.init();
    }
}
