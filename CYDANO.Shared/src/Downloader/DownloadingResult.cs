/*
 * Outcome of a download task. Beyond the task id and flags, it carries two byte counters, an
 * int-keyed dictionary of DownloadSection records, a nullable content length and a nullable
 * partial-content flag. Null in the nullable members is a distinct state that ToString prints as
 * [null].
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Downloader
{
    public class DownloadingResult : SubTaskWorkResult
    {
        private long bytesDownloaded;
        private long bytesDownloadedTotal;
        /// <summary>
        /// Holds DownloadSection objects by reference, so changing a section's fields also changes
        /// what this result reports.
        /// </summary>
        private Dictionary<int, DownloadSection> sectionsDictionary;
        private long? contentLength;
        private bool? serverSupportsPartialContent;

        public long BytesDownloaded
        {
            get {return bytesDownloaded;}
            set {bytesDownloaded = value;}
        }

        public long BytesDownloadedTotal
        {
            get {return bytesDownloadedTotal;}
            set {bytesDownloadedTotal = value;}
        }

        public Dictionary<int, DownloadSection> SectionsDictionary
        {
            get {return sectionsDictionary;}
            set {sectionsDictionary = value;}
        }

        public long? ContentLength
        {
            get {return contentLength;}
            set {contentLength = value;}
        }

        public bool? ServerSupportsPartialContent
        {
            get {return serverSupportsPartialContent;}
            set {serverSupportsPartialContent = value;}
        }

        public DownloadingResult()
            : base()
        {
        }

        /// <summary>
        /// Every field is set here. The dictionary is stored as passed, not copied; the
        /// parameterless overload leaves both counters at 0 and the dictionary and nullables null.
        /// </summary>
        public DownloadingResult(int taskId, bool success, bool cancelled,
                                 long bytesDownloaded, long bytesDownloadedTotal,
                                 Dictionary<int, DownloadSection> sectionsDictionary,
                                 long? contentLength, bool? serverSupportsPartialContent)
            : base(taskId, success, cancelled)
        {
            this.bytesDownloaded = bytesDownloaded;
            this.bytesDownloadedTotal = bytesDownloadedTotal;
            this.sectionsDictionary = sectionsDictionary;
            this.contentLength = contentLength;
            this.serverSupportsPartialContent = serverSupportsPartialContent;
        }

        public override string ToString()
        {
            // Nullable values print as [null] and the dictionary is shown only by count. For
            // example, content length 1000 and a null flag give ContentLength = 1000,
            // serverSupportsPartialContent = [null], SectionsDictionary contains 2 elements.
            return String.Format("TaskId = {0}, Success = {1}, Cancelled = {2}, BytesDownloaded = {3}, " +
                                 "BytesDownloadedTotal = {4}, ContentLength = {5}, serverSupportsPartialContent = {6}, SectionsDictionary {7}",
                TaskId, Success, Cancelled, bytesDownloaded, bytesDownloadedTotal,
                contentLength.HasValue ? contentLength.ToString() : "[null]",
                serverSupportsPartialContent.HasValue ? serverSupportsPartialContent.ToString() : "[null]",
                sectionsDictionary == null ? "is null" : String.Format("contains {0} elements", sectionsDictionary.Count));
                
        }
    }
}
