/*
 * A dialog showing the conversion details of one CMediaElement: a thumbnail, the title, a list of
 * converted projections and an overall progress bar with a status line. The whole UI is built in
 * code through lazily created properties, each of which makes its element on first access and
 * returns the same instance afterwards. BaseGrid pulls in all the others when first read, and the
 * Loaded handler hands that grid to the DialogBase through UserElementChild. Assigning Item moves
 * the PropertyChanged subscription to the new element, rebuilds the conversion list and fills in
 * the thumbnail, title and progress. Later ConversionProgress changes are posted to the dispatcher
 * so the progress is redrawn on the UI thread. Every element takes its style from the application
 * resources by key.
 */
using Client.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Client.Controls
{
    public class ConversionDetailsDialog:DialogBase
    {
        #region Fields

        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its getter first
        /// runs.
        /// </summary>
        private Grid baseGrid;
        private Button closeButton;
        private ConversionDetailsConversionsList conversions;
        private Image thumbnail;
        private TextBlock titleBlock;
        private TextBlock subTitleBlock;
        private StackPanel titlePanel;
        private StackPanel generalProgressPanel;
        private TextBlock generalProgressTitle;
        private ProgressBar generalProgress;
        private TextBlock generalProgressCompleteBlock;

        /// <summary>
        /// Null until Item is first assigned, so UpdateData and UpdateGeneralProgress must not run
        /// before then.
        /// </summary>
        private CMediaElement item;  //the cmediaelement to show in this dialog

        #endregion

        #region Constructor

        /// <summary>
        /// Intializes the contrl when a new instance is ready
        /// </summary>
        public ConversionDetailsDialog()
        {
            // Building the content is put off until Loaded.
            this.Loaded+=new RoutedEventHandler(ConversionDetailsDialog_Loaded);
        }

        private void ConversionDetailsDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // This first read of BaseGrid builds the whole element tree.
            this.UserElementChild = this.BaseGrid;
        }

        #endregion

        #region private properties

        /// <summary>
        /// Return the base grid for this dialog content
        /// </summary>
        private Grid BaseGrid 
        {
            get 
            {
                if (this.baseGrid == null) 
                {
                    this.baseGrid = new Grid();
                    // The first column is 300 px wide and the star column takes the rest: 740 -
                    // 300 = 440 px. The rows total 130 + 120 + 100 + 100 = 450 px, equal to the
                    // grid height; GridLength(100) with no unit is also pixels.
                    this.baseGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(300) });
                    this.baseGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    this.baseGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(130, GridUnitType.Pixel) });
                    this.baseGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(120, GridUnitType.Pixel) });
                    this.baseGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Pixel) });
                    this.baseGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100) });
                    this.baseGrid.Width = 740;
                    this.baseGrid.Height = 450;
                    // SetResourceReference binds dynamically, so the background follows the Accent
                    // resource if it is replaced later.
                    this.baseGrid.SetResourceReference(Grid.BackgroundProperty, "Accent");
                    // No Grid.Row or Grid.Column is set in this code, so each child sits in the
                    // first cell unless its style places it elsewhere.
                    this.baseGrid.Children.Add(this.CloseButton);
                    this.baseGrid.Children.Add(this.Conversions);
                    this.baseGrid.Children.Add(this.Thumnail);
                    this.baseGrid.Children.Add(this.TitlePanel);
                    this.baseGrid.Children.Add(this.GeneralProgressPanel);
                }
                return this.baseGrid;
            }
        }

        /// <summary>
        /// Returns the close button for this control
        /// </summary>
        private Button CloseButton 
        {
            get 
            {
                if (this.closeButton == null) 
                {
                    this.closeButton = new Button();
                    this.closeButton.Content = "Close";
                    this.closeButton.Width = 100;                    
                    // The as cast yields null when a style key is missing, and the element then
                    // keeps its default look; the same applies to every style lookup below.
                    this.closeButton.Style = Application.Current.Resources["ConversionDetailsCloseButton"] as Style;
                    this.closeButton.Click += new RoutedEventHandler(CloseClickHandler);
                }
                return this.closeButton;
            }
        }

        /// <summary>
        /// Returns the list of conversions
        /// </summary>
        private ConversionDetailsConversionsList Conversions 
        {
            get 
            {
                if (this.conversions == null) 
                {
                    this.conversions = new ConversionDetailsConversionsList();
                    this.conversions.Style = Application.Current.Resources["ConversionDetailsConversionsList"] as Style;
                }
                return this.conversions;
            }
        }

        /// <summary>
        /// Returns the thumbnail image
        /// </summary>
        public Image Thumnail 
        {
            // The only public one of the lazy elements; it is read as Thumnail by UpdateData.
            get 
            {
                if (this.thumbnail == null) 
                {
                    this.thumbnail = new Image();
                    this.thumbnail.Style = Application.Current.Resources["ConversionDetailsThumbnail"] as Style;
                }
                return this.thumbnail;
            }
        }

        /// <summary>
        /// Returns the title block
        /// </summary>
        private TextBlock TitleBlock 
        {
            get 
            {
                if (this.titleBlock == null) 
                {
                    this.titleBlock = new TextBlock();
                    this.titleBlock.Style = Application.Current.Resources["ConversionDetailsTitle"] as Style;
                }
                return this.titleBlock;
            }
        }

        /// <summary>
        /// Returns the sub title block
        /// </summary>
        private TextBlock SybTitleBlock 
        {
            get 
            {
                if (this.subTitleBlock == null) 
                {
                    this.subTitleBlock = new TextBlock();
                    // Fixed caption shown under the item title.
                    this.subTitleBlock.Text = "task details";
                    this.subTitleBlock.Style = Application.Current.Resources["SubSectionTitle"] as Style;
                }
                return this.subTitleBlock;
            }
        }

        /// <summary>
        /// Returns the title panel
        /// </summary>
        private StackPanel TitlePanel 
        {
            get 
            {
                if (this.titlePanel == null) 
                {
                    this.titlePanel = new StackPanel();
                    // The stack order is the item title, then the task details caption.
                    this.titlePanel.Children.Add(this.TitleBlock);
                    this.titlePanel.Children.Add(this.SybTitleBlock);
                    this.titlePanel.Style = Application.Current.Resources["ConversionDetailsTitlePanel"] as Style;
                }
                return this.titlePanel;
            }
        }

        /// <summary>
        /// Returns the general progress stack panel
        /// </summary>
        private StackPanel GeneralProgressPanel 
        {
            get 
            {
                if (this.generalProgressPanel == null) 
                {
                    this.generalProgressPanel = new StackPanel();
                    // The stack order is the caption, the bar, then the status text that
                    // UpdateGeneralProgress writes.
                    this.generalProgressPanel.Children.Add(this.GeneralProgressTitle);
                    this.generalProgressPanel.Children.Add(this.GeneralProgress);
                    this.generalProgressPanel.Children.Add(this.GeneralProgressCompleteBlock);
                    this.generalProgressPanel.Style = Application.Current.Resources["ConversionDetailsGeneralProgressPanel"] as Style;
                }
                return this.generalProgressPanel;
            }
        }

        /// <summary>
        /// Returns the title block for the general progress
        /// </summary>
        private TextBlock GeneralProgressTitle 
        {
            get 
            {
                if (this.generalProgressTitle == null) 
                {
                    this.generalProgressTitle = new TextBlock();
                    this.generalProgressTitle.Text = "general progress";
                    this.generalProgressTitle.Style = Application.Current.Resources["NormalText"] as Style;
                }
                return this.generalProgressTitle;
            }
        }

        /// <summary>
        /// Returns the general progress bar
        /// </summary>
        private ProgressBar GeneralProgress 
        {
            get 
            {
                if (this.generalProgress == null) 
                {
                    this.generalProgress = new ProgressBar();
                    this.generalProgress.Style = Application.Current.Resources["ConversionDetailsGeneralProgress"] as Style;
                }
                return this.generalProgress;
            }
        }

        /// <summary>
        /// Returns the general progress complete block
        /// </summary>
        private TextBlock GeneralProgressCompleteBlock 
        {
            get 
            {
                if (this.generalProgressCompleteBlock == null) 
                {
                    this.generalProgressCompleteBlock = new TextBlock();
                    this.generalProgressCompleteBlock.Style = Application.Current.Resources["NormalText"] as Style;
                }
                return this.generalProgressCompleteBlock;
            }
        }
     
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the new mediaelement to show in this panel
        /// </summary>
        public CMediaElement Item
        {
            get
            {
                return this.item;
            }
            set 
            {
                // The old item is unsubscribed first, so its later changes no longer update this
                // dialog.
                if (this.item != null)
                {
                    this.item.PropertyChanged -= ItemPropertyChangedHandler;
                }
                this.item = value;
                // value must not be null, because subscribing dereferences it.
                this.item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ItemPropertyChangedHandler);
                // The projection list is built once for each assignment and is not rebuilt on
                // property changes; UpdateConversionList is public so it can be refreshed
                // separately.
                this.UpdateConversionList();
                this.UpdateData();
            }
        }

        private void ItemPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ConversionProgress triggers a redraw; a change to State alone shows up at the
            // next progress change. BeginInvoke runs the update on the dispatcher thread whichever
            // thread raised the event.
            if (e.PropertyName.Equals("ConversionProgress")) 
            {
                this.Dispatcher.BeginInvoke(new Action(()=>{ this.UpdateGeneralProgress();}));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Updates the info in the control with the new media element
        /// </summary>
        private void UpdateData() 
        {
            // UriKind.RelativeOrAbsolute accepts both relative and absolute forms of ImagePath.
            this.Thumnail.Source = new BitmapImage(new Uri(this.Item.ImagePath, UriKind.RelativeOrAbsolute));
            this.TitleBlock.Text = this.Item.Title;
            this.UpdateGeneralProgress();
        }

        private void UpdateGeneralProgress() 
        {
            // For example, progress 42 shows "42% complete" while InProgress, "downloading... 42%
            // complete" while Downloading, and "completed" when Finished. Any other state sets the
            // bar but leaves the previous text in place.
            this.GeneralProgress.Value = this.Item.ConversionProgress;
            if (this.Item.State == CMediaElement.ConversionState.InProgress)
            {
                this.GeneralProgressCompleteBlock.Text = this.Item.ConversionProgress.ToString() + "% complete";
            }
            else if (this.Item.State == CMediaElement.ConversionState.Downloading) 
            {
                this.GeneralProgressCompleteBlock.Text = "downloading... " + this.Item.ConversionProgress.ToString() + "% complete";
            }
            else if (this.Item.State == CMediaElement.ConversionState.Finished)
            {
                this.GeneralProgressCompleteBlock.Text = "completed";
            }
        }

        /// <summary>
        /// Refreshes the list of conversions displayed in this control.
        /// </summary>
        public void UpdateConversionList() 
        {
            // Replaces the list's Items with a new collection rather than editing the existing
            // one.
            this.Conversions.Items = this.GetConvertedProjections();
        }

        /// <summary>
        /// Gets the list of converted projections contained in this element
        /// </summary>
        /// <returns>A list of converted projections</returns>
        private System.Collections.ObjectModel.ObservableCollection<CMediaFileProjection> GetConvertedProjections()
        {
            List<CMediaFileProjection> projections = new List<CMediaFileProjection>();
            // Each shared MediaFileProjection is wrapped in a CMediaFileProjection in the same
            // order; an empty Projections gives an empty list.
            foreach (CYDANO.Shared.Data.MediaFileProjection projection in this.Item.Projections) 
            {
                projections.Add(new CMediaFileProjection(projection));
            }
            // The ObservableCollection copies the items of the temporary list into itself.
            return new System.Collections.ObjectModel.ObservableCollection<CMediaFileProjection>(projections);
        }

        #endregion
    }
}
