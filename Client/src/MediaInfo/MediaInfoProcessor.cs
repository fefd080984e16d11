/*
 * Reads stream details for the file at FilePath through an AVLibContext and formats them as
 * display strings in a MediaInfo. Every field starts as "n/a" and is overwritten only for streams
 * the file actually has, so an audio-only file keeps "n/a" for every video field. FilePath must be
 * set before GetInfo is called.
 */
using System;
using MediaLibrary.Helpers;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Utilities;
using MediaLibrary.AVLib;
using MediaLibrary.AVLib.Data;

namespace Client.MediaInfo
{
	public class MediaInfoProcessor
	{
		delegate AVLibContext SourceMediaFileContextAccessor();
		private SourceMediaFileContextAccessor fileContextAccessor;
		
		/// <summary>
		/// The delegate is created once but reads FilePath only when invoked, so each GetInfo call
		/// opens a new context for the current path.
		/// </summary>
		private SourceMediaFileContextAccessor FileContextAccessor
		{
			get
			{
				if (fileContextAccessor == null)
					fileContextAccessor = new SourceMediaFileContextAccessor(() => new AVLibContext(FilePath));

				return fileContextAccessor;
			}
		}

		public string FilePath { get; set; }
		
		public Client.MediaInfo.MediaInfo GetInfo()
		{
			string unknown = "n/a";

            MediaInfo info = new MediaInfo()
			{
				AudioBitrate = unknown,
				AudioCodec = unknown,
				Channels = unknown,
				FramePerSec = unknown,
				Resolution = unknown,
				SampleRate = unknown,
				VideoBitrate = unknown,
				VideoCodec = unknown
			};

			AVLibContext avLibContext = FileContextAccessor();
			
			info.ItemType = ConversionUtilities.GetItemTypeText(FilePath);

			if (avLibContext.HasVideoStream)
			{
				AVCodecContext videoCodec = avLibContext.GetVideoCodecContext();
				AVStream videoStream = avLibContext.GetVideoStream();

				// A result of 0 is treated as unavailable and falls back to the codec context's
				// bit_rate.
				int detailedVideoStreamBitrate = ConversionUtilities.GetVideoBitrate(avLibContext.MediaFile.FullName);
				if (detailedVideoStreamBitrate == 0)
					detailedVideoStreamBitrate = videoCodec.bit_rate;
				info.VideoCodec = videoCodec.codec.PtrToAVCodec().long_name;
				info.VideoBitrate = ToKbitsPs(detailedVideoStreamBitrate);
				info.Resolution = new Resolution(videoCodec.width, videoCodec.height).ToString(false);
				// The frame rate is built from the stream's r_frame_rate numerator and
				// denominator.
				info.FramePerSec = new Framerate(new Rational(videoStream.r_frame_rate.num, videoStream.r_frame_rate.den)).ToString(true);
			}

			if (avLibContext.HasAudioStream)
			{
				AVCodecContext audioCodec = avLibContext.GetAudioCodecContext();
				info.AudioBitrate = ToKbitsPs(audioCodec.bit_rate);
				info.SampleRate = new SampleRate(audioCodec.sample_rate).ToString(false);
				info.Channels = new Channels(audioCodec.channels).ToString(false);
			}

			return info;
		}

		/// <summary>
		/// Converts bits per second to rounded kilobits. For example, 128000 becomes "128 kbps",
		/// and 192500 becomes "192 kbps" because Math.Round rounds a .5 midpoint to the even
		/// neighbour.
		/// </summary>
		private string ToKbitsPs(int bits)
		{
			return ((int)Math.Round((bits / 1000.00), 0)).ToString("D") + " kbps";
		}
	}
}
