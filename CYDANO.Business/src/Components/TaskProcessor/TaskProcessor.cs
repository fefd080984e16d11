/*
 * Converts a list of tasks with ffmpeg, one projection at a time, on a background thread. It
 * reports progress, completion, cancellation and errors through events, all raised on that thread.
 * Run walks each task's projections and hands each one to Convert. Convert builds the command line
 * with GetArguments, runs an FFMpegWrapper synchronously, and deletes the output if the run is
 * cancelled or fails. The wrapper's percents flow through SetPercents into the projection, and
 * ReportProgress then averages everything again. CancelAsync and CancelTask may be called from
 * other threads; they share the cancel flags and the running wrapper with the worker under
 * syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using CYDANO.Business.ConsoleWrappers.FFMpegWrapper;
using CYDANO.Business.Helpers;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Async;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Interfaces;
using CYDANO.Shared.Utilities;

namespace CYDANO.Business.Components.TaskProcessor
{
    /// <summary>
    /// Converts every projection of every task with ffmpeg, one after another, on a background thread.
    /// </summary>
    public class TaskProcessor
    {
        /// <summary>
        /// Carries the GUI id of the task and the projection whose ConvertingPercents was just
        /// updated.
        /// </summary>
        public class MediaFileProjectionArgs : EventArgs
        {
            public int GuiTaskId { get; set; }
            public MediaFileProjection Projection { get; set; }
        }

        /// <summary>
        /// This is the caller's list itself, and Run enumerates it with foreach, so adding or
        /// removing tasks while the work runs makes that enumeration throw.
        /// </summary>
        private List<Task> tasks;
        /// <summary>
        /// Set once and never cleared, so a processor stays cancelled. It is volatile because Run
        /// and ReportProgress read it without taking syncRoot.
        /// </summary>
        private volatile bool cancelled;
        /// <summary>
        /// GUI ids cancelled one by one. Only Contains is used on it, so duplicate ids do no harm.
        /// </summary>
        private List<int> cancelledTasks = new List<int>();
        /// <summary>
        /// The wrapper now running, or null between conversions. Convert sets and clears it under
        /// syncRoot so that cancel calls can stop it.
        /// </summary>
        private FFMpegWrapper currentWrapper;
        /// <summary>
        /// Stays set after a conversion ends; CancelTask only reads it when currentWrapper is not
        /// null.
        /// </summary>
        private Task currentTask;
        private readonly object syncRoot = new object();

        public TaskProcessor(List<Task> tasks)
        {
            this.tasks = tasks;
        }

        /// <summary>
        /// A TaskProcessorProgress: GuiTaskId -> percents of that task, and the overall percents.
        /// </summary>
        public event Action<object, IAsyncProgress> ProgressChanged;
        /// <summary>
        /// Raised once when RunAsync's work ends, whatever happened.
        /// </summary>
        public event Action<object, IAsyncWorkResult> WorkCompleated;
        public event EventHandler<MediaFileProjectionArgs> ProjectionConversionProgressChanged;
        public event Action<object, Task, Exception> TaskProcerssorErrorOccurred;
        public event Action<TaskProcessor, Task, MediaFileProjection> ConvertationCompleated;
        /// <summary>
        /// Raised for each projection a cancel left unconverted.
        /// </summary>
        public event Action<TaskProcessor, Task, MediaFileProjection> Canceled;

        /// <summary>
        /// Returns at once; the work runs on a background thread.
        /// </summary>
        public void RunAsync()
        {
            Thread thread = new Thread(Run);
            // A background thread does not keep the application alive once its foreground threads
            // end.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Only flags the cancel and stops ffmpeg; does not wait.
        /// </summary>
        public void CancelAsync()
        {
            // Convert registers its wrapper under this same lock. So a cancel either finds that
            // wrapper here and stops it, or Convert sees the flag afterwards and stops the wrapper
            // itself before running it.
            lock (syncRoot)
            {
                cancelled = true;
                if (currentWrapper != null)
                    currentWrapper.Stop();
            }
        }

        /// <summary>
        /// Matches by GuiTaskId, not by Task.Id.
        /// </summary>
        public bool ContainsTask(int guiTaskId)
        {
            return tasks.Exists(t => t.GuiTaskId == guiTaskId);
        }

        public void CancelTask(int guiTaskId)
        {
            lock (syncRoot)
            {
                // The id is kept even for a task that is already done or not in this batch. Any of
                // its projections not yet converted are then reported through Canceled.
                cancelledTasks.Add(guiTaskId);
                // The null check comes first, so currentTask is never read before the first
                // conversion sets it.
                if (currentWrapper != null && currentTask.GuiTaskId == guiTaskId)
                    currentWrapper.Stop();
            }
        }

        private bool IsCancelled(Task task)
        {
            lock (syncRoot)
            {
                return cancelled || cancelledTasks.Contains(task.GuiTaskId);
            }
        }

        private void Run()
        {
            bool success = true;
            try
            {
                // Reports the starting percents before the first conversion.
                ReportProgress();
                foreach (Task task in tasks)
                {
                    // Iterates a snapshot, so event handlers may change task.Projections during
                    // the loop without breaking the enumeration.
                    foreach (MediaFileProjection projection in task.Projections.ToArray())
                    {
                        if (IsCancelled(task))
                        {
                            // Skipped projections still raise Canceled, one event each, without
                            // running ffmpeg.
                            OnCanceled(task, projection);
                            continue;
                        }
                        if (!Convert(task, projection))
                        {
                            success = false;
                            // Leaves only this task's loop: its remaining projections get no
                            // event, and the next task is still converted. For example, with task
                            // A holding a1 and a2 plus task B: if a1 fails, a2 is skipped
                            // silently, B runs, and the batch ends with success false.
                            break;
                        }
                    }
                }
            }
            finally
            {
                // In finally so listeners always learn that the work ended, even when an exception
                // escapes. A global cancel reports Success false and Cancelled true, while
                // CancelTask alone changes neither flag.
                if (WorkCompleated != null)
                    WorkCompleated(this, new TaskProcessorWorkResult(tasks, success && !cancelled, cancelled));
            }
        }

        // False when the conversion failed; the task's remaining projections are then skipped.
        private bool Convert(Task task, MediaFileProjection projection)
        {
            FFMpegWrapper wrapper;
            try
            {
                ConvertationSettings settings = projection.ConvertationSettings;
                // A timeout of 0 lets ffmpeg run as long as it needs. Any exception while building
                // the arguments or the wrapper, such as one from a FormatId missing from
                // GuiHelper's table, is reported through OnError and counts as a failure.
                wrapper = new FFMpegWrapper(GetArguments(task.LocalSource.FileName, projection.FileName, settings), 0);
                if (settings.OtherSettings != null)
                {
                    // The wrapper subtracts these from the source duration to get the total its
                    // percents are measured against.
                    wrapper.StartTime = settings.OtherSettings.StartTime;
                    wrapper.Duration = settings.OtherSettings.Duration;
                }
            }
            catch (Exception e)
            {
                OnError(task, e);
                return false;
            }
            // Wrapper percents reach the projection here; the lambda keeps this task and
            // projection.
            wrapper.ProgressChanged += (sender, percents) => SetPercents(task, projection, percents);
            lock (syncRoot)
            {
                currentWrapper = wrapper;
                currentTask = task;
                // Stopping before Run makes the wrapper return -1 without ever starting ffmpeg.
                if (cancelled || cancelledTasks.Contains(task.GuiTaskId))
                    wrapper.Stop();
            }
            // Starts the projection at 0 before ffmpeg writes any progress line.
            SetPercents(task, projection, 0);
            // Blocks this thread until ffmpeg exits or is killed.
            int exitCode = wrapper.Run();
            lock (syncRoot)
            {
                // Cleared so that a later cancel does not call Stop on a finished wrapper.
                currentWrapper = null;
            }
            // Checked before the exit code because a stopped run ends with -1 or a nonzero code,
            // which would otherwise be reported as an error.
            if (IsCancelled(task))
            {
                // Removes the partial output; DeleteFileSafely ignores failures such as a missing
                // file.
                FileUtilities.DeleteFileSafely(projection.FileName);
                OnCanceled(task, projection);
                // Returns true so Run keeps going and reports each of the task's remaining
                // projections as Canceled.
                return true;
            }
            if (exitCode != 0)
            {
                FileUtilities.DeleteFileSafely(projection.FileName);
                // The message carries ffmpeg's whole stderr so listeners can show why the
                // conversion failed.
                OnError(task, new InvalidOperationException(string.Format("ffmpeg could not convert \"{0}\" (exit code {1}):{2}{3}", task.LocalSource.FileName, exitCode, Environment.NewLine, wrapper.ErrorText)));
                return false;
            }
            projection.Compleated = true;
            // The wrapper caps its percents at 99, so 100 is reported only here, after success.
            SetPercents(task, projection, 100);
            if (ConvertationCompleated != null)
                ConvertationCompleated(this, task, projection);
            return true;
        }

        // No progress is reported once cancelled: callers cancel from inside ProgressChanged.
        private void SetPercents(Task task, MediaFileProjection projection, int percents)
        {
            // Covers both a global and a per-task cancel, so a stopped projection keeps its last
            // percents.
            if (IsCancelled(task))
                return;
            projection.ConvertingPercents = percents;
            if (ProjectionConversionProgressChanged != null)
                ProjectionConversionProgressChanged(this, new MediaFileProjectionArgs { GuiTaskId = task.GuiTaskId, Projection = projection });
            // Every ffmpeg progress line recomputes the averages over all tasks.
            ReportProgress();
        }

        // Percents of a task are the mean of its projections'; the overall percents the mean of all projections'.
        private void ReportProgress()
        {
            // Only a global cancel stops these reports; after CancelTask, the other tasks keep
            // reporting.
            if (cancelled || ProgressChanged == null)
                return;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            int sum = 0, count = 0;
            foreach (Task task in tasks)
            {
                int taskSum = 0;
                foreach (MediaFileProjection projection in task.Projections)
                {
                    // A projection with no percents counts as 0.
                    taskSum += projection.ConvertingPercents ?? 0;
                }
                // Integer division truncates: projections at 33 and 0 give 16.
                dictionary[task.GuiTaskId] = task.Projections.Count > 0 ? taskSum / task.Projections.Count : 0;
                sum += taskSum;
                count += task.Projections.Count;
            }
            // The overall value averages all projections, not the task values. Task A at {100, 50}
            // and task B at {0} give 150 / 3 = 50, whereas the mean of 75 and 0 would be 37.
            ProgressChanged(this, new TaskProcessorProgress(dictionary, count > 0 ? sum / count : 0));
        }

        private void OnCanceled(Task task, MediaFileProjection projection)
        {
            if (Canceled != null)
                Canceled(this, task, projection);
        }

        private void OnError(Task task, Exception e)
        {
            if (TaskProcerssorErrorOccurred != null)
                TaskProcerssorErrorOccurred(this, task, e);
        }

        /// <summary>
        /// ffmpeg arguments converting source to target with settings. SameAsSource copies a codec and
        /// leaves other values out; None and NotSupported drop the stream.
        /// </summary>
        public static string GetArguments(string source, string target, ConvertationSettings settings)
        {
            // Array.Find returns null for a FormatId not in the table, and the first use of format
            // below then throws.
            FormatDescriptor format = GuiHelper.GetFormat(settings.FormatId);
            OtherSettings other = settings.OtherSettings ?? new OtherSettings();
            StringBuilder args = new StringBuilder();
            // Placed before -i, -ss seeks in the input, so the output starts at StartTime.
            if (other.StartTime.HasValue)
                args.AppendFormat("-ss {0} ", other.StartTime.Value);
            args.AppendFormat("-i \"{0}\"", source);
            // Duration wins over EndTime; -to is written only when neither Duration nor StartTime
            // is set.
            if (other.Duration.HasValue)
                args.AppendFormat(" -t {0}", other.Duration.Value);
            else if (other.EndTime.HasValue && !other.StartTime.HasValue)
                args.AppendFormat(" -to {0}", other.EndTime.Value);

            VideoSettings video = settings.VideoSettings;
            // Video is dropped for audio-only formats such as MP3, whose video codec list is null.
            // It is also dropped when video settings are missing or the codec is None or
            // NotSupported.
            if (format.SupportedVideoCodecs == null || video == null || video.CodecId == VideoCodecId.None || video.CodecId == VideoCodecId.NotSupported)
            {
                args.Append(" -vn");
            }
            else
            {
                string codec = GuiHelper.GetVideoCodec(video.CodecId).ShortName;
                args.AppendFormat(" -c:v {0}", codec);
                // A stream copy cannot be filtered or re-encoded, so "copy" takes none of the
                // options below.
                if (codec != "copy")
                {
                    if (video.CodecId == VideoCodecId.H264)
                        args.Append(" -pix_fmt yuv420p");
                    // Same-as-source and fixed bitrates write no -b:v, leaving the rate to ffmpeg.
                    if (video.Bitrate != null && !video.Bitrate.IsSameAsSource && !video.Bitrate.IsFixed)
                        args.AppendFormat(" -b:v {0}", video.Bitrate.ToString(true));
                    if (video.Framerate != null && !video.Framerate.IsSameAsSource)
                        args.AppendFormat(" -r {0}", video.Framerate.ToString(true));
                    List<string> filters = new List<string>();
                    // Filters apply in list order, so deinterlacing runs before scaling.
                    if (video.Deinterlace)
                        filters.Add("yadif");
                    if (video.Resolution != null && !video.Resolution.IsSameAsSource)
                    {
                        int w = video.Resolution.Width, h = video.Resolution.Height;
                        // force_original_aspect_ratio=decrease fits the picture inside w x h and
                        // keeps its shape: 1920x1080 into 640x480 becomes 640x360.
                        filters.Add(string.Format("scale={0}:{1}:force_original_aspect_ratio=decrease", w, h));
                        // A fixed size letterboxes to exactly w x h; otherwise the picture only fits inside it.
                        bool fixedSize = video.FixedResolution || settings.FormatId == FormatId.Iphone || settings.FormatId == FormatId.Ipad || settings.FormatId == FormatId.Ipod;
                        // Padding that 640x360 picture to 640x480 centres it with 60-pixel bars
                        // top and bottom. Otherwise the second scale rounds each side down to an
                        // even number, since yuv420p output needs even width and height.
                        filters.Add(fixedSize ? string.Format("pad={0}:{1}:(ow-iw)/2:(oh-ih)/2", w, h) : "scale=trunc(iw/2)*2:trunc(ih/2)*2");
                    }
                    if (filters.Count > 0)
                        args.AppendFormat(" -vf \"{0}\"", string.Join(",", filters.ToArray()));
                }
            }

            AudioSettings audio = settings.AudioSettings;
            // Audio is dropped under the same rules as video. Every format in GuiHelper's table
            // lists audio codecs, so for those formats only missing settings or None and
            // NotSupported drop it.
            if (format.SupportedAudioCodecs == null || audio == null || audio.CodecId == AudioCodecId.None || audio.CodecId == AudioCodecId.NotSupported)
            {
                args.Append(" -an");
            }
            else
            {
                string codec = GuiHelper.GetAudioCodec(audio.CodecId).ShortName;
                // An MP3 file holds MP3 audio only, so "same as source" is encoded there.
                if (codec == "copy" && settings.FormatId == FormatId.Mp3)
                    codec = GuiHelper.GetAudioCodec(AudioCodecId.Mp3).ShortName;
                args.AppendFormat(" -c:a {0}", codec);
                // A copied audio stream gets no bitrate, sample rate or channel options.
                if (codec != "copy")
                {
                    if (audio.Bitrate != null && !audio.Bitrate.IsSameAsSource && !audio.Bitrate.IsFixed)
                        args.AppendFormat(" -b:a {0}", audio.Bitrate.ToString(true));
                    if (audio.SampleRate != null && !audio.SampleRate.IsSameAsSource)
                        args.AppendFormat(" -ar {0}", audio.SampleRate.ToString(true));
                    if (audio.Channels != null && !audio.Channels.IsSameAsSource)
                        args.AppendFormat(" -ac {0}", audio.Channels.ToString(true));
                }
            }

            // -f picks the muxer from the format's ShortName, so the output type does not depend
            // on the target's extension.
            args.AppendFormat(" -f {0} \"{1}\"", format.ShortName, target);
            return args.ToString();
        }
    }
}
