/*
 * Bundles the chosen output format with its video, audio and extra settings for one conversion,
 * plus a flag to skip conversion. IsMusic treats missing or unusable video settings as audio-only
 * output.
 */
namespace CYDANO.Shared.Data.Gui
{
    public class ConvertationSettings
    {
        private bool skipConvertation;
        private FormatId formatId;
        private VideoSettings videoSettings;
        private AudioSettings audioSettings;
        private OtherSettings otherSettings;

        public ConvertationSettings(FormatId formatId, VideoSettings videoSettings, AudioSettings audioSettings)
        {
            this.formatId = formatId;
            this.videoSettings = videoSettings;
            this.audioSettings = audioSettings;
            // The three-argument form always supplies an OtherSettings with no start or end time,
            // so OtherSettings is never null after it; the four-argument form stores whatever it
            // is given, null included.
            this.otherSettings = new OtherSettings();
        }

        public ConvertationSettings(FormatId formatId, VideoSettings videoSettings, AudioSettings audioSettings, OtherSettings otherSettings)
        {
            this.formatId = formatId;
            this.videoSettings = videoSettings;
            this.audioSettings = audioSettings;
            this.otherSettings = otherSettings;
        }

        /// <summary>
        /// Leaves every reference null and SkipConvertation false.
        /// </summary>
        public ConvertationSettings()
        {
        }

        public bool SkipConvertation { get { return this.skipConvertation; } set { this.skipConvertation = value; } }
        public FormatId FormatId { get { return this.formatId; } set { this.formatId = value; } }
        public VideoSettings VideoSettings { get { return this.videoSettings; } set { this.videoSettings = value; } }
        public AudioSettings AudioSettings { get { return this.audioSettings; } set { this.audioSettings = value; } }
        public OtherSettings OtherSettings { get { return this.otherSettings; } set { this.otherSettings = value; } }

        /// <summary>
        /// True when the output has no video.
        /// </summary>
        public bool IsMusic()
        {
            // A null VideoSettings short-circuits before CodecId is read, so settings with no
            // video part count as music instead of throwing.
            return this.videoSettings == null || this.videoSettings.CodecId == VideoCodecId.None || this.videoSettings.CodecId == VideoCodecId.NotSupported;
        }
    }
}
