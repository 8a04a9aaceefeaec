/*
 * P/Invoke bindings to the native Opus codec, all using cdecl. A stream is created, tuned through
 * opus_encoder_ctl, fed one frame per call to opus_encode_float or opus_decode_float, and freed
 * with the matching destroy. Its IntPtr state must not be used after that. opus_encoder_ctl has
 * one overload that sets a value and one that reads a value through an out int.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Calls into libopus (Debian's libopus0, libopus.so.0). The numbers of the enums it takes are
/// libopus's own. The create functions hand the native int error back as an IntPtr, as the
/// encoder and decoder read it.
/// </summary>
public static class VoiceChatWrapperOpus
{
    const string LIB = "libopus.so.0";

    [DllImport(LIB, EntryPoint = "opus_encoder_create", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr _opus_encoder_create(int Fs, eOpusChannel channels, eOpusApplication application, out int error);

    /// <summary>
    /// The native call writes an int error; it is put into an IntPtr, where 0 means success in
    /// libopus.
    /// </summary>
    public static IntPtr opus_encoder_create(int Fs, eOpusChannel channels, eOpusApplication application, out IntPtr error)
    {
        int err;
        IntPtr st = _opus_encoder_create(Fs, channels, application, out err);
        error = new IntPtr(err);
        return st;
    }

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern eOpusErrorCode opus_encoder_init(IntPtr st, int Fs, eOpusChannel channels, eOpusApplication application);

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern int opus_encoder_ctl(IntPtr st, eOpusCTLSetReq request, int value);

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern int opus_encoder_ctl(IntPtr st, eOpusCTLGetReq request, out int value);

    /// <summary>
    /// frame_size counts samples per channel; the result is the packet length in bytes or a
    /// negative Opus error code.
    /// </summary>
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern int opus_encode_float(IntPtr st, float[] pcm, int frame_size, [Out] byte[] data, int max_data_bytes);

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern void opus_encoder_destroy(IntPtr st);

    [DllImport(LIB, EntryPoint = "opus_decoder_create", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr _opus_decoder_create(int Fs, eOpusChannel channels, out int error);

    public static IntPtr opus_decoder_create(int Fs, eOpusChannel channels, out IntPtr error)
    {
        int err;
        IntPtr st = _opus_decoder_create(Fs, channels, out err);
        error = new IntPtr(err);
        return st;
    }

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern eOpusErrorCode opus_decoder_init(IntPtr st, int Fs, eOpusChannel channels);

    /// <summary>
    /// Returns the decoded samples per channel or a negative error code; decode_fec 1 asks libopus
    /// to rebuild the lost previous frame from in-band FEC data.
    /// </summary>
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern int opus_decode_float(IntPtr st, byte[] data, int len, [Out] float[] pcm, int frame_size, int decode_fec);

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern int opus_packet_get_bandwidth(byte[] data);

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    public static extern void opus_decoder_destroy(IntPtr st);
}
