// Stand-in for the ClipExtractor library's SmartDownloader: downloads a file over HTTP on a
// background thread with progress, completion and cancelling.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using ClipExtractor.Shared.Utilities.DownloadObjects;

namespace ClipExtractor.Shared.Utilities
{
    public class SmartDownloader
    {
        private volatile bool cancelled;
        private volatile HttpWebRequest request;

        public event EventHandler<SmartDownloadProgressChangedEventArgs> DownloadProgressChanged;

        public event AsyncCompletedEventHandler DownloadFileCompleted;

        /// <summary>
        /// Returns at once. Progress is raised on the download thread when the percentage changes;
        /// DownloadFileCompleted follows once, with Error or Cancelled set. A failed or cancelled
        /// download leaves no file.
        /// </summary>
        public void DownloadFileAsync(string url, string file)
        {
            var thread = new Thread(() => Download(url, file));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Stops the running download; its DownloadFileCompleted has Cancelled set.
        /// </summary>
        public void CancelAsync()
        {
            cancelled = true;
            var running = request;
            if (running != null)
            {
                running.Abort();
            }
        }

        private void Download(string url, string file)
        {
            Exception error = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                if (cancelled)
                {
                    return;
                }
                using (var response = request.GetResponse())
                using (var input = response.GetResponseStream())
                using (var output = File.Create(file))
                {
                    long total = response.ContentLength;
                    long received = 0;
                    int lastPercentage = -1;
                    var buffer = new byte[8192];
                    int read;
                    while (!cancelled && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        received += read;
                        int percentage = total > 0 ? (int)(received * 100 / total) : 0;
                        if (percentage != lastPercentage && DownloadProgressChanged != null)
                        {
                            lastPercentage = percentage;
                            DownloadProgressChanged(this, new SmartDownloadProgressChangedEventArgs(percentage));
                        }
                    }
                    if (!cancelled && total > 0 && received != total)
                    {
                        throw new WebException("The download ended after " + received + " of " + total + " bytes.");
                    }
                }
            }
            catch (Exception ex)
            {
                if (!cancelled)
                {
                    error = ex;
                }
            }
            finally
            {
                if (cancelled || error != null)
                {
                    try { File.Delete(file); } catch { }
                }
                if (DownloadFileCompleted != null)
                {
                    DownloadFileCompleted(this, new AsyncCompletedEventArgs(error, cancelled, null));
                }
            }
        }
    }
}
