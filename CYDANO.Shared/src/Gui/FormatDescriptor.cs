/*
 * Describes one output format: its names, the file extensions it can use, and the audio and video
 * codecs it accepts. The three defaults are stored as indexes into Extensions,
 * SupportedAudioCodecs and SupportedVideoCodecs rather than as values. For example, the default
 * extension is Extensions[DefaultExtensionIndex].
 */
namespace CYDANO.Shared.Data.Gui
{
    public class FormatDescriptor
    {
        private FormatId id;
        private string name;
        private string shortName;
        private string[] extensions;
        private AudioCodecId[] supportedAudioCodecs;
        private VideoCodecId[] supportedVideoCodecs;
        /// <summary>
        /// These must lie within Extensions, SupportedAudioCodecs and SupportedVideoCodecs
        /// respectively. The constructor and setters store them as given, so they must be kept in
        /// range whenever an array is replaced.
        /// </summary>
        private int defaultExtensionIndex;
        private int defaultAudioCodecIndex;
        private int defaultVideoCodecIndex;

        public FormatDescriptor(FormatId id, string name, string shortName, string[] extensions, AudioCodecId[] supportedAudioCodecs, VideoCodecId[] supportedVideoCodecs, int defaultExtensionIndex, int defaultAudioCodecIndex, int defaultVideoCodecIndex)
        {
            this.id = id;
            this.name = name;
            this.shortName = shortName;
            this.extensions = extensions;
            this.supportedAudioCodecs = supportedAudioCodecs;
            this.supportedVideoCodecs = supportedVideoCodecs;
            this.defaultExtensionIndex = defaultExtensionIndex;
            this.defaultAudioCodecIndex = defaultAudioCodecIndex;
            this.defaultVideoCodecIndex = defaultVideoCodecIndex;
        }

        /// <summary>
        /// Leaves all arrays and names null and every default index 0.
        /// </summary>
        public FormatDescriptor()
        {
        }

        public FormatId Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string ShortName { get { return shortName; } set { shortName = value; } }
        public string[] Extensions { get { return extensions; } set { extensions = value; } }
        public AudioCodecId[] SupportedAudioCodecs { get { return supportedAudioCodecs; } set { supportedAudioCodecs = value; } }
        public VideoCodecId[] SupportedVideoCodecs { get { return supportedVideoCodecs; } set { supportedVideoCodecs = value; } }
        public int DefaultExtensionIndex { get { return defaultExtensionIndex; } set { defaultExtensionIndex = value; } }
        public int DefaultAudioCodecIndex { get { return defaultAudioCodecIndex; } set { defaultAudioCodecIndex = value; } }
        public int DefaultVideoCodecIndex { get { return defaultVideoCodecIndex; } set { defaultVideoCodecIndex = value; } }

        /// <summary>
        /// Returns the full name, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
