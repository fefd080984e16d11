/*
 * A singleton that tracks active downloads and a queue of conversion processors. Conversions run
 * one at a time in list order, and TasksNumberChanged is raised whenever either list changes.
 * AllTasksCompleted fires once both lists are empty. CancelAllTasks sets a canceled flag, which
 * makes each conversion cancel and remove itself at its next progress report; adding any task
 * clears the flag.
 */
using CYDANO.Business.Components.TaskProcessor;
using CYDANO.Shared.Data;
using CYDANO.Shared.Interfaces;
using System;
using System.Collections.Generic;
using Client.Downloading;
using Client.MediaInfo;

namespace Client.RunningTasks
{
	/// <summary>
	/// IsCanceled reports the manager's canceled flag at the moment completion is raised.
	/// </summary>
	public class TasksCancelingArgs : EventArgs
	{
		public bool IsCanceled { get; set; }
	}

	public class RunningTasksManager
	{
		#region Singleton

		/// <summary>
		/// Created by the static initializer; the private constructor prevents any other instance.
		/// </summary>
		private static RunningTasksManager current = new RunningTasksManager();

		private RunningTasksManager()
		{
		}

		public static RunningTasksManager Current
		{
			get { return current; }
		}
		#endregion

		#region Events

		public event EventHandler<TasksCancelingArgs> AllTasksCompleted;

		private void OnAllTasksCompleted()
		{
			if (AllTasksCompleted != null)
				AllTasksCompleted(this, new TasksCancelingArgs() { IsCanceled = canceled});
		}

		public event EventHandler TasksNumberChanged;

		private void OnTasksNumberChanged()
		{
			if (TasksNumberChanged != null)
				TasksNumberChanged(this, new EventArgs());
		}
		#endregion

		#region Private fields

		private List<TaskProcessor> conversions = new List<TaskProcessor>();
		private List<DownloadManager> downloads = new List<DownloadManager>();

		#endregion Private fields

		#region Public interface

		public void AddDownload(DownloadManager manager)
		{
			// Clearing the flag keeps new work added after a cancel from being treated as
			// canceled.
			canceled = false;
			manager.DownloadCompleted += DownloadCompletedHandler;
			manager.VideoNotFound += DownloadErrorHandler;
			downloads.Add(manager);
			OnTasksNumberChanged();
		}

		void DownloadErrorHandler(object sender, DownloadManager.VideoNotFoundArgs e)
		{
			RemoveDownload(sender as DownloadManager);
		}

		void DownloadCompletedHandler(object sender, DownloadManager.DownloadProgressArgs e)
		{
			RemoveDownload(sender as DownloadManager);
		}

		public void AddConversion(TaskProcessor processor)
		{
			canceled = false;
			processor.WorkCompleated += ConversionsCompletedHandler;
			conversions.Add(processor);
			processor.ProgressChanged += ConverterProgressChangedHandler;
			OnTasksNumberChanged();

			// Starts this processor only when nothing else is running; otherwise it waits in the
			// list.
			RunNextConversion();
		}

		private bool conversionTaskInProgress = false;
		private void RunNextConversion()
		{
			// The flag ensures that only conversions[0] is running at a time, giving first-in,
			// first-out order.
			if (!conversionTaskInProgress && conversions.Count > 0)
			{
				conversionTaskInProgress = true;
				conversions[0].RunAsync();
			}
		}
		#endregion

		private void OnConversionCompleted(TaskProcessor sender, Task task, MediaFileProjection projection)
		{
		}

		private void ConverterProgressChangedHandler(object sender, IAsyncProgress asyncProgress)
		{
			// Conversions are not stopped directly by CancelAllTasks; each one is canceled and
			// removed here on its next progress report. Completion is raised once no downloads or
			// conversions remain.
			if (canceled)
			{
				(sender as TaskProcessor).CancelAsync();
				conversions.Remove(sender as TaskProcessor);
				OnTasksNumberChanged();
				if (!ThereAreTasksInProgress)
					OnAllTasksCompleted();
				return;
			}
		}

		private void ConversionsCompletedHandler(object sender, IAsyncWorkResult result)
		{
			// The finished processor leaves the list first, so conversions[0] is the next queued
			// one when RunNextConversion starts it.
			RemoveConversion(sender as TaskProcessor);
            conversionTaskInProgress = false;
            RunNextConversion();
		}

        /// <summary>
        /// The first processor holding taskId cancels that task only; it stays queued, skips the
        /// task and leaves the queue through WorkCompleated.
        /// </summary>
        public void StopSingleConversion(int taskId)
        {
            for (int i = 0; i < conversions.Count; i++)
            {
                if (conversions[i].ContainsTask(taskId))
                {
                    conversions[i].CancelTask(taskId);
                    return;
                }
            }
        }

        public void StopSingleDownload(string url)
        {
            for (int i = 0; i < downloads.Count; i++)
            {
                // The URL match ignores case, and only the first matching download is canceled and
                // dropped from the list.
                if (downloads[i].PublicUrl.Equals(url, StringComparison.InvariantCultureIgnoreCase))
                {
                    downloads[i].CancelAllTasks();
                    downloads.RemoveAt(i);
                    return;
                }
            }
        }

        public void RemoveDownload(DownloadManager manager)
		{
			downloads.Remove(manager);
			OnTasksNumberChanged();
		}

		public void RemoveConversion(TaskProcessor processor)
		{
			try
			{
				conversions.Remove(processor);
			}
			catch { }
			OnTasksNumberChanged();

			// Completion is suppressed while canceled, since the cancel paths raise it themselves.
			if (!canceled && !ThereAreTasksInProgress)
				OnAllTasksCompleted();
		}

		public bool ThereAreConversionsInProgress
		{
			get
			{
				if (conversions.Count > 0)
					return true;
				return false;
			}
		}

		public bool ThereAreDownloadsInProgress
		{
			get
			{
				if (downloads.Count > 0)
					return true;
				return false;
			}
		}

		public bool ThereAreTasksInProgress
		{
			get
			{
				if (ThereAreConversionsInProgress || ThereAreDownloadsInProgress)
					return true;
				return false;
			}
		}

		private bool canceled;
		/// <summary>
		/// Downloads are canceled and cleared immediately, while conversions leave through
		/// ConverterProgressChangedHandler. If nothing remains, completion fires at once with
		/// IsCanceled true.
		/// </summary>
		public void CancelAllTasks()
		{
			canceled = true;

			for (int i = 0; i < downloads.Count; i++)
				downloads[i].CancelAllTasks();

			downloads.Clear();
			OnTasksNumberChanged();

			if (!ThereAreTasksInProgress)
				OnAllTasksCompleted();
		}
	}
}
