/*
 * Holds the fixed catalogue of output formats and codecs that the UI offers and that GetArguments
 * turns into ffmpeg options. The option arrays are built once and shared by the codec descriptors.
 * Each format lists the codec ids it allows, and the lookups find a descriptor by id with a linear
 * search that returns null when nothing matches. The returned arrays are the stored ones, so a
 * caller that changes an element changes it for everyone. Static initializers run in textual
 * order, so formats must stay above videoFormats and audioOnlyFormats, which are filtered from it.
 */
using System;
using CYDANO.Shared.Data.Gui;

namespace CYDANO.Business.Helpers
{
    /// <summary>
    /// The formats and codecs the UI offers. Every call returns the same descriptor objects, because
    /// combo boxes select them by reference. ShortName holds the ffmpeg muxer or encoder name.
    /// </summary>
    public static class GuiHelper
    {
        /// <summary>
        /// SameAsSource comes first in each option list. 24000/1001 and 30000/1001 are the
        /// fractional film and NTSC rates, about 23.976 and 29.97 frames per second.
        /// </summary>
        private static readonly Framerate[] framerates =
            {
                Framerate.SameAsSource, new Framerate(new Rational(24000, 1001), "Film"), new Framerate(new Rational(24, 1)),
                new Framerate(new Rational(25, 1), "PAL"), new Framerate(new Rational(30000, 1001), "NTSC"), new Framerate(new Rational(30, 1))
            };

        private static readonly Bitrate[] videoBitrates =
            {
                Bitrate.SameAsSource, new Bitrate(500), new Bitrate(1000), new Bitrate(1500), new Bitrate(2000), new Bitrate(3000), new Bitrate(5000)
            };

        /// <summary>
        /// Width then height; GetArguments scales and pads the picture to these sizes.
        /// </summary>
        private static readonly Resolution[] resolutions =
            {
                Resolution.SameAsSource, new Resolution(320, 240, "QVGA"), new Resolution(480, 320), new Resolution(640, 480, "VGA"),
                new Resolution(720, 480), new Resolution(960, 640), new Resolution(1024, 768), new Resolution(1280, 720, "HD"),
                new Resolution(1920, 1080, "Full HD")
            };

        private static readonly Bitrate[] audioBitrates =
            {
                Bitrate.SameAsSource, new Bitrate(64), new Bitrate(96), new Bitrate(128), new Bitrate(160), new Bitrate(192), new Bitrate(256), new Bitrate(320)
            };

        private static readonly SampleRate[] sampleRates =
            {
                SampleRate.SameAsSource, new SampleRate(22050), new SampleRate(32000), new SampleRate(44100), new SampleRate(48000)
            };

        /// <summary>
        /// Same as source offers only same-as-source options, so nothing beyond "copy" is written
        /// for it. None and NotSupported carry no ffmpeg name, because GetArguments drops the
        /// stream before it would read one.
        /// </summary>
        private static readonly VideoCodecDescriptor[] videoCodecs =
            {
                new VideoCodecDescriptor(VideoCodecId.SameAsSource, "Same as source", "copy", new[] { Framerate.SameAsSource }, new[] { Bitrate.SameAsSource }, new[] { Resolution.SameAsSource }, 0, 0, 0),
                new VideoCodecDescriptor(VideoCodecId.None, "None"),
                new VideoCodecDescriptor(VideoCodecId.NotSupported, "Not supported"),
                new VideoCodecDescriptor(VideoCodecId.H264, "H.264", "libx264", framerates, videoBitrates, resolutions, 0, 0, 0),
                new VideoCodecDescriptor(VideoCodecId.Mpeg4, "MPEG-4", "mpeg4", framerates, videoBitrates, resolutions, 0, 3, 0)
            };

        /// <summary>
        /// AAC offers 5.1 channels, while MP3 offers at most stereo.
        /// </summary>
        private static readonly AudioCodecDescriptor[] audioCodecs =
            {
                new AudioCodecDescriptor(AudioCodecId.SameAsSource, "Same as source", "copy", new[] { SampleRate.SameAsSource }, new[] { Bitrate.SameAsSource }, new[] { Channels.SameAsSource }, 0, 0, 0),
                new AudioCodecDescriptor(AudioCodecId.None, "None"),
                new AudioCodecDescriptor(AudioCodecId.NotSupported, "Not supported"),
                new AudioCodecDescriptor(AudioCodecId.Aac, "AAC", "aac", sampleRates, audioBitrates, new[] { Channels.SameAsSource, Channels.Mono, Channels.Stereo, Channels.Dolby51 }, 3, 3, 2),
                new AudioCodecDescriptor(AudioCodecId.Mp3, "MP3", "libmp3lame", sampleRates, audioBitrates, new[] { Channels.SameAsSource, Channels.Mono, Channels.Stereo }, 3, 3, 2)
            };

        /// <summary>
        /// ShortName is passed to ffmpeg's -f. MP3's null video codec list makes it audio-only, and
        /// the three device formats allow only H.264 video with AAC audio.
        /// </summary>
        private static readonly FormatDescriptor[] formats =
            {
                new FormatDescriptor(FormatId.Avi, "AVI", "avi", new[] { "avi" }, new[] { AudioCodecId.SameAsSource, AudioCodecId.Mp3, AudioCodecId.Aac }, new[] { VideoCodecId.SameAsSource, VideoCodecId.Mpeg4, VideoCodecId.H264 }, 0, 1, 1),
                new FormatDescriptor(FormatId.Mp3, "MP3", "mp3", new[] { "mp3" }, new[] { AudioCodecId.SameAsSource, AudioCodecId.Mp3 }, null, 0, 1, 0),
                new FormatDescriptor(FormatId.Iphone, "iPhone", "mp4", new[] { "mp4" }, new[] { AudioCodecId.Aac }, new[] { VideoCodecId.H264 }, 0, 0, 0),
                new FormatDescriptor(FormatId.Ipad, "iPad", "mp4", new[] { "mp4" }, new[] { AudioCodecId.Aac }, new[] { VideoCodecId.H264 }, 0, 0, 0),
                new FormatDescriptor(FormatId.Ipod, "iPod", "mp4", new[] { "mp4", "m4v" }, new[] { AudioCodecId.Aac }, new[] { VideoCodecId.H264 }, 0, 0, 0)
            };

        /// <summary>
        /// Computed once from formats when the class is first used.
        /// </summary>
        private static readonly FormatDescriptor[] videoFormats = Array.FindAll(formats, f => f.SupportedVideoCodecs != null);
        private static readonly FormatDescriptor[] audioOnlyFormats = Array.FindAll(formats, f => f.SupportedVideoCodecs == null);

        public static FormatDescriptor[] GetFormats()
        {
            return formats;
        }

        public static FormatDescriptor[] GetVideoFormats()
        {
            return videoFormats;
        }

        public static FormatDescriptor[] GetAudioOnlyFormats()
        {
            return audioOnlyFormats;
        }

        /// <summary>
        /// Returns null when id is not in the table.
        /// </summary>
        public static FormatDescriptor GetFormat(FormatId id)
        {
            return Array.Find(formats, f => f.Id == id);
        }

        public static VideoCodecDescriptor GetVideoCodec(VideoCodecId id)
        {
            return Array.Find(videoCodecs, c => c.Id == id);
        }

        public static AudioCodecDescriptor GetAudioCodec(AudioCodecId id)
        {
            return Array.Find(audioCodecs, c => c.Id == id);
        }

        /// <summary>
        /// The descriptors of ids, in the same order.
        /// </summary>
        public static VideoCodecDescriptor[] GetVideoCodecs(VideoCodecId[] ids)
        {
            // An id with no descriptor gives a null element at its position.
            return Array.ConvertAll(ids, GetVideoCodec);
        }

        public static AudioCodecDescriptor[] GetAudioCodecs(AudioCodecId[] ids)
        {
            return Array.ConvertAll(ids, GetAudioCodec);
        }
    }
}
