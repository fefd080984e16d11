/*
 * Makes small media files with ffmpeg in the per-test temp folder. It then checks the details
 * MediaInfoProcessor.GetInfo reports for a video and for an mp3 with cover art, checks that
 * ThumbnailProcessor writes a PNG for each, and checks that FFMpegWrapper raises no ScreenshotDone
 * when the seek point lies past the clip's end.
 */
using System;
using System.IO;
using System.Threading;
using Client.MediaInfo;
using CYDANO.Business.ConsoleWrappers.FFMpegWrapper;
using Xunit;

namespace Tests
{
    public class MediaInfoTests : TempFolderTests
    {
        private string MakeClip(string name, string arguments)
        {
            string path = Path.Combine(folder, name);
            // -y overwrites an existing file, and -nostdin keeps ffmpeg from reading console
            // input.
            TaskProcessorTests.Run("ffmpeg", "-nostdin -y -loglevel error " + arguments + " \"" + path + "\"");
            return path;
        }

        private string MakeVideo()
        {
            // Four seconds of 320x240 H.264 at 25 fps with stereo AAC at 44100 Hz, the values the
            // first group of asserts expects.
            return MakeClip("clip.mp4", "-f lavfi -i testsrc=duration=4:size=320x240:rate=25 -f lavfi -i sine=duration=4 -c:v libx264 -c:a aac -ar 44100 -ac 2");
        }

        // An mp3 with cover art: ffprobe lists the picture as a video stream.
        private string MakeSongWithCover()
        {
            // A single 64x64 red frame is stored as a PNG attached picture next to mono 22050 Hz
            // audio.
            return MakeClip("song.mp3", "-f lavfi -i sine=duration=2 -f lavfi -i color=c=red:size=64x64:duration=0.04 -map 0:a -map 1:v -c:v png -disposition:v attached_pic -ar 22050 -ac 1");
        }

        [Fact]
        public void MediaDetailsOfVideoAndOfSong()
        {
            MediaInfo video = new MediaInfoProcessor { FilePath = MakeVideo() }.GetInfo();
            Assert.Equal("MP4 file", video.ItemType);
            Assert.StartsWith("H.264", video.VideoCodec);
            Assert.Equal("320x240", video.Resolution);
            Assert.Equal("25", video.FramePerSec);
            Assert.Matches("^[1-9][0-9]* kbps$", video.VideoBitrate);
            // Accepts any value from 120 to 139 kbps, not one exact number.
            Assert.Matches("^1[23][0-9] kbps$", video.AudioBitrate);
            Assert.Equal("44100", video.SampleRate);
            Assert.Equal("2 (Stereo)", video.Channels);

            MediaInfo song = new MediaInfoProcessor { FilePath = MakeSongWithCover() }.GetInfo();
            // The cover picture must not be reported as video, so all four video fields read n/a.
            Assert.Equal(new[] { "n/a", "n/a", "n/a", "n/a" }, new[] { song.VideoCodec, song.VideoBitrate, song.Resolution, song.FramePerSec });
            Assert.Equal("22050", song.SampleRate);
            Assert.Equal("1 (Mono)", song.Channels);
        }

        [Fact]
        public void ThumbnailsOfVideoAndOfSongAreWrittenAsPng()
        {
            foreach (string media in new[] { MakeVideo(), MakeSongWithCover() })
            {
                string thumbnail = media + ".png";
                ManualResetEvent done = new ManualResetEvent(false);
                // The callback sets the event, and each file gets up to 20 s.
                new ThumbnailProcessor().BeginGettingThumbnail(media, thumbnail, () => done.Set());

                Assert.True(done.WaitOne(20000), media);
                byte[] head = new byte[4];
                using (FileStream stream = File.OpenRead(thumbnail))
                    stream.Read(head, 0, 4);
                // These are the first four bytes of the PNG signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, head);
            }

            // A clip shorter than the 3 s the screenshot is taken at gives none.
            string shortClip = MakeClip("short.mp4", "-f lavfi -i testsrc=duration=1:size=64x48:rate=25");
            bool shot = false;
            FFMpegWrapper wrapper = new FFMpegWrapper("-i \"" + shortClip + "\" -f image2 -vframes 1 -ss 3 \"" + shortClip + ".png\"", 6000) { GettingScreenshot = true };
            wrapper.ScreenshotDone += (sender, e) => shot = true;
            // The run is expected to return 0 even so; only the absent ScreenshotDone shows that
            // no picture was taken.
            Assert.Equal(0, wrapper.Run());
            Assert.False(shot);
        }
    }
}
