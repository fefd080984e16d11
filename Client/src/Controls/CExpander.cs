using Client.Animations;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Client.Controls
{
    /// <summary>
    /// Expander whose content row height animates in pixels instead of snapping. The template must
    /// contain a RowDefinition named "ContentRow".
    /// </summary>
    public class CExpander:Expander
    {
        #region Constructor

        public CExpander()
        {
            this.Expanded += new RoutedEventHandler(ExpandedHandler);
            this.Collapsed += new RoutedEventHandler(CollapsedHandler);
        }

        #endregion

        #region Event Handlers

        private void CollapsedHandler(object sender, RoutedEventArgs e)
        {
            // Collapsing animates the row down to 0 px.
            this.AnimateExpandCollapse(0);
        }
        /// <summary>
        /// Resizes this expander content to accomodate a new height in the parent
        /// </summary>
        /// <param name="e"></param>
        public void ResizeContent(SizeChangedEventArgs e)
        {
            if (this.IsExpanded)
            {
                // The old height is clamped up to the main window's MinHeight. With row 200,
                // MinHeight 500, old 400 and new 600, the row goes to 200 + 600 - 500 = 300.
                double previousHeight = e.PreviousSize.Height < Application.Current.MainWindow.MinHeight ? Application.Current.MainWindow.MinHeight : e.PreviousSize.Height;
                this.AnimateExpandCollapse(this.ContentRow.Height.Value + e.NewSize.Height - previousHeight);
            }
        }

        private void ExpandedHandler(object sender, RoutedEventArgs e)
        {
            // Content must be a StackPanel. Otherwise the cast yields null and ActualHeight
            // throws.
            this.AnimateExpandCollapse((Content as StackPanel).ActualHeight);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the row definition that contains the currently expanded content of this expander
        /// </summary>
        private RowDefinition ContentRow
        {
            get
            {
                return this.Template.FindName("ContentRow", this) as RowDefinition;
            }
        }

        /// <summary>
        /// Returns the border which holds the content of this expander
        /// </summary>
        private Border ContentBorder
        {
            get
            {
                return this.Template.FindName("Content", this) as Border;
            }
        }

        /// <summary>
        /// Animates the expanding and collapsing of this expander
        /// </summary>
        private void AnimateExpandCollapse(double valueTo)
        {
            Storyboard expandStory = new Storyboard();
            GridLengthAnimation animation = new GridLengthAnimation() { Duration = new TimeSpan(0, 0, 0, 0, 200) };
            // Starting from the current height means an interrupted animation continues from where
            // the row is.
            animation.From = ContentRow.Height;
            animation.To = new GridLength(valueTo, GridUnitType.Pixel);
            expandStory.Children.Add(animation);
            Storyboard.SetTarget(animation, ContentRow);
            Storyboard.SetTargetProperty(animation, new PropertyPath(RowDefinition.HeightProperty));
            // A new storyboard is built per call. Beginning it replaces any animation already
            // running on the row height.
            expandStory.Begin();
        }

        #endregion
    }
}
