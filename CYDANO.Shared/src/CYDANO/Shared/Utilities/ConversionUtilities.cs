using System;
using System.IO;
using System.Linq;
using FFMpegCore;

namespace CYDANO.Shared.Utilities
{
    /// <summary>
    /// Helpers of the media details and the duplicate check.
    /// </summary>
    public static class ConversionUtilities
    {
        /// <summary>
        /// The file's type by its extension, e.g. "MP4 file".
        /// </summary>
        public static string GetItemTypeText(string path)
        {
            string extension = Path.GetExtension(path).TrimStart('.');
            return extension.Length == 0 ? "File" : extension.ToUpperInvariant() + " file";
        }

        /// <summary>
        /// Bits per second of the first video stream, read by ffprobe. When the stream states none
        /// (as in Matroska), the container's rate less its audio streams' rates; 0 when unknown.
        /// </summary>
        public static int GetVideoBitrate(string path)
        {
            IMediaAnalysis analysis = FFProbe.Analyse(path);
            if (analysis.PrimaryVideoStream == null)
                return 0;

            long bitrate = analysis.PrimaryVideoStream.BitRate.GetValueOrDefault();
            if (bitrate <= 0 && analysis.Format.BitRate.GetValueOrDefault() > 0)
                bitrate = analysis.Format.BitRate.Value - analysis.AudioStreams.Sum(a => a.BitRate.GetValueOrDefault());

            return bitrate > 0 ? (int)bitrate : 0;
        }

        /// <summary>
        /// Compares two audio bitrates (Bitrate.Value.Num, kbit/s). The markers -1 (same as source)
        /// and -2 (fixed) state no rate, so any real rate is bigger than them.
        /// </summary>
        public static bool IsFirstAudioBitrateBigger(int first, int second)
        {
            return first > second;
        }
    }
}
