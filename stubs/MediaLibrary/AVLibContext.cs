// Stand-in for MediaLibrary.AVLib (an FFmpeg library binding): reads a media file's streams by
// handing on to FFMpegCore, which runs ffprobe by name: from the PATH, and on Windows ffprobe.exe
// beside the program first (Windows looks in the program's folder before the PATH).
using System;
using System.IO;
using System.Linq;
using FFMpegCore;
using MediaLibrary.AVLib.Data;
using MediaLibrary.Helpers;

namespace MediaLibrary.AVLib
{
    public class AVLibContext
    {
        private IMediaAnalysis analysis;
        private VideoStream video;

        /// <summary>
        /// Probes the file at once; a file ffprobe cannot read throws here.
        /// </summary>
        public AVLibContext(string path)
        {
            MediaFile = new FileInfo(path);
            analysis = FFProbe.Analyse(MediaFile.FullName);
            // A cover picture that an audio file carries is listed as a video stream: not one here.
            video = analysis.VideoStreams.FirstOrDefault(v => v.Disposition == null || !v.Disposition.ContainsKey("attached_pic") || !v.Disposition["attached_pic"]);
        }

        public FileInfo MediaFile { get; private set; }

        public bool HasVideoStream
        {
            get { return video != null; }
        }

        public bool HasAudioStream
        {
            get { return analysis.PrimaryAudioStream != null; }
        }

        public AVCodecContext GetVideoCodecContext()
        {
            return new AVCodecContext
            {
                bit_rate = (int)video.BitRate.GetValueOrDefault(),
                codec = AVHelpers.CodecHandle(video.CodecLongName),
                width = video.Width.GetValueOrDefault(),
                height = video.Height.GetValueOrDefault()
            };
        }

        /// <summary>
        /// r_frame_rate is ffprobe's own fraction, e.g. "30000/1001"; 0/0 when it gives none.
        /// </summary>
        public AVStream GetVideoStream()
        {
            AVStream stream = new AVStream();
            FFProbeStream probed = analysis.Raw.Streams.First(s => s.Index == video.Index);
            string[] parts = (probed.FrameRate ?? string.Empty).Split('/');
            int num, den;
            if (parts.Length == 2 && int.TryParse(parts[0], out num) && int.TryParse(parts[1], out den))
            {
                stream.r_frame_rate.num = num;
                stream.r_frame_rate.den = den;
            }
            return stream;
        }

        public AVCodecContext GetAudioCodecContext()
        {
            AudioStream audio = analysis.PrimaryAudioStream;
            return new AVCodecContext
            {
                bit_rate = (int)audio.BitRate.GetValueOrDefault(),
                codec = AVHelpers.CodecHandle(audio.CodecLongName),
                sample_rate = audio.SampleRateHz.GetValueOrDefault(),
                channels = audio.Channels.GetValueOrDefault()
            };
        }
    }
}
