/*
 * Outcome record that pairs a task id and a projection id with the success and cancelled flags
 * from SubTaskWorkResult. The full constructor passes taskId, success and cancelled up the chain
 * and keeps only projectionId itself. ConvertingResult derives from it without adding members.
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class SubProjectionWorkResult : SubTaskWorkResult, ISubProjectionWorkResult
    {
        private int projectionId;

        public int ProjectionId
        {
            get {return projectionId;}
            set {projectionId = value;}
        }

        public SubProjectionWorkResult()
            : base()
        {
        }

        public SubProjectionWorkResult(int taskId, int projectionId, bool success, bool cancelled)
            : base(taskId, success, cancelled)
        {
            this.projectionId = projectionId;
        }

        public override string ToString()
        {
            return String.Format("TaskId = {0}, ProjectionId = {1}, Success = {2}, Cancelled = {3}",
                TaskId, projectionId, Success, Cancelled);
        }
    }
}
