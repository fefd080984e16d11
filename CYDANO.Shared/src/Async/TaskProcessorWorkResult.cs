/*
 * Final outcome of a task processor run: the success and cancelled flags plus a collection of Task
 * objects, held by reference. ToString reports only the element count, for example "Task
 * collection contains 3 elements, Success = True, Cancelled = False", or "is null" when no
 * collection was set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYDANO.Shared.Data.Async
{
    public class TaskProcessorWorkResult : AsyncWorkResult
    {
        private ICollection<Task> tasks;

        public ICollection<Task> Tasks
        {
            get {return tasks;}
            set {tasks = value;}
        }

        public TaskProcessorWorkResult()
            : base()
        {
        }

        public TaskProcessorWorkResult(ICollection<Task> tasks, bool success, bool cancelled)
            : base(success, cancelled)
        {
            this.tasks = tasks;
        }

        public override string ToString()
        {
            return String.Format("Task collection {0}, Success = {1}, Cancelled = {2}",
                        tasks == null ? "is null" : String.Format("contains {0} elements", tasks.Count), Success, Cancelled);
        }
    }
}
