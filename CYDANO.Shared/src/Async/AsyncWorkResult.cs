/*
 * Base outcome of an asynchronous job, held as two independent flags, Success and Cancelled.
 * Nothing stops both from being true or both false, and the parameterless constructor leaves both
 * false. The task, projection, section and processor results build on it.
 */
using System;

using CYDANO.Shared.Interfaces;

namespace CYDANO.Shared.Data.Async
{
    public class AsyncWorkResult : IAsyncWorkResult
    {
        private bool success;
        private bool cancelled;

        public AsyncWorkResult(bool success, bool cancelled)
        {
            this.success = success;
            this.cancelled = cancelled;
        }

        public AsyncWorkResult()
        {
        }

        public bool Success
        {
            get {return success;}
            set {success = value;}
        }

        public bool Cancelled
        {
            get { return cancelled; }
            set { cancelled = value; }
        }

        public override string ToString()
        {
            return String.Format("Success = {0}, Cancelled = {1}", success, cancelled);
        }
    }
}
