/*
 * Overall progress of a task processor: an overall percentage from AsyncProgress plus
 * GuiTasksProgressDictionary, an int-to-int dictionary that ToString lists as key/value pairs. The
 * full constructor takes a non-nullable percentage, so only the parameterless one leaves Percents
 * null. The dictionary is kept by reference, not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYDANO.Shared.Data.Async
{
    public class TaskProcessorProgress : AsyncProgress
    {
        private Dictionary<int, int> guiTasksProgressDictionary;

        public TaskProcessorProgress()
            : base()
        {
        }

        public TaskProcessorProgress(Dictionary<int, int> guiTasksProgressDictionary, int percents)
            : base(percents)
        {
            this.guiTasksProgressDictionary = guiTasksProgressDictionary;
        }

        public override string ToString()
        {
            // building tasksProgressDictionary info
            StringBuilder sb = new StringBuilder();
            // A null dictionary is reported as text rather than enumerated, so ToString still
            // works after the parameterless constructor.
            if (guiTasksProgressDictionary == null)
            {
                sb.Append("GuiTasksProgressDictionary is null");
            }
            else
            {
                // The colon is added only when there is at least one entry to list; an empty
                // dictionary gives "consists from 0 elements" directly followed by the Percents
                // part.
                sb.AppendFormat("GuiTasksProgressDictionary consists from {0} elements{1}",
                    guiTasksProgressDictionary.Count, guiTasksProgressDictionary.Count > 0 ? ": " : String.Empty);

                foreach (int taskId in guiTasksProgressDictionary.Keys)
                {
                    sb.AppendFormat("[Key={0}, Value={1}], ", taskId, guiTasksProgressDictionary[taskId]);
                }

                if (guiTasksProgressDictionary.Count > 0)
                {
                    // Drops the trailing comma and space left by the last entry. For example,
                    // {3:40, 5:100} with 70 percent yields "consists from 2 elements: [Key=3,
                    // Value=40], [Key=5, Value=100], Percents = 70", with entries in the
                    // dictionary's enumeration order.
                    sb.Remove(sb.Length - 2, 2);
                }
            }

            return String.Format("{0}, Percents = {1}", sb, Percents.HasValue ? Percents.Value.ToString() : "[null]");
        }

        public Dictionary<int, int> GuiTasksProgressDictionary
        {
            get {return guiTasksProgressDictionary;}
            set {guiTasksProgressDictionary = value;}
        }
    }
}
