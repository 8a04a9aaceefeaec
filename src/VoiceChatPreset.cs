/// <summary>
/// Maps a preset id to a Preset subclass, returning null for unmapped values such as 0. A Preset
/// holds a sample rate and frame size, and builds its Compress codec lazily through _initCodec on
/// the first encode or decode. initEncoder and initDecoder do nothing until then. Opus8K uses 8000
/// Hz with 320-sample frames, which is 40 ms per frame, over mono VoIP Opus.
/// </summary>
public static class PresetEnum
{
    public static Preset create(ePreset _idx)
    {
        switch (_idx)
        {
            case ePreset.eOpus8K:
                return new Opus8K();

            case ePreset.eOpus16K:
                return new Opus16K();

            case ePreset.eOpus24K:
                return new Opus24K();
        }

        // Reached for any byte value cast to ePreset that has no case above.
        return null;
    }

    public enum ePreset : byte
    {
        /// <summary>
        /// Values start at 1, so default(ePreset) is 0, which is not a member.
        /// </summary>
        eOpus8K = 1,
        eOpus16K,
        eOpus24K,
    }
}

public abstract class Preset
{
    public readonly int frequency;
    public readonly int frameSize;

    protected Compress useCompress;

    protected abstract void _initCodec();

    /// <summary>
    /// Leaves frequency and frameSize at 0.
    /// </summary>
    protected Preset() {
        frequency = 0;
        frameSize = 0;
    }

    protected Preset(int _freq, int _size)
    {
        frequency = _freq;
        frameSize = _size;
    }

    public byte encode(float[] _input, out byte[] _encodedVoice)
    {
        // The first encode or decode creates the codec, so a subclass's _initCodec must set
        // useCompress.
        if (useCompress == null)
            _initCodec();
        return useCompress.encode(_input, out _encodedVoice);
    }

    public float[] decode(System.Collections.Generic.List<byte> _encodedVoice)
    {
        if (useCompress == null)
            _initCodec();
        return useCompress.decode(_encodedVoice);
    }

    public float[] decode(byte[] _encodedVoice)
    {
        if (useCompress == null)
            _initCodec();
        return useCompress.decode(_encodedVoice);
    }

    public void initEncoder()
    {
        // Silently does nothing before the codec has been created by an encode or decode.
        if (useCompress == null)
            return;
        useCompress.initEncoder();
    }

    public void initDecoder()
    {
        if (useCompress == null)
            return;
        useCompress.initDecoder();
    }
}

public class Opus8K : Preset
{
    public Opus8K() : base(8000, 320) { }
    
    protected override void _initCodec()
    {
        useCompress = new Opus(frequency, eOpusChannel.Mono, eOpusApplication.Voip);
    }
}
