/*
 * Holds preformatted display strings describing a media file and turns them into a flat list of
 * WPF inlines. Blank lines split the output into three groups: item type, video details, then
 * audio details.
 */
using System.Windows.Documents;
using System.Collections.Generic;
using MediaLibrary.AVLib;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Utilities;
using MediaLibrary.Helpers;
using CYDANO.Shared.Data;

namespace Client.MediaInfo
{
    /// <summary>
    /// Every property is a display string; MediaInfoProcessor fills them, using "n/a" where a
    /// stream is absent.
    /// </summary>
    public class MediaInfo
    {

        public string ItemType { get; set; }
        public string VideoCodec { get; set; }
        public string VideoBitrate { get; set; }
        public string FramePerSec { get; set; }
        public string Resolution { get; set; }
        public string AudioCodec { get; set; }
        public string SampleRate { get; set; }
        public string AudioBitrate { get; set; }
        public string Channels { get; set; }
    }

	public class MediaInfoGuiAssistant
	{
		/// <summary>
		/// New Inline objects are built on every call because a WPF inline can belong to only one
		/// parent. A null property simply adds nothing after its label, since string concatenation
		/// treats null as empty.
		/// </summary>
		public static List<Inline> GetMediaInfoInlines(MediaInfo info)
		{
            List<Inline> inlines = new List<Inline>
            {
                new Run { Text = "Item type: " + info.ItemType },
                new LineBreak(),
                new LineBreak(),
                new Run { Text = "Video codec: " + info.VideoCodec },
                new LineBreak(),
                new Run { Text = "Video bitrate: " + info.VideoBitrate },
                new LineBreak(),
                new Run { Text = "Video resolution: " + info.Resolution },
                new LineBreak(),
                new Run { Text = "FPS: " + info.FramePerSec },
                new LineBreak(),
                new LineBreak(),
                new Run { Text = "Audio bitrate: " + info.AudioBitrate },
                new LineBreak(),
                new Run { Text = "Sample rate: " + info.SampleRate },
                new LineBreak(),
                new Run { Text = "Channels: " + info.Channels },
            };

			return inlines;
		}
	}
}
