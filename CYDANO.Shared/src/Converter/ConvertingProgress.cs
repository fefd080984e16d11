/*
 * Progress report for a conversion job; it adds nothing to SubProjectionProgress and only forwards
 * the task id, projection id and nullable percentage to it.
 */
using System;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Converter
{
    public class ConvertingProgress : SubProjectionProgress
    {
        public ConvertingProgress()
            : base()
        {
        }

        public ConvertingProgress(int taskId, int projectionId, int? percents)
            : base(taskId, projectionId, percents)
        {
        }
    }
}
