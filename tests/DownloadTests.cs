/*
 * Runs the Client's DownloadManager against a small HTTP site that runs as a separate process.
 * VideoSiteFixture writes two ffmpeg-made clips into the site folder, reserves a loopback port,
 * starts VideoSite.exe on that folder and port, and waits for its first output line. xUnit builds
 * the fixture once and hands it to every DownloadTests instance. The tests call the manager's
 * Begin methods and watch its events, waiting on reset events where the work finishes later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Client.Downloading;
using CYDANO.Shared.Settings;
using Xunit;
using Resolution = MovieFinder.ExtendedFinder.Resolution;

namespace Tests
{
    /// <summary>
    /// The stand-in video site (stubs/VideoSite) serving clip.360.mp4 and clip.720.mp4 from a temp
    /// folder on a free loopback port.
    /// </summary>
    public class VideoSiteFixture : IDisposable
    {
        /// <summary>
        /// Ends with a separator so the tests can append names such as "site" or "out" by plain
        /// concatenation; the "N" format gives 32 hex digits without hyphens.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "downloads-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        public readonly string SiteUrl;
        private readonly Process site;

        public VideoSiteFixture()
        {
            Directory.CreateDirectory(Folder + "site");
            MakeClip(Folder + "site/clip.360.mp4", "640x360");
            MakeClip(Folder + "site/clip.720.mp4", "1280x720");

            // Binding to port 0 lets the system pick a free port, and the listener is stopped
            // right after reading it so the site process can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SiteUrl = "http://127.0.0.1:" + port + "/";

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VideoSite.exe");
            string arguments = "\"" + Folder + "site\" " + port;
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // On Windows the exe starts directly; elsewhere mono runs it with the quoted exe path
            // as its first argument, e.g. mono "<base>/VideoSite.exe" "<Folder>site" 41234.
            site = Process.Start(new ProcessStartInfo(windows ? exe : "mono", windows ? arguments : "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks the constructor until the site prints its first line, so no test sends a
            // request before the port is open.
            site.StandardOutput.ReadLine(); // "Serving ..." once listening
        }

        public void Dispose()
        {
            // The process is killed and awaited before the folder it serves from is deleted.
            site.Kill();
            site.WaitForExit();
            Directory.Delete(Folder, true);
        }

        private static void MakeClip(string path, string size)
        {
            // Two seconds of test pattern at the given size plus a sine tone; -shortest stops at
            // the shorter input, and the .mp4 extension picks the container.
            TaskProcessorTests.Run("ffmpeg", "-loglevel error -f lavfi -i testsrc=duration=2:size=" + size +
                ":rate=25 -f lavfi -i sine=duration=2 -shortest \"" + path + "\"");
        }
    }

    /// <summary>
    /// Jobs 3 and 6 through the Client's DownloadManager against the stand-in video site.
    /// </summary>
    public class DownloadTests : IClassFixture<VideoSiteFixture>
    {
        private readonly string folder;
        private readonly string siteUrl;

        public DownloadTests(VideoSiteFixture site)
        {
            folder = site.Folder;
            siteUrl = site.SiteUrl;
        }

        [Fact]
        public void VideoLinkGivesTitleMediaUrlAndDefaultThumbnail()
        {
            string url = siteUrl + "watch?v=clip";
            var manager = new DownloadManager();
            DownloadManager.VideoInfoArgs found = null;
            DownloadManager.ThumbnailArgs thumbnail = null;
            manager.VideoFileNameFound += (s, e) => found = e;
            manager.ThumbnailDownloaded += (s, e) => thumbnail = e;

            manager.BeginGettingVideoFileName(url);
            manager.BeginGettingThumbnail(url);

            // These run straight after the Begin calls with no wait, so they pass only if both
            // events are raised before those calls return.
            Assert.Equal("clip", found.Title);
            Assert.Equal(url, found.Url);
            // The site offers clip.360.mp4 and clip.720.mp4, and the lookup is expected to give
            // the 720 one.
            Assert.Equal(siteUrl + "media/clip.720.mp4", found.MovieInfo.MovieUrl);
            Assert.Equal(url, thumbnail.Url);
            Assert.Equal("/Images/DefaultVideoImage.png", thumbnail.ThumbnaillocalPath);
        }

        [Fact]
        public void DownloadTakesThePreferredResolutionIntoTheDownloadsFolder()
        {
            // The setting is process-wide, so each test that downloads sets it again before it
            // starts.
            ApplicationSettings.Instance.ConvertedVideosFolder = folder + "out" + Path.DirectorySeparatorChar;
            var manager = new DownloadManager();
            var progress = new List<double>();
            DownloadManager.DownloadProgressArgs completed = null;
            var done = new ManualResetEventSlim();
            manager.DownloadProgressChanged += (s, e) => progress.Add(e.Progress);
            manager.DownloadCompleted += (s, e) => { completed = e; done.Set(); };

            manager.BeginDownloading(siteUrl + "watch?v=clip", "Clip title", Resolution.p720);

            // Wait returns false after 20 s, which fails the test instead of leaving it hanging.
            Assert.True(done.Wait(20000));
            Assert.Equal(Path.Combine(folder + "out" + Path.DirectorySeparatorChar + "Downloads\\", "Clip title.mp4"), completed.TargetFileName);
            Assert.Equal(File.ReadAllBytes(folder + "site/clip.720.mp4"), File.ReadAllBytes(completed.TargetFileName));
            Assert.Equal(100, progress[progress.Count - 1]);
        }

        [Fact]
        public void PageWithoutVideoIsNotFoundAndCancelStopsTheDownload()
        {
            var manager = new DownloadManager();
            string notFound = null;
            manager.VideoNotFound += (s, e) => notFound = e.VideoUrl;
            manager.BeginGettingVideoFileName(siteUrl);
            Assert.Equal(siteUrl, notFound);

            ApplicationSettings.Instance.ConvertedVideosFolder = folder + "out" + Path.DirectorySeparatorChar;
            var canceled = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            // Every progress report cancels all tasks from inside the handler, so the download is
            // stopped at its first report.
            manager.DownloadProgressChanged += (s, e) => manager.CancelAllTasks();
            manager.DownloadCanceled += (s, e) => canceled.Set();
            manager.DownloadCompleted += (s, e) => completed.Set();

            manager.BeginDownloading(siteUrl + "watch?v=clip", "Canceled", Resolution.p720);

            Assert.True(canceled.Wait(20000));
            // Completion must not follow the cancel within the next second.
            Assert.False(completed.Wait(1000));

            // A lookup that ends after the cancel starts no download.
            var late = new DownloadManager();
            var started = new ManualResetEventSlim();
            late.DownloadProgressChanged += (s, e) => started.Set();
            // A cancel made before anything is queued must still stop the download started
            // afterwards; one second without progress counts as no download.
            late.CancelAllTasks();
            late.BeginDownloading(siteUrl + "watch?v=clip", "Late", Resolution.p720);
            Assert.False(started.Wait(1000));
        }

        [Fact]
        public void FailedDownloadIsNotFoundNotCompleted()
        {
            string downloads = folder + "failing" + Path.DirectorySeparatorChar;
            ApplicationSettings.Instance.ConvertedVideosFolder = downloads;
            // A directory named Failing.mp4 occupies the path where the downloaded file would be
            // written, so the write fails; the manager must then raise VideoNotFound and never
            // DownloadCompleted.
            Directory.CreateDirectory(Path.Combine(downloads + "Downloads\\", "Failing.mp4"));
            var manager = new DownloadManager();
            var failed = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            manager.VideoNotFound += (s, e) => failed.Set();
            manager.DownloadCompleted += (s, e) => completed.Set();

            manager.BeginDownloading(siteUrl + "watch?v=clip", "Failing", Resolution.p720);

            Assert.True(failed.Wait(20000));
            Assert.False(completed.Wait(1000));
        }

        [Fact]
        public void ResolutionComparerPicksNearestAndLargest()
        {
            var comparer = ResolutionComparer.Current;
            // The asserts fix these rules: an exact match wins; wanting 720 from 480 and 1080
            // yields 480, not 1080; Unknown stays Unknown; the largest of 360, 1080 and 480 is
            // 1080; an empty list gives p240.
            Assert.Equal(Resolution.p720, comparer.GetNearestResolution(Resolution.p720, new[] { Resolution.p360, Resolution.p720 }));
            Assert.Equal(Resolution.p480, comparer.GetNearestResolution(Resolution.p720, new[] { Resolution.p480, Resolution.p1080 }));
            Assert.Equal(Resolution.Unknown, comparer.GetNearestResolution(Resolution.Unknown, new[] { Resolution.p360 }));
            Assert.Equal(Resolution.p1080, comparer.GetLargestResolution(new[] { Resolution.p360, Resolution.p1080, Resolution.p480 }));
            Assert.Equal(Resolution.p240, comparer.GetLargestResolution(new Resolution[0]));
        }
    }
}
