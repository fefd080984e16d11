// Stand-in for MediaLibrary.AVLib.Data (FFmpeg's structures as the binding exposes them):
// only the fields its callers read.
using System;

namespace MediaLibrary.AVLib.Data
{
    public struct AVCodecContext
    {
        public int bit_rate;
        /// <summary>
        /// A handle into the codec table of MediaLibrary.Helpers; PtrToAVCodec() reads it.
        /// </summary>
        public IntPtr codec;
        public int width;
        public int height;
        public int sample_rate;
        public int channels;
    }

    public struct AVRational
    {
        public int num;
        public int den;
    }

    public struct AVStream
    {
        public AVRational r_frame_rate;
    }

    public struct AVCodec
    {
        public string long_name;
    }
}
