/*
 * Progress report tagged with an integer task id, layered on AsyncProgress's nullable percentage.
 * The parameterless constructor leaves the id at 0 and the percentage null, so an id that was
 * never set reads as 0.
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class SubTaskProgress : AsyncProgress, ISubTaskProgress
    {
        private int taskId;

        public int TaskId
        {
            get {return taskId;}
            set {taskId = value;}
        }

        public SubTaskProgress()
            : base()
        {
        }

        public SubTaskProgress(int taskId, int? percents)
            : base(percents)
        {
            this.taskId = taskId;
        }

        public override string ToString()
        {
            return String.Format("TaskId = {0}, Percents = {1}", taskId, Percents.HasValue ? Percents.Value.ToString() : "[null]");
        }
    }
}
