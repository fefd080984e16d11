/*
 * Detail view for one CMediaElement. Setting Item points the title, image and preview at that
 * element and fills mediaDetailsBlock with media information read from its file. A ClickAssistant
 * on the preview raises PreviewClick, and the back button raises BackToListClicked. The properties
 * area is resized by host size changes. Showing and hiding go through DimLightAnimator with
 * completion callbacks, as in the list control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Client.Utilities;
using Client.Data;
using Client.Animations;
using Client.Gestures;
using Client.MediaInfo;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for MediaMenuSingleItem.xaml
    /// </summary>
    public partial class MediaMenuSingleItem : UserControl
    {
        /// <summary>
        /// Raised with this control as sender and empty arguments.
        /// </summary>
        public event EventHandler BackToListClicked;

        public event CMediaElementEventHandler PreviewClick;

        public MediaMenuSingleItem()
            : base()
        {
            InitializeComponent();

            // Preview clicks come through ClickAssistant's Click event rather than a XAML handler.
            new ClickAssistant(previewBox).Click += AssistedPreviewClickHandler;
        }


        private void AssistedPreviewClickHandler(Object sender, EventArgs e)
        {
            // The sender's DataContext is the Item that BindItem assigned to previewBox.
            OnPreviewClick(new CMediaElementEventsArgs() { AffectedItems = new CMediaElement[] { (sender as StackPanel).DataContext as CMediaElement } });
        }

        private void OnBackToListClicked()
        {
            if (BackToListClicked != null)
            {
                BackToListClicked(this, EventArgs.Empty);
            }
        }

        private void OnPreviewClick(CMediaElementEventsArgs e)
        {
            if (PreviewClick != null)
            {
                PreviewClick(e);
            }
        }

        private CMediaElement item;

        public CMediaElement Item 
        {
            get { return item; }
            set 
            {
                // Every assignment rebinds and re-reads media info, even when the same element is
                // set again.
                item = value;
                BindItem();
            }
        }

        private void BindItem()
        {
            itemTitleBox.DataContext = Item;
            itemImage.DataContext = Item;
            previewBox.DataContext = Item;

            // Cleared first so details of the previous item never remain, whatever happens next.
            mediaDetailsBlock.Inlines.Clear();
            // Any failure, including a null Item or DataItem, leaves the details block empty while
            // the other bindings stay set.
            try
            {
                // Names beginning with "http" in any letter case are skipped, so no media info is
                // read for them.
                if (!Item.DataItem.FileName.ToLower().StartsWith("http"))
                {
                    MediaInfoProcessor proc =
                            new MediaInfoProcessor() { FilePath = Item.DataItem.FileName };
                    mediaDetailsBlock.Inlines.AddRange(
                            MediaInfoGuiAssistant.GetMediaInfoInlines(proc.GetInfo())
                        );
                }
            }
            catch (Exception)
            {
                // Something went wrong while retrieving media info
            }
        }

        public void ResizePropertiesScroller(SizeChangedEventArgs e, double minHeight)
        {
            // The expander resizes its content before the heights below are set.
            propertiesExpander.ResizeContent(e);

            if (propertiesScroller.Height > 0)
            {
                propertiesScroller.Height = 
                    propertiesScroller.Height + e.NewSize.Height - GuiUtilities.GetRectifiedHeight(e.PreviousSize.Height);
                // The expander is kept 12 units taller than the scroller; a scroller of 200 gives
                // an expander of 212.
                propertiesExpander.Height = propertiesScroller.Height + 12;
            }
            else
            {
                // With no positive height yet, the minimum is used; a minHeight of 150 gives an
                // expander of 162.
                propertiesScroller.Height = minHeight;
                propertiesExpander.Height = minHeight + 12;
            }
        }

        private void BackToListClickHandler(Object sender, EventArgs e)
        {
            OnBackToListClicked();
        }

        public Boolean BackButtonVisible 
        { 
            set
            {
                if (value == true)
                {
                    backButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed, so the button keeps its layout space when not
                    // shown.
                    backButton.Visibility = Visibility.Hidden;
                }
            }

            // IsVisible also reads false while the control itself is hidden or not yet shown, even
            // after setting true.
            get { return backButton.IsVisible; }
        }

        private Action actionToPerformAfterLighted;

        public void ShowAnimated(Action actionToPerformAfterLighted)
        {
            this.actionToPerformAfterLighted = actionToPerformAfterLighted;

            // Starts transparent so the light animation begins from nothing.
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
            // Collapsed once dimmed, before the caller's callback runs.
            Visibility = System.Windows.Visibility.Collapsed;

            if (actionToPerformAfterDimmed != null)
            {
                actionToPerformAfterDimmed();
            }
        }
    }
}
