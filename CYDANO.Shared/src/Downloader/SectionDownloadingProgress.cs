/*
 * Progress report for a single download section, identified by an int section id, with a long byte
 * count and AsyncProgress's nullable percentage. It derives straight from AsyncProgress, so it has
 * no task id. Unlike the other progress types shown, it has no parameterless constructor.
 */
using System;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Downloader
{
    public class SectionDownloadingProgress : AsyncProgress
    {
        private int sectionId;
        private long bytesDownloaded;

        public long BytesDownloaded
        {
            get {return bytesDownloaded;}
            set {bytesDownloaded = value;}
        }

        public int SectionId
        {
            get {return sectionId;}
            set {sectionId = value;}
        }

        public SectionDownloadingProgress(int sectionId, long bytesDownloaded, int? percents)
            : base(percents)
        {
            this.sectionId = sectionId;
            this.bytesDownloaded = bytesDownloaded;
        }

        public override string ToString()
        {
            return String.Format("SectionId = {0}, BytesDownloaded = {1}, Percents = {2}",
                            sectionId, bytesDownloaded, Percents.HasValue ? Percents.Value.ToString() : "[null]");
        }
    }
}
