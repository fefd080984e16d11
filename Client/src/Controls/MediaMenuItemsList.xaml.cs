/*
 * User control that lists media elements and reports which one the user clicked. Assigning Items
 * binds the collection to filesList, and clicking an item's Grid raises SelectionChanged with that
 * item's data. ShowAnimated and HideAnimated hand the control to a DimLightAnimator and run the
 * caller's callback once it signals completion. ResizeScroller keeps the scroller's height in step
 * with the host's size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Client.Utilities;
using Client.Data;
using Client.Animations;
using System.Windows.Input;

namespace Client.Controls
{
    public partial class MediaMenuItemsList : UserControl
    {
        /// <summary>
        /// Raised with a CMediaElementEventsArgs whose AffectedItems holds exactly one element, the
        /// clicked one.
        /// </summary>
        public event CMediaElementEventHandler SelectionChanged;

        public MediaMenuItemsList()
            : base()
        {
            InitializeComponent();
        }

        private void OnSelectionChanged(CMediaElementEventsArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(e);
            }
        }

        /// <summary>
        /// Assigning this field directly does not touch filesList; only the Items setter rebinds
        /// the list.
        /// </summary>
        public ObservableCollection<CMediaElement> items;

        public ObservableCollection<CMediaElement> Items
        {
            get { return items; }
            set 
            { 
                items = value; 
                // Pointing ItemsSource at the collection lets later adds and removes reach the
                // list through the ObservableCollection's change notifications.
                filesList.ItemsSource = items; 
            }
        }

        public void ResizeScroller(SizeChangedEventArgs e, double minHeight)
        {
            // An unset (NaN) height compares false here just like zero, so a first call falls
            // through to minHeight.
            if (scroller.Height > 0)
            {
                // Shifts the height by the change in the host's size, using the previous height
                // after GuiUtilities.GetRectifiedHeight. For example, a scroller at 300 whose host
                // goes from 500 to 540 becomes 340.
                scroller.Height = scroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
            }
            else
            {
                scroller.Height = minHeight;
            }
        }

        private void ItemClickHandler(object sender, MouseButtonEventArgs e) 
        {
            // The clicked Grid's DataContext is the CMediaElement its template row was generated
            // for.
            OnSelectionChanged(new CMediaElementEventsArgs() { AffectedItems = new CMediaElement[]{(sender as Grid).DataContext as CMediaElement} });
        }

        private Action actionToPerformAfterLighted;

        public void ShowAnimated(Action actionToPerformAfterLighted)
        {
            // Kept in a field so the completion handler can reach it; a second call before
            // completion replaces it.
            this.actionToPerformAfterLighted = actionToPerformAfterLighted;

            // Opacity starts at 0 so the control is fully transparent the moment it becomes
            // visible.
            Opacity = 0;
            Visibility = System.Windows.Visibility.Visible;
            DimLightAnimator animator = new DimLightAnimator();
            animator.LightAnimationCompleted += LightAnimationCompletedHandler;
            animator.Light(this);
        }

        private void LightAnimationCompletedHandler(Object sender, EventArgs e)
        {
            if (actionToPerformAfterLighted != null)
            {
                actionToPerformAfterLighted();
            }
        }

        private Action actionToPerformAfterDimmed;

        public void HideAnimated(Action actionToPerformAfterDimmed)
        {
            this.actionToPerformAfterDimmed = actionToPerformAfterDimmed;

            DimLightAnimator animator = new DimLightAnimator();
            animator.DimAnimationCompleted += DimAnimationCompletedHandler;
            animator.Dim(this);
        }

        private void DimAnimationCompletedHandler(Object sender, EventArgs e)
        {
            // Collapsed after dimming, so the hidden list gives up its layout space before the
            // callback runs.
            Visibility = System.Windows.Visibility.Collapsed;

            if (actionToPerformAfterDimmed != null)
            {
                actionToPerformAfterDimmed();
            }
        }
    }
}
