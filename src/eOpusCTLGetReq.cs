/// <summary>
/// libopus's OPUS_GET_*_REQUEST numbers for opus_encoder_ctl.
/// </summary>
public enum eOpusCTLGetReq
{
    Bitrate = 4003,
}
