/*
 * Outcome record tagged with an integer task id on top of AsyncWorkResult's two flags. The
 * parameterless constructor leaves the id at 0 and both flags false. ToString gives, for example,
 * TaskId = 4, Success = True, Cancelled = False.
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class SubTaskWorkResult : AsyncWorkResult, ISubTaskWorkResult
    {
        private int taskId;

        public int TaskId
        {
            get {return taskId;}
            set {taskId = value;}
        }

        public SubTaskWorkResult()
            : base()
        {
        }

        public SubTaskWorkResult(int taskId, bool success, bool cancelled)
            : base(success, cancelled)
        {
            this.taskId = taskId;
        }

        public override string ToString()
        {
            return String.Format("TaskId = {0}, Success = {1}, Cancelled = {2}", taskId, Success, Cancelled);
        }
    }
}
