/*
 * Holds the video part of a conversion: the codec, the frame size, bitrate and rate to produce,
 * and two on/off flags. Resolution and Framerate may hold their SameAsSource marker values, which
 * their numeric text forms refuse to format. ConvertationSettings.IsMusic reads CodecId from this
 * class.
 */
namespace CYDANO.Shared.Data.Gui
{
    public class VideoSettings
    {
        private VideoCodecId codecId;
        private Resolution resolution;
        private Bitrate bitrate;
        private Framerate framerate;
        private bool deinterlace;
        private bool fixedResolution;

        public VideoSettings(VideoCodecId codecId, Resolution resolution, Bitrate bitrate, Framerate framerate, bool deinterlace, bool fixedResolution)
        {
            this.codecId = codecId;
            this.resolution = resolution;
            this.bitrate = bitrate;
            this.framerate = framerate;
            this.deinterlace = deinterlace;
            this.fixedResolution = fixedResolution;
        }

        /// <summary>
        /// Leaves every reference null and both flags false; CodecId takes the zero value of
        /// VideoCodecId.
        /// </summary>
        public VideoSettings()
        {
        }

        public VideoCodecId CodecId { get { return codecId; } set { codecId = value; } }
        public Resolution Resolution { get { return resolution; } set { resolution = value; } }
        public Bitrate Bitrate { get { return bitrate; } set { bitrate = value; } }
        public Framerate Framerate { get { return framerate; } set { framerate = value; } }
        public bool Deinterlace { get { return deinterlace; } set { deinterlace = value; } }
        public bool FixedResolution { get { return fixedResolution; } set { fixedResolution = value; } }
    }
}
