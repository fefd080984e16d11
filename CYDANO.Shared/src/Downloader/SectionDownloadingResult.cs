/*
 * Outcome of downloading one section: an int section id with AsyncWorkResult's success and
 * cancelled flags, printed as, for example, SectionId = 2, Success = False, Cancelled = True. It
 * carries no task id.
 */
using System;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Downloader
{
    public class SectionDownloadingResult : AsyncWorkResult
    {
        private int sectionId;

        public int SectionId
        {
            get {return sectionId;}
            set {sectionId = value;}
        }

        public SectionDownloadingResult()
            : base()
        {
        }

        public SectionDownloadingResult(int sectionId, bool success, bool cancelled)
            : base(success, cancelled)
        {
            this.sectionId = sectionId;
        }

        public override string ToString()
        {
            return String.Format("SectionId = {0}, Success = {1}, Cancelled = {2}", sectionId, Success, Cancelled);
        }
    }
}
