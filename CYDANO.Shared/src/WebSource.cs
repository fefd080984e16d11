/*
 * Holds a web source: the address to fetch, the file name to save it under, and the result of the
 * last download attempt. The parameterless constructor leaves all three at their defaults.
 */
using CYDANO.Shared.Data.Downloader;

namespace CYDANO.Shared.Data
{
    public class WebSource
    {
        private string url;
        private string targetFilename;
        private DownloadingResult lastDownloadingResult;
        /// <summary>
        /// Stores all three values as given, with no checks.
        /// </summary>
        public WebSource(string url, string targetFilename, DownloadingResult lastDownloadingResult)
        {
            this.url = url;
            this.targetFilename = targetFilename;
            this.lastDownloadingResult = lastDownloadingResult;
        }

        public WebSource()
        {
        }

        public string Url { get { return url; } set { url = value; } }
        public string TargetFilename { get { return targetFilename; } set { targetFilename = value; } }
        public DownloadingResult LastDownloadingResult { get { return lastDownloadingResult; } set { lastDownloadingResult = value; } }
    }
}
