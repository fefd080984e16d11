/*
 * Holds one display group for the history list: its heading text and the items listed under it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Client.Data;

namespace Client.Controls.History
{
    public class HistoryGroup
    {
        public HistoryGroup()
        {
        }

        #region "Properties"

        public string Title { get; set; }

        public List<HistoryItem> Items { get; set; }

        #endregion
    }
}
