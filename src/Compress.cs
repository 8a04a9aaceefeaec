using System.Collections.Generic;

/// <summary>
/// A voice codec as a Preset uses it: encode returns the packet length (0 on failure), decode
/// returns the samples of one packet.
/// </summary>
public interface Compress
{
    byte encode(float[] _input, out byte[] _encodedVoice);
    float[] decode(List<byte> _encodedVoice);
    float[] decode(byte[] _encodedVoice);
    void initEncoder();
    void initDecoder();
}
