/// <summary>
/// Frame length of one encoded packet, stored as twice its milliseconds:
/// VoiceChatUtil.getFrameSizeByDelay gives (rate / 1000) * value / 2 samples, which must equal
/// the presets' frame sizes (320, 640, 960 for 40 ms at 8, 16 and 24 kHz).
/// </summary>
public enum eEncodeFrame : byte
{
    eFrame40ms = 80,
}
