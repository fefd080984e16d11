/*
 * Describes an audio codec for the GUI: its id, its names, the sample rates, bitrates and channel
 * layouts it supports, and which entry of each array is the default. Each default is stored only
 * as an index into its array. The DefaultSampleRate, DefaultBitrate and DefaultChannels properties
 * translate between that index and the value, searching the array on set and indexing it on get.
 * The arrays must therefore be assigned before a default is set or read. Replacing an array later
 * leaves the stored index pointing at whatever now sits in that position.
 */
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class AudioCodecDescriptor
    {
        private AudioCodecId id;
        private string name;
        private string shortName;
        private SampleRate[] supportedSampleRates;
        private Bitrate[] supportedBitrates;
        private Channels[] supportedChannels;
        private int defaultSampleRateIndex;
        private int defaultBitrateIndex;
        private int defaultChannelsIndex;

        /// <summary>
        /// Value-based overload: the arrays are assigned first because the Default* setters below
        /// search them. A default not found in its array throws InvalidOperationException from the
        /// constructor.
        /// </summary>
        public AudioCodecDescriptor(AudioCodecId id, string name, string shortName,
                                    SampleRate[] supportedSampleRates, Bitrate[] supportedBitrates,
                                    Channels[] supportedChannels,
                                    SampleRate defaultSampleRate, Bitrate defaultBitrate, Channels defaultChannels)
        {
            this.id = id;
            this.name = name;
            this.shortName = shortName;
            this.supportedSampleRates = supportedSampleRates;
            this.supportedBitrates = supportedBitrates;
            this.supportedChannels = supportedChannels;
            this.DefaultSampleRate = defaultSampleRate;
            this.DefaultBitrate = defaultBitrate;
            this.DefaultChannels = defaultChannels;
        }

        /// <summary>
        /// Index-based overload: indices are stored without any check, so an index outside its
        /// array only fails later, when the matching Default* getter throws
        /// IndexOutOfRangeException.
        /// </summary>
        public AudioCodecDescriptor(AudioCodecId id, string name, string shortName,
                                    SampleRate[] supportedSampleRates, Bitrate[] supportedBitrates,
                                    Channels[] supportedChannels,
                                    int defaultSampleRateIndex, int defaultBitrateIndex, int defaultChannelsIndex)
        {
            this.id = id;
            this.name = name;
            this.shortName = shortName;
            this.supportedSampleRates = supportedSampleRates;
            this.supportedBitrates = supportedBitrates;
            this.supportedChannels = supportedChannels;
            this.defaultSampleRateIndex = defaultSampleRateIndex;
            this.defaultBitrateIndex = defaultBitrateIndex;
            this.defaultChannelsIndex = defaultChannelsIndex;
        }

        /// <summary>
        /// Leaves the arrays null and every index 0, so the Default* getters and setters throw
        /// NullReferenceException until the arrays are set.
        /// </summary>
        public AudioCodecDescriptor(AudioCodecId id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public AudioCodecDescriptor()
        {
        }

        public AudioCodecId Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }

        public SampleRate[] SupportedSampleRates
        {
            get { return supportedSampleRates; }
            set { supportedSampleRates = value; }
        }

        public Bitrate[] SupportedBitrates
        {
            get { return supportedBitrates; }
            set { supportedBitrates = value; }
        }

        public Channels[] SupportedChannels
        {
            get { return supportedChannels; }
            set { supportedChannels = value; }
        }

        public int DefaultSampleRateIndex
        {
            get {return defaultSampleRateIndex;}
            set {defaultSampleRateIndex = value;}
        }

        public SampleRate DefaultSampleRate
        {
            get {return supportedSampleRates[defaultSampleRateIndex];}
            set
            {
                // Linear search using each element's Equals, and with duplicates the first match
                // wins. For example, rates equal to 22050, 44100 and 48000 with value 44100 set
                // the index to 1.
                for (int i = 0; i < supportedSampleRates.Length; i++)
                {
                    if (supportedSampleRates[i].Equals(value))
                    {
                        defaultSampleRateIndex = i;
                        return;
                    }
                }
                // The stored index is left unchanged when no element matches.
                throw new InvalidOperationException(String.Format("Invalid DefaultSampleRate value: \"{0}\"", value));
            }
        }

        public int DefaultBitrateIndex
        {
            get {return defaultBitrateIndex;}
            set {defaultBitrateIndex = value;}
        }

        public Bitrate DefaultBitrate
        {
            get {return supportedBitrates[defaultBitrateIndex];}
            set
            {
                // Matching goes through Bitrate.Equals, which compares the two Rational values, so
                // a separately constructed Bitrate can match an array entry.
                for (int i = 0; i < supportedBitrates.Length; i++)
                {
                    if (supportedBitrates[i].Equals(value))
                    {
                        defaultBitrateIndex = i;
                        return;
                    }
                }
                throw new InvalidOperationException(String.Format("Invalid DefaultBitrate value: \"{0}\"", value));
            }
        }

        public int DefaultChannelsIndex
        {
            get {return defaultChannelsIndex;}
            set {defaultChannelsIndex = value;}
        }

        public Channels DefaultChannels
        {
            get {return supportedChannels[defaultChannelsIndex];}
            set
            {
                for (int i = 0; i < supportedChannels.Length; i++)
                {
                    if (supportedChannels[i].Equals(value))
                    {
                        defaultChannelsIndex = i;
                        return;
                    }
                }
                throw new InvalidOperationException(String.Format("Invalid DefaultChannels value: \"{0}\"", value));
            }
        }

        /// <summary>
        /// Returns the display name alone, which is null after the parameterless constructor.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
