/*
 * Holds one row of the main task grid. It ties a task id to either a local file or a web address,
 * and to its progress, converted file name and optional per-task conversion settings. Each
 * constructor fills only the fields for its kind of source and leaves the other kind's fields at
 * their defaults. The Source argument is stored as passed and is not checked against the
 * constructor used.
 */
using CYDANO.Shared.Data.Downloader;
using MovieFinderSolutionId = CYDANO.Shared.Data.MovieFinder.Enums.MovieFinderSolutionId;

namespace CYDANO.Shared.Data.Gui
{
    public class MainGridViewItem
    {
        /// <summary>
        /// Local-file form: sets the file name plus the format and length texts. Url, SolutionId
        /// and MovieUrlProbe stay null or default.
        /// </summary>
        public MainGridViewItem(int taskId, MediaSource source, string fileName, string formatString, string lengthString, string shortName)
        {
            this.taskId = taskId;
            this.source = source;
            this.fileName = fileName;
            this.formatString = formatString;
            this.lengthString = lengthString;
            this.shortName = shortName;
        }

        /// <summary>
        /// Web form: sets the address, the finder solution and the probe result. FileName,
        /// FormatString and LengthString stay null.
        /// </summary>
        public MainGridViewItem(int taskId, MediaSource source, string url, MovieFinderSolutionId solutionId, WebResponseData movieUrlProbe, string shortName)
        {
            this.taskId = taskId;
            this.source = source;
            this.url = url;
            this.solutionId = solutionId;
            this.movieUrlProbe = movieUrlProbe;
            this.shortName = shortName;
        }

        public MainGridViewItem()
        {
        }

        public int TaskId { get { return this.taskId; } set { this.taskId = value; } }
        /// <summary>
        /// Neither constructor sets this, so it starts at 0 until assigned.
        /// </summary>
        public int TaskProgress { get { return this.taskProgress; } set { this.taskProgress = value; } }
        public MediaSource Source { get { return this.source; } set { this.source = value; } }
        public string FileName { get { return this.fileName; } set { this.fileName = value; } }
        public string Url { get { return this.url; } set { this.url = value; } }
        public MovieFinderSolutionId SolutionId { get { return this.solutionId; } set { this.solutionId = value; } }
        public WebResponseData MovieUrlProbe { get { return this.movieUrlProbe; } set { this.movieUrlProbe = value; } }
        public string FormatString { get { return this.formatString; } set { this.formatString = value; } }
        public string LengthString { get { return this.lengthString; } set { this.lengthString = value; } }
        public string ShortName { get { return shortName; } set { shortName = value; } }
        public string ConvertedFileName { get { return this.convertedFileName; } set { this.convertedFileName = value; } }
        /// <summary>
        /// Null unless assigned; neither constructor sets it.
        /// </summary>
        public ConvertationSettings CustomSettings { get { return this.customSettings; } set { this.customSettings = value; } }

        private int taskId;
        private int taskProgress;
        private MediaSource source;
        private string fileName;
        private string url;
        private MovieFinderSolutionId solutionId;
        private WebResponseData movieUrlProbe;
        private string formatString;
        private string lengthString;
        private string shortName;
        private string convertedFileName;
        private ConvertationSettings customSettings;

        /// <summary>
        /// An unset Source defaults to File, the first member.
        /// </summary>
        public enum MediaSource
        {
            File,
            Web
        }
    }
}
