// Stand-in for the ClipExtractor library's DownloadHelper: probes a media URL over HTTP for the
// file type it serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ClipExtractor.Shared.Utilities.DownloadObjects;

namespace ClipExtractor.Shared.Utilities
{
    public class DownloadHelper
    {
        private static readonly Dictionary<string, string> extensions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "video/mp4", ".mp4" }, { "video/webm", ".webm" }, { "video/x-flv", ".flv" }, { "video/3gpp", ".3gp" },
            { "video/x-msvideo", ".avi" }, { "video/x-matroska", ".mkv" }, { "audio/mpeg", ".mp3" }
        };

        /// <summary>
        /// Sends a HEAD request and calls back on the calling thread; a failed request throws.
        /// </summary>
        public void GetDownloadInfo(Action<DownloadInfo> callback, string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "HEAD";
            string contentType;
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                contentType = (response.ContentType ?? "").Split(';')[0].Trim();
            }

            string extension;
            if (!extensions.TryGetValue(contentType, out extension))
            {
                extension = Path.GetExtension(new Uri(url).AbsolutePath);
            }
            callback(new DownloadInfo { FileExtension = extension });
        }
    }
}
