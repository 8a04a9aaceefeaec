/// <summary>
/// Channel count as libopus takes it.
/// </summary>
public enum eOpusChannel
{
    Mono = 1,
    Stereo = 2,
}
