/*
 * Progress report for a download task: the task id and nullable percentage from SubTaskProgress,
 * plus a long running byte count and an int speed. ToString gives, for example, TaskId = 1,
 * BytesDownloaded = 2048, Speed = 512, Percents = [null].
 */
using System;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Downloader
{
    public class DownloadingProgress : SubTaskProgress
    {
        private long bytesDownloaded;
        private int speed;

        public long BytesDownloaded
        {
            get {return bytesDownloaded;}
            set {bytesDownloaded = value;}
        }

        public int Speed
        {
            get {return speed;}
            set {speed = value;}
        }

        public DownloadingProgress()
            : base()
        {
        }

        public DownloadingProgress(int taskId, long bytesDownloaded, int speed, int? percents)
            : base(taskId, percents)
        {
            this.bytesDownloaded = bytesDownloaded;
            this.speed = speed;
        }

        public override string ToString()
        {
            return String.Format("TaskId = {0}, BytesDownloaded = {1}, Speed = {2}, Percents = {3}",
                TaskId, bytesDownloaded, speed, Percents.HasValue ? Percents.Value.ToString() : "[null]");
        }
    }
}
