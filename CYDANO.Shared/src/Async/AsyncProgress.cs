/*
 * Base progress report holding a nullable percentage, where null means no percentage is known.
 * Several progress types here derive from it, directly or through SubTaskProgress, and read the
 * value back through Percents.
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class AsyncProgress : IAsyncProgress
    {
        private int? percents;

        public AsyncProgress(int? percents)
        {
            this.percents = percents;
        }

        public AsyncProgress()
        {
        }

        public int? Percents
        {
            get {return percents;}
            set {percents = value;}
        }

        public override string ToString()
        {
            return String.Format("Percents = {0}", percents.HasValue ? percents.Value.ToString() : "[null]");
        }
    }
}
