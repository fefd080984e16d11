/*
 * Plain record of one chosen audio configuration: codec id, bitrate, sample rate and channel
 * layout. Nothing checks that these choices are among those an AudioCodecDescriptor lists as
 * supported.
 */
namespace CYDANO.Shared.Data.Gui
{
    public class AudioSettings
    {
        private AudioCodecId codecId;
        private Bitrate bitrate;
        private SampleRate sampleRate;
        private Channels channels;

        public AudioSettings(AudioCodecId codecId, Bitrate bitrate, SampleRate sampleRate, Channels channels)
        {
            this.codecId = codecId;
            this.bitrate = bitrate;
            this.sampleRate = sampleRate;
            this.channels = channels;
        }

        /// <summary>
        /// Leaves Bitrate null, since Bitrate is a class; the other members take their types'
        /// defaults.
        /// </summary>
        public AudioSettings()
        {
        }

        public AudioCodecId CodecId
        {
            get { return codecId; }
            set { codecId = value; }
        }

        public Bitrate Bitrate
        {
            get { return bitrate; }
            set { bitrate = value; }
        }

        public SampleRate SampleRate
        {
            get { return sampleRate; }
            set { sampleRate = value; }
        }

        public Channels Channels
        {
            get { return channels; }
            set { channels = value; }
        }
    }
}
