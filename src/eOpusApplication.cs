/// <summary>
/// libopus's OPUS_APPLICATION_* values.
/// </summary>
public enum eOpusApplication
{
    Voip = 2048,
    Audio = 2049,
    RestrictedLowDelay = 2051,
}
