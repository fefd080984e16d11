/*
 * Progress report that adds a projection id to the task id and nullable percentage inherited from
 * SubTaskProgress. ToString prints all three, so taskId 2, projectionId 7 and a null percentage
 * give TaskId = 2, ProjectionId = 7, Percents = [null].
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class SubProjectionProgress : SubTaskProgress, ISubProjectionProgress
    {
        private int projectionId;

        public int ProjectionId
        {
            get {return projectionId;}
            set {projectionId = value;}
        }

        public SubProjectionProgress()
            : base()
        {
        }

        public SubProjectionProgress(int taskId, int projectionId, int? percents)
            : base(taskId, percents)
        {
            this.projectionId = projectionId;
        }

        public override string ToString()
        {
            return String.Format("TaskId = {0}, ProjectionId = {1}, Percents = {2}",
                TaskId, projectionId, Percents.HasValue ? Percents.Value.ToString() : "[null]");
        }
    }
}
