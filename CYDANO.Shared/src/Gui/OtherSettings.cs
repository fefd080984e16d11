/*
 * Holds an optional start and end time, which ToString reads as whole seconds, and derives the
 * span between them.
 */
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class OtherSettings
    {
        private int? startTime;
        private int? endTime;

        public OtherSettings(int? startTime, int? endTime)
        {
            this.startTime = startTime;
            this.endTime = endTime;
        }

        public OtherSettings()
        {
        }

        public int? StartTime { get { return this.startTime; } set { this.startTime = value; } }
        public int? EndTime { get { return this.endTime; } set { this.endTime = value; } }
        /// <summary>
        /// Null unless both ends are set. For example, start 30 and end 90 give 60, and an end
        /// before the start gives a negative value.
        /// </summary>
        public int? Duration { get { return this.endTime.HasValue && this.startTime.HasValue ? this.endTime - this.startTime : null; } }

        public override string ToString()
        {
            // For example, StartTime 90 prints as 00:01:30, and an unset end prints as [null].
            return string.Format("StartTime={0}, EndTime={1}",
                                 this.startTime != null ? new TimeSpan(0, 0, this.startTime.Value).ToString() : "[null]",
                                 this.endTime != null ? new TimeSpan(0, 0, this.endTime.Value).ToString() : "[null]");
        }
    }
}
