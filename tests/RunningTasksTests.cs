/*
 * Feeds TaskProcessor instances to the process-wide RunningTasksManager.Current and checks three
 * things: the order of events, the cancel of all tasks, and the removal of one queued task.
 * Handlers on the shared manager are removed in finally blocks so they do not fire during later
 * tests, and the lists they fill change only under a lock. After the completion event each test
 * sleeps briefly, so late or extra events are captured before the lists are compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Client.RunningTasks;
using CYDANO.Business.Components.TaskProcessor;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Gui;
using Xunit;

namespace Tests
{
    public class RunningTasksTests : TempFolderTests
    {
        [Fact]
        public void Job5_ProcessorsRunOneAfterAnotherThenAllTasksCompleted()
        {
            // Both processors convert the same 2 s source to separate 480x320 files.
            string source = TaskProcessorTests.MakeClip(folder, 2, "320x240");
            var first = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "first.mp4"), new Resolution(480, 320));
            var second = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "second.mp4"), new Resolution(480, 320));
            var processor1 = new TaskProcessor(new List<Task> { TaskProcessorTests.MakeTask(51, source, first) });
            var processor2 = new TaskProcessor(new List<Task> { TaskProcessorTests.MakeTask(52, source, second) });
            var events = new List<string>();
            var done = new ManualResetEvent(false);
            processor1.ConvertationCompleated += (s, t, p) => { lock (events) events.Add("first converted"); };
            // Only the first report of this event and of the count change is recorded, so repeated
            // reports leave the expected list unchanged.
            processor2.ProgressChanged += (s, p) => { lock (events) if (!events.Contains("second started")) events.Add("second started"); };
            EventHandler counted = (s, e) => { lock (events) if (!events.Contains("number changed")) events.Add("number changed"); };
            EventHandler<TasksCancelingArgs> completed = (s, e) => { lock (events) events.Add("all completed, canceled " + e.IsCanceled); done.Set(); };
            RunningTasksManager.Current.TasksNumberChanged += counted;
            RunningTasksManager.Current.AllTasksCompleted += completed;
            try
            {
                RunningTasksManager.Current.AddConversion(processor1);
                RunningTasksManager.Current.AddConversion(processor2);

                Assert.True(done.WaitOne(60000));
                Thread.Sleep(200);
            }
            finally
            {
                RunningTasksManager.Current.TasksNumberChanged -= counted;
                RunningTasksManager.Current.AllTasksCompleted -= completed;
            }
            // The count change comes first, and the second processor reports progress only after
            // the first has finished converting, which shows that queued processors run one at a
            // time; the final event reports no cancel.
            Assert.Equal(new[] { "number changed", "first converted", "second started", "all completed, canceled False" }, events);
            Assert.True(File.Exists(first.FileName) && File.Exists(second.FileName));
        }

        [Fact]
        public void Job10_CancelAllTasksStopsTheRunningConversion()
        {
            // A 20 s source scaled up to 1920x1080 keeps the conversion busy long enough to cancel
            // it midway.
            string source = TaskProcessorTests.MakeClip(folder, 20, "320x240");
            var projection = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "cancelled.mp4"), new Resolution(1920, 1080));
            var processor = new TaskProcessor(new List<Task> { TaskProcessorTests.MakeTask(101, source, projection) });
            var results = new List<bool>();
            var allCompleted = new ManualResetEvent(false);
            var workCompleted = new ManualResetEvent(false);
            processor.WorkCompleated += (s, r) => workCompleted.Set();
            EventHandler<TasksCancelingArgs> completed = (s, e) => { lock (results) results.Add(e.IsCanceled); allCompleted.Set(); };
            RunningTasksManager.Current.AllTasksCompleted += completed;
            try
            {
                RunningTasksManager.Current.AddConversion(processor);
                // Polls every 50 ms, at most 600 times (30 s), until the projection reports any
                // progress.
                for (int i = 0; i < 600 && !(projection.ConvertingPercents > 0); i++)
                    Thread.Sleep(50);
                RunningTasksManager.Current.CancelAllTasks();

                Assert.True(allCompleted.WaitOne(30000));
                Assert.True(workCompleted.WaitOne(30000));
                Thread.Sleep(200);
            }
            finally
            {
                RunningTasksManager.Current.AllTasksCompleted -= completed;
            }
            // Exactly one completion event, with IsCanceled true.
            Assert.Equal(new[] { true }, results);
            Assert.False(projection.Compleated);
            // Nothing may remain in progress after the cancel.
            Assert.False(RunningTasksManager.Current.ThereAreTasksInProgress);
        }

        [Fact]
        public void RemovingOneQueuedItemKeepsTheOthersOfItsProcessor()
        {
            string source = TaskProcessorTests.MakeClip(folder, 2, "320x240");
            var running = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "running.mp4"), new Resolution(480, 320));
            var removed = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "removed.mp4"), new Resolution(480, 320));
            var kept = TaskProcessorTests.Mp4Projection(Path.Combine(folder, "kept.mp4"), new Resolution(480, 320));
            var processor1 = new TaskProcessor(new List<Task> { TaskProcessorTests.MakeTask(71, source, running) });
            // processor2 holds two tasks, and task 72 is stopped right after both processors are
            // queued.
            var processor2 = new TaskProcessor(new List<Task> { TaskProcessorTests.MakeTask(72, source, removed), TaskProcessorTests.MakeTask(73, source, kept) });
            var canceled = new List<int>();
            var completions = new List<bool>();
            var done = new ManualResetEvent(false);
            processor2.Canceled += (s, t, p) => { lock (canceled) canceled.Add(t.GuiTaskId); };
            EventHandler<TasksCancelingArgs> completed = (s, e) => { lock (completions) completions.Add(e.IsCanceled); done.Set(); };
            RunningTasksManager.Current.AllTasksCompleted += completed;
            try
            {
                RunningTasksManager.Current.AddConversion(processor1);
                RunningTasksManager.Current.AddConversion(processor2);
                RunningTasksManager.Current.StopSingleConversion(72);

                Assert.True(done.WaitOne(60000));
                Thread.Sleep(500);
            }
            finally
            {
                RunningTasksManager.Current.AllTasksCompleted -= completed;
            }
            // Removing one task is not a cancel of all: there is one completion with IsCanceled
            // false, task 72 is reported canceled, task 73 is still converted, and no file exists
            // for 72.
            Assert.Equal(new[] { false }, completions);
            Assert.Equal(new[] { 72 }, canceled);
            Assert.True(File.Exists(running.FileName) && File.Exists(kept.FileName));
            Assert.False(File.Exists(removed.FileName));
        }
    }
}
