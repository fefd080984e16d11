/*
 * Creates a thumbnail image file for a media file and then runs a callback. On Windows 6.1 or
 * later, audio-only files get their shell thumbnail saved synchronously as PNG. Any other file
 * starts ffmpeg to grab one frame 3 seconds in, and the callback runs when ScreenshotDone fires.
 */
using CYDANO.Business.ConsoleWrappers.FFMpegWrapper;
using System;
using MediaLibrary.AVLib;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Client.Utilities;
using Microsoft.WindowsAPICodePack.Shell;

namespace Client.MediaInfo
{
	public class ThumbnailProcessor
	{
		public void BeginGettingThumbnail(string mediaFilePath, string thumbnailPath, Action actionToPerform)
		{
			if(System.Environment.OSVersion.Version >= new Version(6, 1) && mediaFilePath.IsAudioOnlyFile())
			{
				var shellFile = ShellFile.FromFilePath(mediaFilePath);
				shellFile.Thumbnail.FormatOption = ShellThumbnailFormatOption.ThumbnailOnly;
				// Any failure while extracting or saving the shell thumbnail is swallowed, and the
				// callback is then not run.
				try
				{
					using (var bitmap = shellFile.Thumbnail.Bitmap)
					{
						bitmap.Save(thumbnailPath, System.Drawing.Imaging.ImageFormat.Png);
					}
					actionToPerform();
				}
				catch { }
				shellFile.Dispose();
			}
			else
			{
				// Kept in a field for ScreenshotDoneHandler, so a later call made before the
				// screenshot finishes replaces the callback that will run.
				this.actionToPerform = actionToPerform;
				FFMpegWrapper taskWrapper = new FFMpegWrapper(@"-i """ + mediaFilePath + @""" -f image2 -vframes 1 -ss 3 """ + thumbnailPath + @"""", 6000);
				taskWrapper.ScreenshotDone += ScreenshotDoneHandler;
				taskWrapper.GettingScreenshot = true;
				taskWrapper.RunAsync();
			}
		}

		private void ScreenshotDoneHandler(object sender, EventArgs e)
		{
			if (actionToPerform != null)
				actionToPerform();
		}

		private Action actionToPerform;
	}
}
