using System;

namespace Client.Data
{
    /// <summary>
    /// One finished output listed in history.cydano.
    /// </summary>
    public class HistoryItem
    {
        public string Title { get; set; }
        public string FilePath { get; set; }
        public string ImagePath { get; set; }
        public bool IsNew { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
