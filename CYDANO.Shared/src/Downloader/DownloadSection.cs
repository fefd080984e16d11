/*
 * Mutable record for one part of a download: an integer id, a long start value, a long count of
 * bytes downloaded and an active flag. DownloadingResult keeps these records in an int-keyed
 * dictionary.
 */
namespace CYDANO.Shared.Data.Downloader
{
    public class DownloadSection
    {
        private int id;
        private long start;
        private long bytesDownloaded;
        private bool active;

        /// <summary>
        /// Sections created with this overload start out active.
        /// </summary>
        public DownloadSection(int id, long start, long bytesDownloaded)
            : this(id, start, bytesDownloaded, true)
        {
        }

        public DownloadSection(int id, long start, long bytesDownloaded, bool active)
        {
            this.id = id;
            this.start = start;
            this.bytesDownloaded = bytesDownloaded;
            this.active = active;
        }

        /// <summary>
        /// Leaves every field at its default, so Active is false here, unlike with the
        /// three-argument overload.
        /// </summary>
        public DownloadSection()
        {
        }

        public int Id
        {
            get {return id;}
            set {id = value;}
        }

        public long Start
        {
            get {return start;}
            set {start = value;}
        }

        public long BytesDownloaded
        {
            get {return bytesDownloaded;}
            set {bytesDownloaded = value;}
        }

        public bool Active
        {
            get {return active;}
            set {active = value;}
        }
    }
}
