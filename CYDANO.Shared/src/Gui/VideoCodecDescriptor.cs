/*
 * Describes one video codec: its names and the frame rates, bitrates and resolutions it supports,
 * each with a default. Defaults are stored as indexes into the supported arrays. The
 * DefaultFramerate, DefaultBitrate and DefaultResolution properties translate between an index and
 * the element it points to. Reading one indexes its array directly, and setting one searches the
 * array with Equals and stores the position of the first match. The arrays must therefore be in
 * place before any of these is read or set.
 */
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class VideoCodecDescriptor
    {
        private VideoCodecId id;
        private string name;
        private string shortName;
        private Framerate[] supportedFramerates;
        private Bitrate[] supportedBitrates;
        private Resolution[] supportedResolutions;
        private int defaultFramerateIndex;
        private int defaultBitrateIndex;
        private int defaultResolutionIndex;

        public VideoCodecDescriptor(VideoCodecId id, string name, string shortName, Framerate[] supportedFramerates, Bitrate[] supportedBitrates, Resolution[] supportedResolutions, int defaultFramerateIndex, int defaultBitrateIndex, int defaultResolutionIndex)
        {
            this.id = id;
            this.name = name;
            this.shortName = shortName;
            this.supportedFramerates = supportedFramerates;
            this.supportedBitrates = supportedBitrates;
            this.supportedResolutions = supportedResolutions;
            this.defaultFramerateIndex = defaultFramerateIndex;
            this.defaultBitrateIndex = defaultBitrateIndex;
            this.defaultResolutionIndex = defaultResolutionIndex;
        }

        /// <summary>
        /// Leaves the supported arrays null and all default indexes 0. The value-based default
        /// properties can't be used until the arrays are assigned.
        /// </summary>
        public VideoCodecDescriptor(VideoCodecId id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// The arrays are assigned before the default setters run because each setter searches its
        /// array. Reversing the order would make the searches run over null arrays.
        /// </summary>
        public VideoCodecDescriptor(VideoCodecId id, string name, string shortName, Framerate[] supportedFramerates, Bitrate[] supportedBitrates, Resolution[] supportedResolutions, Framerate defaultFramerate, Bitrate defaultBitrate, Resolution defaultResolution)
        {
            this.id = id;
            this.name = name;
            this.shortName = shortName;
            this.supportedFramerates = supportedFramerates;
            this.supportedBitrates = supportedBitrates;
            this.supportedResolutions = supportedResolutions;
            // Each value must equal an element of its array, or the constructor throws
            // InvalidOperationException.
            this.DefaultFramerate = defaultFramerate;
            this.DefaultBitrate = defaultBitrate;
            this.DefaultResolution = defaultResolution;
        }

        public VideoCodecDescriptor()
        {
        }

        public VideoCodecId Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string ShortName { get { return shortName; } set { shortName = value; } }
        public Framerate[] SupportedFramerates { get { return supportedFramerates; } set { supportedFramerates = value; } }
        public Bitrate[] SupportedBitrates { get { return supportedBitrates; } set { supportedBitrates = value; } }
        public Resolution[] SupportedResolutions { get { return supportedResolutions; } set { supportedResolutions = value; } }
        public int DefaultFramerateIndex { get { return defaultFramerateIndex; } set { defaultFramerateIndex = value; } }

        public Framerate DefaultFramerate
        {
            get
            {
                // Throws IndexOutOfRangeException when the index is outside the array, and
                // NullReferenceException when the array is null.
                return this.supportedFramerates[this.defaultFramerateIndex];
            }

            set
            {
                // A linear search with the element type's Equals, where the first position wins
                // among duplicates. For example, with rates {25/1, 30/1, 25/1}, setting 25/1
                // stores index 0.
                for (int c = 0; c < this.supportedFramerates.Length; c++)
                {
                    if (this.supportedFramerates[c].Equals(value))
                    {
                        this.defaultFramerateIndex = c;
                        return;
                    }
                }
                // Reached only when no element matches; the stored index keeps its previous value.
                throw new InvalidOperationException(string.Format("Invalid DefaultFramerate value: \"{0}\"", value));
            }
        }

        public int DefaultBitrateIndex { get { return defaultBitrateIndex; } set { defaultBitrateIndex = value; } }

        public Bitrate DefaultBitrate
        {
            get
            {
                return this.supportedBitrates[this.defaultBitrateIndex];
            }

            set
            {
                for (int c = 0; c < this.supportedBitrates.Length; c++)
                {
                    // The same search as DefaultFramerate, using Bitrate's own Equals.
                    if (this.supportedBitrates[c].Equals(value))
                    {
                        this.defaultBitrateIndex = c;
                        return;
                    }
                }
                throw new InvalidOperationException(string.Format("Invalid DefaultBitrate value: \"{0}\"", value));
            }
        }

        public int DefaultResolutionIndex { get { return defaultResolutionIndex; } set { defaultResolutionIndex = value; } }

        public Resolution DefaultResolution
        {
            get
            {
                return this.supportedResolutions[this.defaultResolutionIndex];
            }

            set
            {
                for (int c = 0; c < this.supportedResolutions.Length; c++)
                {
                    // Resolution.Equals ignores Abbr, so a value with a different label still
                    // selects the element of the same size.
                    if (this.supportedResolutions[c].Equals(value))
                    {
                        this.defaultResolutionIndex = c;
                        return;
                    }
                }
                throw new InvalidOperationException(string.Format("Invalid DefaultResolution value: \"{0}\"", value));
            }
        }

        /// <summary>
        /// Display text is the full name, which is null if unset.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
