/*
 * Turns grid rows into conversion tasks: one Task per row, each with one projection that writes to
 * a file name not yet taken in outputFolder. All the projections share the same settings object.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Gui;

namespace CYDANO.Business.Helpers
{
    public static class GuiTasksHelper
    {
        /// <summary>
        /// Shared by all calls; Interlocked gives distinct ids even across threads, starting at 1.
        /// </summary>
        private static int lastTaskId;

        /// <summary>
        /// One Task per item (GuiTaskId = item.TaskId, source = item.FileName), each with one projection
        /// of the given settings into outputFolder.
        /// </summary>
        public static IEnumerable<Task> ConvertGridItemsToTasks(List<MainGridViewItem> items, ConvertationSettings settings, string outputFolder)
        {
            List<Task> tasks = new List<Task>();
            FormatDescriptor format = GuiHelper.GetFormat(settings.FormatId);
            foreach (MainGridViewItem item in items)
            {
                Task task = new Task();
                task.Id = Interlocked.Increment(ref lastTaskId);
                task.GuiTaskId = item.TaskId;
                task.LocalSource = new LocalSource(item.FileName);
                task.Projections = new List<MediaFileProjection>();
                // For AVI, whose only extension is "avi", "C:\in\clip.mkv" becomes "clip.avi" in
                // the output folder, or "clip (1).avi" if that file exists.
                task.Projections.Add(new MediaFileProjection
                                         {
                                             ConvertationSettings = settings,
                                             FileName = FileHelper.GetUniqueFilename(outputFolder, StringHelper.MakeFileNameSafe(Path.GetFileNameWithoutExtension(item.FileName)), format.Extensions[format.DefaultExtensionIndex])
                                         });
                tasks.Add(task);
            }
            // The list is filled before it is returned, so ids are assigned at call time, not when
            // the result is enumerated.
            return tasks;
        }
    }
}
