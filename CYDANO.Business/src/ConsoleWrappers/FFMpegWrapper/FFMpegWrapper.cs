using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace CYDANO.Business.ConsoleWrappers.FFMpegWrapper
{
    /// <summary>
    /// Runs ffmpeg ("ffmpeg.exe" beside the program when present, else "ffmpeg" from the PATH) with the
    /// given arguments, reading progress from the "Duration:" and "time=" lines of its stderr.
    /// </summary>
    public class FFMpegWrapper
    {
        private string arguments;
        private int timeout;
        private bool gettingScreenshot;
        private int? startTime;
        private int? duration;
        private Process process;
        private bool stopped;
        private readonly object syncRoot = new object();
        private readonly StringBuilder errorText = new StringBuilder();

        /// <param name="timeout">Milliseconds after which ffmpeg is stopped; 0 for none.</param>
        public FFMpegWrapper(string arguments, int timeout)
        {
            this.arguments = arguments;
            this.timeout = timeout;
        }

        public event EventHandler ScreenshotDone;

        /// <summary>
        /// Percents (0-99) of the output written so far.
        /// </summary>
        public event Action<object, int> ProgressChanged;

        /// <summary>
        /// When set, ScreenshotDone is raised after ffmpeg ends successfully.
        /// </summary>
        public bool GettingScreenshot { get { return gettingScreenshot; } set { gettingScreenshot = value; } }

        /// <summary>
        /// Seconds skipped in the source (-ss), taken off its duration for the progress.
        /// </summary>
        public int? StartTime { get { return startTime; } set { startTime = value; } }

        /// <summary>
        /// Seconds of output asked for (-t), when shorter than the source.
        /// </summary>
        public int? Duration { get { return duration; } set { duration = value; } }

        /// <summary>
        /// What ffmpeg wrote to stderr.
        /// </summary>
        public string ErrorText { get { return errorText.ToString(); } }

        public static string ExecutablePath
        {
            get
            {
                string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
                return File.Exists(local) ? local : "ffmpeg";
            }
        }

        public void RunAsync()
        {
            Thread thread = new Thread(() => Run());
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs ffmpeg to its end and returns its exit code; -1 when stopped before it started.
        /// </summary>
        public int Run()
        {
            ProcessStartInfo info = new ProcessStartInfo(ExecutablePath, "-hide_banner -y -nostdin " + arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardError = true;
            info.RedirectStandardInput = true;
            lock (syncRoot)
            {
                if (stopped)
                    return -1;
                process = Process.Start(info);
            }
            process.StandardInput.Close();
            Timer timer = timeout > 0 ? new Timer(state => Stop(), null, timeout, Timeout.Infinite) : null;
            try
            {
                ReadErrorOutput(process.StandardError);
                process.WaitForExit();
            }
            finally
            {
                if (timer != null)
                    timer.Dispose();
            }
            int exitCode = process.ExitCode;
            process.Dispose();
            // ffmpeg ends well but writes nothing when the frame asked for lies past the end.
            if (exitCode == 0 && gettingScreenshot && ErrorText.IndexOf("Output file is empty", StringComparison.Ordinal) < 0 && ScreenshotDone != null)
                ScreenshotDone(this, EventArgs.Empty);
            return exitCode;
        }

        /// <summary>
        /// Kills ffmpeg; does not wait for it.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                stopped = true;
                try
                {
                    if (process != null && !process.HasExited)
                        process.Kill();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        // ffmpeg ends its progress lines with '\r', so lines are split by hand.
        private void ReadErrorOutput(StreamReader reader)
        {
            double? total = null;
            StringBuilder line = new StringBuilder();
            int c;
            while ((c = reader.Read()) >= 0)
            {
                if (c != '\r' && c != '\n')
                {
                    line.Append((char)c);
                    continue;
                }
                if (line.Length == 0)
                    continue;
                string text = line.ToString();
                line.Length = 0;
                errorText.AppendLine(text);
                if (!total.HasValue)
                {
                    double? sourceDuration = ParseTime(text, "Duration: ");
                    if (sourceDuration.HasValue)
                    {
                        total = sourceDuration.Value - (startTime ?? 0);
                        if (duration.HasValue && duration.Value < total)
                            total = duration.Value;
                    }
                }
                double? time = ParseTime(text, "time=");
                if (time.HasValue && total.HasValue && total.Value > 0 && ProgressChanged != null)
                {
                    ProgressChanged(this, (int)Math.Max(0, Math.Min(99, time.Value * 100 / total.Value)));
                }
            }
        }

        // "hh:mm:ss.ff" after the key, in seconds; null when absent or "N/A".
        private static double? ParseTime(string text, string key)
        {
            int index = text.IndexOf(key, StringComparison.Ordinal);
            if (index < 0)
                return null;
            string[] parts = text.Substring(index + key.Length).Split(' ', ',')[0].Split(':');
            double hours, minutes, seconds;
            if (parts.Length != 3
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out hours)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out minutes)
                || !double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                return null;
            return hours * 3600 + minutes * 60 + seconds;
        }
    }
}
