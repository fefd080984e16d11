namespace Client.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Client.Data;

    /// <summary>
    /// Interaction logic for HistoryList.xaml
    /// </summary>
    public partial class HistoryList : UserControl
    {
        /// <summary>
        /// Raised when the new items count is changed
        /// </summary>
        public event EventHandler NewItemsCountChanged;

        /// <summary>
        /// Raised when a item is clicked
        /// </summary>
        public event EventHandler<HistoryItemArgs> ItemClick;

        /// <summary>
        /// Keeps track of the number of new items
        /// </summary>
        private int newItemsCount = 0;

        /// <summary>
        /// All items of the list, sorted by most recent first
        /// </summary>
        public ObservableCollection<HistoryItem> items = new ObservableCollection<HistoryItem>();

        /// <summary>
        /// Instantiates a history list with all loaded items
        /// </summary>
        public HistoryList()
        {
            InitializeComponent();

            // When the history list gets loaded...
            Loaded += new RoutedEventHandler(LoadedHandler);
        }


        /// <summary>
        /// Triggered when the control is loaded. Every window_activated means
        /// this happens several times, so we need to make sure proper checks are in place
        /// </summary>
        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            // Update the events at load time to ensure that any new items
            // that have been added since the last program load have been loaded
            Items = new ObservableCollection<HistoryItem>(new HistoryProcessor().GetHistory());
            // Each load swaps in a fresh collection read from the saved history and recounts from
            // the IsNew flags, so repeated loads never add to the previous count. The setter
            // attaches the change handler only after the collection is built, so items loaded here
            // are neither counted again nor saved again.
            SetNewItemsCount();
        }

        /// <summary>
        /// Sets the new items count based on data from the HistoryProcessor
        /// </summary>
        private void SetNewItemsCount()
        {
            int count = 0;

            // Get the number of new items by filtering the new items
            foreach (HistoryItem item in Items)
            {
                if(item.IsNew)
                    count += 1;
            }

            NewItemsCount = count;
        }

        /// <summary>
        /// Sets all of the items as read and updates the files accordingly
        /// </summary>
        public void SetNewItemsAsRead()
        {
            // The count only decides whether the history file needs rewriting. When nothing was
            // new, the file is left untouched.
            int count = 0;

            // Set the items as no longer new
            foreach (HistoryItem item in Items)
            {
                if (item.IsNew)
                {
                    item.IsNew = false;
                    count++;
                }
            }

            // Update the history file to ensure that these items are no longer new
            if (count > 0)
                new HistoryProcessor().UpdateAllHistory(Items);

            // Start at zero since there are no new items
            NewItemsCount = 0;
        } 

        /// <summary>
        /// Updates the new items on the list
        /// </summary>
        public int NewItemsCount
        {
            get 
            { 
                return newItemsCount; 
            }
            set 
            { 
                // The event fires on every set, even when the value is unchanged. Marking an
                // already read list still notifies listeners of a count of zero.
                newItemsCount = value; 
                OnNewItemsCountChanged();
            }
        }

        /// <summary>
        /// Raises an event when the new items count changes
        /// </summary>
        private void OnNewItemsCountChanged()
        {
            if (NewItemsCountChanged != null)
                NewItemsCountChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Counts and stores the items added to the list
        /// </summary>
        private void HistoryListChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only additions carry NewItems. Removals and resets leave it null, so they change
            // neither the count nor the saved history.
            if (e.NewItems == null)
                return;

            // A new item has been added since the last time the control was loaded
            NewItemsCount += e.NewItems.Count;

            // Update the history
            foreach (HistoryItem item in e.NewItems)
            {
                HistoryProcessor processor = new HistoryProcessor();
                // Each added item is saved as it arrives, so items added between loads are still
                // there on the next load.
                processor.AddHistoryItem(item);
            }
        }

        /// <summary>
        /// Triggered when a history item is clicked
        /// </summary>
        private void ItemClickHandler(object sender, MouseButtonEventArgs e)
        {
            // Create the event arguments
            HistoryItemArgs args = new HistoryItemArgs
            {
                AffectedItem = (sender as Grid).DataContext as HistoryItem
            };

            // Raise the item click event
            OnItemClick(args);
        }

        /// <summary>
        /// Raises the item clicked event
        /// </summary>
        private void OnItemClick(HistoryItemArgs e)
        {
            if (ItemClick != null)
                ItemClick(this, e);
        }

        /// <summary>
        /// All items in this history list
        /// </summary>
        public ObservableCollection<HistoryItem> Items { get { return items; } set { items = value; sortedList.ItemsSource = items; items.CollectionChanged += new NotifyCollectionChangedEventHandler(HistoryListChangedHandler); } }




        /// <summary>
        /// Resizes the history list
        /// </summary>
        /// <param name="e"></param>
        public void ResizeScroller(SizeChangedEventArgs e, double minHeight)
        {
            // Height starts as NaN, and NaN > 0 is false. So the first call, and any call while
            // the height is zero, sets minHeight instead of adding a delta.
            if (scroller.Height > 0)
            {
                // The scroller follows the size change. For example, at height 300, a resize from
                // 600 to 650 gives 350, and a resize from 650 to 600 gives 300 again.
                scroller.Height = scroller.Height + (e.NewSize.Height - e.PreviousSize.Height);
            }
            // Standard height when the tabs are collapsed
            else
            {
                scroller.Height = minHeight;
            }
        }

        /// <summary>
        /// The history item that got clicked
        /// </summary>
        public class HistoryItemArgs : EventArgs
        {
            /// <summary>
            /// The history item that was clicked
            /// </summary>
            public HistoryItem AffectedItem { get; set; }
        }
    }
}
