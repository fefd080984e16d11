using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Data;
using Client.Utilities;

namespace Client.Controls.MediaTemplates
{
    /// <summary>
    /// Interaction logic for TemplatesList.xaml
    /// </summary>
    public partial class TemplatesList : UserControl
    {
        /// <summary>
        /// Raised with the clicked MediaTemplate as sender, after any selection toggle. Clicks on
        /// the video and music check boxes are taken by the check boxes and do not raise it.
        /// </summary>
        public event EventHandler ItemClick;

        private ObservableCollection<MediaTemplate> templates;

        public TemplatesList()
        {
            InitializeComponent();
        }

        public ObservableCollection<MediaTemplate> Templates
        {
            get { return templates; }
            set
            {
                templates = value;
                templatesList.ItemsSource = templates;
            }
        }

        public int SelectedItemsCount
        {
            get { return Templates.Count(template => template.IsSelected); }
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
        /// In selection mode the selection check box replaces the video and music check boxes.
        /// Leaving it clears every selection.
        /// </summary>
        private void SetCheckBoxesVisibility(bool visible)
        {
            foreach (MediaTemplate template in Templates)
            {
                template.CheckBoxIsOn = visible ? Visibility.Visible : Visibility.Collapsed;
                template.MediCheckBoxesAreVisible = visible ? Visibility.Collapsed : Visibility.Visible;
                if (!visible)
                {
                    template.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Grows or shrinks the scroller by the window's size change, as MediaListView does.
        /// </summary>
        public void ResizeScroller(SizeChangedEventArgs e, double minHeight)
        {
            if (scroller.Height > 0)
            {
                scroller.Height = scroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
                return;
            }
            scroller.Height = minHeight;
        }

        private void ItemClickHandler(object sender, MouseButtonEventArgs e)
        {
            MediaTemplate template = (sender as Grid).DataContext as MediaTemplate;
            if (template.CheckBoxIsOn != Visibility.Collapsed)
            {
                template.IsSelected = !template.IsSelected;
            }
            if (ItemClick != null)
            {
                ItemClick(template, EventArgs.Empty);
            }
        }
    }
}
