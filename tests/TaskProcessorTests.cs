/*
 * Holds ffmpeg-based helpers that the other test classes also call, and tests TaskProcessor
 * itself. Run starts a program and returns its trimmed standard output. MakeClip, MakeTask and
 * Mp4Projection build the source file, Task and output settings that a processor consumes. The
 * tests start RunAsync, record events until WorkCompleated sets a wait handle, and check the
 * outputs with ffprobe; the last test compares GetArguments strings without running anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CYDANO.Business.Components.TaskProcessor;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Async;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Interfaces;
using Xunit;

namespace Tests
{
    public class TaskProcessorTests : TempFolderTests
    {
        internal static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // Standard error is drained asynchronously while standard output is read to the
                // end, so neither pipe can fill up and leave the child blocked on a write.
                process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        // A clip of testsrc video (MPEG-4) and a sine tone (MP3).
        internal static string MakeClip(string folder, int seconds, string size)
        {
            // The file is always named source.avi, so a second call in the same folder overwrites
            // it (-y).
            string path = Path.Combine(folder, "source.avi");
            // For 2 and "320x240" this asks for testsrc=duration=2:size=320x240 and a 2 s sine
            // tone, encoded as MPEG-4 video with MP3 audio.
            Run("ffmpeg", string.Format("-y -v error -f lavfi -i testsrc=duration={0}:size={1}:rate=25 -f lavfi -i sine=duration={0} -c:v mpeg4 -c:a libmp3lame \"{2}\"", seconds, size, path));
            return path;
        }

        internal static Task MakeTask(int guiTaskId, string source, params MediaFileProjection[] projections)
        {
            // Id and GuiTaskId both take the given number, which is how RunningTasksTests can stop
            // task 72 by its number.
            return new Task { Id = guiTaskId, GuiTaskId = guiTaskId, LocalSource = new LocalSource(source), Projections = new List<MediaFileProjection>(projections) };
        }

        internal static MediaFileProjection Mp4Projection(string file, Resolution size)
        {
            // H.264 at the given size with source bitrate and frame rate, and AAC at 128 kbit/s,
            // 44100 Hz stereo; the projection Id is always 1.
            var settings = new ConvertationSettings(FormatId.Iphone,
                new VideoSettings(VideoCodecId.H264, size, Bitrate.SameAsSource, Framerate.SameAsSource, false, true),
                new AudioSettings(AudioCodecId.Aac, new Bitrate(128), new SampleRate(44100), Channels.Stereo));
            return new MediaFileProjection { Id = 1, FileName = file, ConvertationSettings = settings };
        }

        private static string Probe(string file)
        {
            // ffprobe prints one csv line per stream, and joining the lines with ";" gives e.g.
            // "h264,480,320;aac" for a video with audio.
            return Run("ffprobe", "-v error -show_entries stream=codec_name,width,height -of csv=p=0 \"" + file + "\"").Replace("\n", ";");
        }

        [Fact]
        public void Job5_OneTaskWithTwoProjectionsWritesBothFiles()
        {
            string source = MakeClip(folder, 2, "320x240");
            MediaFileProjection mp4 = Mp4Projection(Path.Combine(folder, "out.mp4"), new Resolution(480, 320));
            MediaFileProjection mp3 = new MediaFileProjection
            {
                Id = 2, FileName = Path.Combine(folder, "out.mp3"),
                ConvertationSettings = new ConvertationSettings(FormatId.Mp3, new VideoSettings { CodecId = VideoCodecId.None },
                    new AudioSettings(AudioCodecId.Mp3, new Bitrate(128), new SampleRate(44100), Channels.Stereo))
            };
            Task task = MakeTask(5, source, mp4, mp3);
            var processor = new TaskProcessor(new List<Task> { task });
            var completed = new List<MediaFileProjection>();
            var progressKeys = new List<int>();
            int workCompleted = 0;
            var done = new ManualResetEvent(false);
            processor.ProgressChanged += (s, p) => { lock (progressKeys) progressKeys.AddRange(((TaskProcessorProgress)p).GuiTasksProgressDictionary.Keys); };
            // Only projections of this task that report Compleated are counted, in the order they
            // finished.
            processor.ConvertationCompleated += (s, t, p) => { if (t == task && p.Compleated) completed.Add(p); };
            processor.WorkCompleated += (s, r) => { workCompleted++; done.Set(); };

            processor.RunAsync();

            Assert.True(done.WaitOne(60000));
            // Gives a second WorkCompleated time to arrive, so the count of 1 below can catch a
            // duplicate.
            Thread.Sleep(200);
            Assert.Equal(1, workCompleted);
            Assert.Equal(new[] { mp4, mp3 }, completed);
            Assert.Contains(5, progressKeys);
            Assert.Equal("h264,480,320;aac", Probe(mp4.FileName));
            Assert.Equal("mp3", Probe(mp3.FileName));
        }

        [Fact]
        public void Job10_CancelDuringConversionStopsFfmpeg()
        {
            string source = MakeClip(folder, 20, "320x240");
            // Upscaling the 20 s source keeps ffmpeg busy long enough to cancel it while it runs.
            MediaFileProjection projection = Mp4Projection(Path.Combine(folder, "cancelled.mp4"), new Resolution(1920, 1080));
            var processor = new TaskProcessor(new List<Task> { MakeTask(10, source, projection) });
            MediaFileProjection canceled = null;
            IAsyncWorkResult result = null;
            var done = new ManualResetEvent(false);
            // Cancels from the progress handler once any percentage is reported; later reports may
            // call CancelAsync again.
            processor.ProgressChanged += (s, p) => { if (projection.ConvertingPercents > 0) processor.CancelAsync(); };
            processor.Canceled += (s, t, p) => canceled = p;
            processor.WorkCompleated += (s, r) => { result = r; done.Set(); };

            processor.RunAsync();

            Assert.True(done.WaitOne(60000));
            Assert.Same(projection, canceled);
            Assert.True(result.Cancelled);
            Assert.False(projection.Compleated);
            // The partial output file must be gone.
            Assert.False(File.Exists(projection.FileName));
            // Reads the cmdline of every /proc entry, which exists on Linux: no process may still
            // have the output file on its command line, meaning ffmpeg was stopped. Entries that
            // cannot be read count as empty.
            foreach (string process in Directory.GetDirectories("/proc"))
            {
                string commandLine = "";
                try { commandLine = File.ReadAllText(Path.Combine(process, "cmdline")); } catch (Exception) { }
                Assert.DoesNotContain(projection.FileName, commandLine);
            }
        }

        [Fact]
        public void SourceThatIsNotMediaRaisesErrorThenWorkCompleted()
        {
            string source = Path.Combine(folder, "notes.avi");
            File.WriteAllText(source, "not a media file");
            Task task = MakeTask(3, source, Mp4Projection(Path.Combine(folder, "never.mp4"), Resolution.SameAsSource));
            var processor = new TaskProcessor(new List<Task> { task });
            var events = new List<string>();
            var done = new ManualResetEvent(false);
            // Records "error" only when the event names this task and carries an error.
            processor.TaskProcerssorErrorOccurred += (s, t, e) => events.Add(t == task && e != null ? "error" : "wrong error");
            processor.ConvertationCompleated += (s, t, p) => events.Add("completed");
            processor.WorkCompleated += (s, r) => { events.Add(r.Success ? "success" : "work completed"); done.Set(); };

            processor.RunAsync();

            Assert.True(done.WaitOne(30000));
            // The error is expected first, then no completion, then a WorkCompleated whose result
            // is not Success.
            Assert.Equal(new[] { "error", "work completed" }, events);
        }

        [Fact]
        public void SettingsBecomeFfmpegOptions()
        {
            var sameAsSource = new ConvertationSettings(FormatId.Avi,
                new VideoSettings(VideoCodecId.SameAsSource, Resolution.SameAsSource, Bitrate.SameAsSource, Framerate.SameAsSource, false, false),
                new AudioSettings(AudioCodecId.SameAsSource, Bitrate.SameAsSource, SampleRate.SameAsSource, Channels.SameAsSource));
            // Same-as-source codecs become stream copies (-c:v copy, -c:a copy).
            Assert.Equal("-i \"a.mkv\" -c:v copy -c:a copy -f avi \"b.avi\"", TaskProcessor.GetArguments("a.mkv", "b.avi", sameAsSource));

            // An MP3 file holds MP3 audio only: "same as source" is encoded; no video.
            var music = new ConvertationSettings(FormatId.Mp3, new VideoSettings { CodecId = VideoCodecId.None }, sameAsSource.AudioSettings, new OtherSettings(10, 70));
            // OtherSettings(10, 70) becomes -ss 10 before the input and -t 60 (70 − 10), so the
            // second value is an end point, not a length.
            Assert.Equal("-ss 10 -i \"a.mkv\" -t 60 -vn -c:a libmp3lame -f mp3 \"b.mp3\"", TaskProcessor.GetArguments("a.mkv", "b.mp3", music));

            var fixedValues = new ConvertationSettings(FormatId.Avi,
                new VideoSettings(VideoCodecId.Mpeg4, new Resolution(640, 480), new Bitrate(1500), new Framerate(new Rational(25, 1)), true, false),
                new AudioSettings(AudioCodecId.NotSupported, null, null, null));
            // These settings put yadif ahead of the scale, and the second scale rounds each side
            // down to an even number, e.g. a width of 641 becomes trunc(641/2)*2 = 640; audio
            // codec NotSupported becomes -an.
            Assert.Equal("-i \"a.mkv\" -c:v mpeg4 -b:v 1500k -r 25 -vf \"yadif,scale=640:480:force_original_aspect_ratio=decrease,scale=trunc(iw/2)*2:trunc(ih/2)*2\" -an -f avi \"b.avi\"",
                TaskProcessor.GetArguments("a.mkv", "b.avi", fixedValues));

            fixedValues.VideoSettings = new VideoSettings(VideoCodecId.H264, new Resolution(480, 320), Bitrate.SameAsSource, Framerate.SameAsSource, false, true);
            fixedValues.AudioSettings = new AudioSettings(AudioCodecId.Aac, new Bitrate(128), new SampleRate(44100), Channels.Mono);
            // The same settings object is changed in place; with these values the output gets
            // -pix_fmt yuv420p and a pad that centres the picture in exactly 480x320, and Mono
            // becomes -ac 1.
            Assert.Equal("-i \"a.mkv\" -c:v libx264 -pix_fmt yuv420p -vf \"scale=480:320:force_original_aspect_ratio=decrease,pad=480:320:(ow-iw)/2:(oh-ih)/2\" -c:a aac -b:a 128k -ar 44100 -ac 1 -f avi \"b.avi\"",
                TaskProcessor.GetArguments("a.mkv", "b.avi", fixedValues));
        }
    }
}
