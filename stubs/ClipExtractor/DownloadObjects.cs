// Stand-in for the ClipExtractor library's download objects.
namespace ClipExtractor.Shared.Utilities.DownloadObjects
{
    public class DownloadInfo
    {
        /// <summary>
        /// With its dot, e.g. ".mp4".
        /// </summary>
        public string FileExtension { get; set; }
    }

    public class SmartDownloadProgressChangedEventArgs : System.EventArgs
    {
        public SmartDownloadProgressChangedEventArgs(int progressPercentage)
        {
            ProgressPercentage = progressPercentage;
        }

        public int ProgressPercentage { get; private set; }
    }
}
