/// <summary>
/// libopus's OPUS_SET_*_REQUEST numbers for opus_encoder_ctl.
/// </summary>
public enum eOpusCTLSetReq
{
    Bitrate = 4002,
}
