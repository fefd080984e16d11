// Stand-in for MediaLibrary.Helpers (pointer helpers of the FFmpeg binding): a codec "pointer"
// is a handle into a table of codec long names kept here (handle n = entry n - 1; 0 = none).
using System;
using System.Collections.Generic;
using MediaLibrary.AVLib.Data;

namespace MediaLibrary.Helpers
{
    public static class AVHelpers
    {
        private static readonly List<string> codecNames = new List<string>();

        public static AVCodec PtrToAVCodec(this IntPtr codec)
        {
            int index = codec.ToInt32() - 1;
            lock (codecNames)
            {
                if (index < 0 || index >= codecNames.Count)
                    throw new ArgumentException("Not a codec handle", "codec");
                return new AVCodec { long_name = codecNames[index] };
            }
        }

        internal static IntPtr CodecHandle(string longName)
        {
            lock (codecNames)
            {
                int index = codecNames.IndexOf(longName);
                if (index < 0)
                {
                    codecNames.Add(longName);
                    index = codecNames.Count - 1;
                }
                return new IntPtr(index + 1);
            }
        }
    }
}
