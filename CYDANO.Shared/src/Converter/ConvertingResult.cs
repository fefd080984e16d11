/*
 * Outcome of a conversion job; it adds no members and forwards the task id, projection id, success
 * and cancelled values to SubProjectionWorkResult.
 */
using System;

using CYDANO.Shared.Data.Async;

namespace CYDANO.Shared.Data.Converter
{
    public class ConvertingResult : SubProjectionWorkResult
    {
        public ConvertingResult(int taskId, int projectionId, bool success, bool cancelled)
            : base(taskId, projectionId, success, cancelled)
        {
        }

        public ConvertingResult()
            : base()
        {
        }
    }
}
