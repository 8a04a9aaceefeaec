/// <summary>
/// libopus's return codes (OPUS_OK and the negative OPUS_* errors); the encoder and decoder cast
/// any native result to it for their log lines.
/// </summary>
public enum eOpusErrorCode
{
    OK = 0,
    BadArg = -1,
    BufferTooSmall = -2,
    InternalError = -3,
    InvalidPacket = -4,
    Unimplemented = -5,
    InvalidState = -6,
    AllocFail = -7,
}
