/*
 * A WPF user control that shows a bindable collection of media elements in a list and reports user
 * actions through its own events. When an item's grid loads, it gets a click helper and a
 * two-entry context menu. A click toggles the item's selection when its check box is shown, then
 * raises ItemClick. Opening the menu switches the whole list into selection mode and marks that
 * item selected. Selection mode is stored on each item as its check box visibility, so Items must
 * be assigned before SetSelectionMode or SetNormalMode runs.
 */
using Client.Data;
using Client.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using Client.Gestures;

namespace Client.Controls
{
    public partial class MediaListView : UserControl
    {
        // EVENTS
        public event EventHandler<MediaElementArgs> ItemClick;
        /// <summary>
        /// Raises ItemClick with the clicked grid as sender rather than this control, and does
        /// nothing when no handler is attached.
        /// </summary>
        private void OnItemClick(Object sender, MediaElementArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(sender, e);
            }
        }

        public event EventHandler SelectionModeOn;
        /// <summary>
        /// Called only from the context-menu path; SetSelectionMode by itself does not raise this
        /// event.
        /// </summary>
        private void OnSelectionModeOn()
        {
            if (SelectionModeOn != null)
            {
                SelectionModeOn(this, EventArgs.Empty);
            }
        }

        public event EventHandler ConvertClick;
        private void OnConvertClick()
        {
            if (ConvertClick != null)
            {
                ConvertClick(this, EventArgs.Empty);
            }
        }

        public event EventHandler RemoveClick;
        private void OnRemoveClick()
        {
            if (RemoveClick != null)
            {
                RemoveClick(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectedItemsCountChanged;
        private void OnSelectedItemsCountChanged()
        {
            if (SelectedItemsCountChanged != null)
            {
                SelectedItemsCountChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Backing field for Items; assigning it directly does not rebind mediaList, so set the
        /// property instead.
        /// </summary>
        public ObservableCollection<CMediaElement> items;
        private CMediaElement clickedItem;

        public MediaListView()
        {
            InitializeComponent();
        }

        public ObservableCollection<CMediaElement> Items
        {
            get { return items; }
            set
            {
                items = value;
                // Rebinding gives the list a new default view, so a filter set on the previous
                // collection's view does not carry over.
                mediaList.ItemsSource = items;
            }
        }

        /// <summary>
        /// Resizes the scroller in order to fit all the resize margin in MediaListBox
        /// </summary>
        /// <param name="e">SizeChangedEventArgs</param>
        /// <param name="minHeight">Height of the side panel, that contains the scroller</param>
        public void ResizeScroller(SizeChangedEventArgs e, Double minHeight)
        {
            // Once the scroller has a height, grow or shrink it by the size change
            if (scroller.Height > 0)
            {
                // Example: a scroller 300 high whose panel grows from 500 to 560 becomes 360, when
                // GetRectifiedHeight returns 500 for the previous height.
                scroller.Height = scroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
                return;
            }
            // An unset Height is NaN, which fails the check above, so the first call takes the
            // panel height here.
            scroller.Height = minHeight;
        }

        	
        public void SetSelectionMode()
    	{
    		SetCheckBoxesVisibility(true);
    	}
    	
    	public void SetNormalMode()
    	{
    		SetCheckBoxesVisibility(false);
    	}
    	
    	/// <summary>
    	/// Collapsing the check boxes also clears every selection, so leaving selection mode keeps
    	/// no hidden selections.
    	/// </summary>
    	private void SetCheckBoxesVisibility(bool visible)
    	{
    		foreach(CMediaElement item in items)
    		{
    			item.CheckBoxIsOn = visible ? Visibility.Visible : Visibility.Collapsed;
    			if(!visible)
    				item.IsSelected = false;
    		}
    	}
        
	    public CollectionView DefaultCollection
	    {
	    	get { return (CollectionView) CollectionViewSource.GetDefaultView(mediaList.ItemsSource); }
	    }   
	
	    public void FilterSelected()
	    {
	    	// Hides every item whose IsSelected is false in the default view of the current
	    	// source.
	    	DefaultCollection.Filter = IsElementSelected;
	   	}
	   	
	   	public void ClearFilter()
	   	{
	   		DefaultCollection.Filter = null;
	   	}    
    
        private bool IsElementSelected(object element)
    	{
    		CMediaElement mediaElement = element as CMediaElement;
    		return mediaElement.IsSelected;
    	}
    	
    	public int SelectedItemsCount
    	{
    		get
    		{
    			// Counts over the whole collection rather than the filtered view.
    			return this.Items.Where(item => item.IsSelected).Count();
    		}
    	}
             
        private void ImageLoadedHandler(Object sender, RoutedEventArgs e)
        {
            Image image = (sender as Image);
            CMediaElement element = image.DataContext as CMediaElement;

            // If is the default image, fix it
            if (element.ImagePath.Equals(Constants.DEFAULT_VIDEO_IMAGE)
                || element.ImagePath.Equals(Constants.DEFAULT_MUSIC_IMAGE))
            {
                // Placeholder images keep their natural size and are centred, while real images
                // fill the frame and are cropped to keep their proportions.
                image.Stretch = Stretch.None;
                image.VerticalAlignment = VerticalAlignment.Center;
            }
            else image.Stretch = Stretch.UniformToFill;
        }

        // EVENT HANDLERS
        private void PerformSelection(CMediaElement item)
        {
            // If the mode is selection
            if (item.CheckBoxIsOn != Visibility.Collapsed)
            {
                // Toggling happens only while the item's check box is visible; in normal mode a
                // click just raises ItemClick.
                item.IsSelected = !item.IsSelected;
            }
        }

        private void ItemLoadedHandler(Object sender, RoutedEventArgs e)
        {
            // A new assistant is created each time a grid loads, and its Click event drives both
            // selection and ItemClick.
            ClickAssistant assistant = new ClickAssistant(sender as Grid);
            assistant.Click += new EventHandler(AssistedItemClickHandler);
            SetContextMenu(sender as Grid);

            (sender as Grid).ContextMenuOpening += new ContextMenuEventHandler(ItemContextMenuOpeningHandler);
        }

        private void ItemContextMenuOpeningHandler(Object sender, ContextMenuEventArgs e)
        {
            // Opening any item's menu forces selection mode on all items, selects this one, then
            // reports the changed count.
            this.SetSelectionMode();
            this.OnSelectionModeOn();
            ((sender as Grid).DataContext as CMediaElement).IsSelected = true;
            this.OnSelectedItemsCountChanged();
        }

        private void AssistedItemClickHandler(Object sender, EventArgs e)
        {
            // The grid's DataContext is the bound media element.
            clickedItem = (CMediaElement)(sender as Grid).DataContext;
            if (clickedItem != null)
            {
                this.PerformSelection(clickedItem);
                // ItemClick fires after the toggle, so handlers see the updated IsSelected.
                this.OnItemClick(sender, new MediaElementArgs() { AffectedItem = clickedItem });
            }
        }


        private void SetContextMenu(FrameworkElement element)
        {
            ContextMenu menu = new ContextMenu();
            // The menu and both entries carry the item grid as DataContext, but the Convert and
            // Remove events pass only this control.
            menu.DataContext = element;
            MenuItem convertItem = new MenuItem() { Header = "Convert" };
            convertItem.Click += new RoutedEventHandler(ConvertItemClickHandler);
            convertItem.DataContext = element;
            menu.Items.Add(convertItem);

            MenuItem removeItem = new MenuItem() { Header = "Remove" };
            removeItem.Click += new RoutedEventHandler(RemoveClickHandler);
            removeItem.DataContext = element;
            menu.Items.Add(removeItem);

            element.ContextMenu = menu;
        }
        private void ConvertItemClickHandler(object sender, RoutedEventArgs e)
        {
            // Raised without the item. Opening this menu has already marked the item selected.
            OnConvertClick();
        }
        private void RemoveClickHandler(object sender, RoutedEventArgs e)
        {
            OnRemoveClick();
        }

        public class MediaElementArgs : EventArgs
        {
            /// <summary>
            /// The element that the click was applied to.
            /// </summary>
            public CMediaElement AffectedItem { get; set; }
        }


    }
}
