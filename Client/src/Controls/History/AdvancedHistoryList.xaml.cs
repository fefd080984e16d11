using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Controls.AdvancedCombobox;
using Client.Data;
using Client.Utilities;
using CYDANO.Shared.Settings;

namespace Client.Controls.History
{
    /// <summary>
    /// Interaction logic for AdvancedHistoryList.xaml: the history in groups, sorted by the method
    /// chosen in the combo box and remembered in ApplicationSettings.HistorySorting.
    /// </summary>
    public partial class AdvancedHistoryList : UserControl
    {
        public event EventHandler NewItemsCountChanged;

        public event EventHandler<HistoryItemArgs> ItemClick;

        private HistoryDataAssistant assistant = new HistoryDataAssistant();

        /// <summary>
        /// The groups shown, which hold every history entry.
        /// </summary>
        private List<HistoryGroup> groups = new List<HistoryGroup>();

        private int newItemsCount;

        public AdvancedHistoryList()
        {
            InitializeComponent();

            // Filling and selecting raise SelectionChanged, so the handler is attached afterwards.
            sortingComboBox.Items = assistant.GetAvailableSortingMethods().Cast<object>().ToList();
            sortingComboBox.SelectedItem = assistant.GetSortingMethod(CurrentSorting);
            sortingComboBox.SelectionChanged += SortingSelectionChangedHandler;

            // Loaded comes after the window has subscribed to NewItemsCountChanged.
            Loaded += LoadedHandler;
        }

        private HistoryDataAssistant.SortingMethods CurrentSorting
        {
            get { return (HistoryDataAssistant.SortingMethods)ApplicationSettings.Instance.HistorySorting; }
        }

        public int NewItemsCount
        {
            get
            {
                return newItemsCount;
            }
            private set
            {
                newItemsCount = value;
                if (NewItemsCountChanged != null)
                {
                    NewItemsCountChanged(this, EventArgs.Empty);
                }
            }
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            Reload();
        }

        /// <summary>
        /// Reads the history again and rebuilds the list.
        /// </summary>
        public void Reload()
        {
            groups = assistant.GetGroups(CurrentSorting);
            ShowGroups();
            NewItemsCount = assistant.ToHistoryItems(groups).Count(item => item.IsNew);
        }

        /// <summary>
        /// Stores the entry in the history file and shows it in its group.
        /// </summary>
        public void AddNewItem(HistoryItem item)
        {
            groups = assistant.AddItemAndGetUpdatedGroups(CurrentSorting, item, groups);
            ShowGroups();
            NewItemsCount = assistant.ToHistoryItems(groups).Count(historyItem => historyItem.IsNew);
        }

        /// <summary>
        /// Marks every entry as read; the file is rewritten only when something was new.
        /// </summary>
        public void SetNewItemsAsRead()
        {
            List<HistoryItem> items = assistant.ToHistoryItems(groups);
            bool changed = false;
            foreach (HistoryItem item in items)
            {
                if (item.IsNew)
                {
                    item.IsNew = false;
                    changed = true;
                }
            }
            if (changed)
            {
                new HistoryProcessor().UpdateAllHistory(items);
            }
            NewItemsCount = 0;
        }

        /// <summary>
        /// Empties the history file; the converted files stay.
        /// </summary>
        public void ClearHistory()
        {
            new HistoryProcessor().DeleteHistory();
            Reload();
        }

        /// <summary>
        /// The scroller's height follows the window's size change from minHeight, as in
        /// MediaListView; its width is the window's width less widthMargin, at least minWidth.
        /// </summary>
        public void ResizeScroller(SizeChangedEventArgs e, double minHeight, double minWidth, double widthMargin)
        {
            if (scroller.Height > 0)
            {
                scroller.Height = scroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
            }
            else
            {
                scroller.Height = minHeight;
            }
            scroller.Width = Math.Max(minWidth, e.NewSize.Width - widthMargin);
        }

        private void ShowGroups()
        {
            groupsPanel.Children.Clear();
            foreach (HistoryGroup group in groups)
            {
                groupsPanel.Children.Add(HistoryGuiBuilder.GetGroupHeader(group.Title));
                foreach (HistoryItem item in group.Items)
                {
                    FrameworkElement element = HistoryGuiBuilder.GetNormalItem(item);
                    element.DataContext = item;
                    element.MouseUp += ItemMouseUpHandler;
                    groupsPanel.Children.Add(element);
                }
            }
        }

        private void SortingSelectionChangedHandler(object sender, CComboBox.SelectionArgs e)
        {
            ApplicationSettings.Instance.HistorySorting = (int)(e.Selection as HistoryDataAssistant.SortingMethod).Method;
            Reload();
        }

        private void ItemMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, new HistoryItemArgs() { AffectedItem = (sender as FrameworkElement).DataContext as HistoryItem });
            }
        }

        /// <summary>
        /// The history item that got clicked
        /// </summary>
        public class HistoryItemArgs : EventArgs
        {
            public HistoryItem AffectedItem { get; set; }
        }
    }
}
