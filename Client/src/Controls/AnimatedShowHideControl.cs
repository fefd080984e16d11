/*
 * Shows or hides the control through a DimLightAnimator and runs an optional callback once the
 * animation completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.Animations;

namespace Client.Controls
{
    public abstract class AnimatedShowHideControl : UserControl
    {
        private Action actionToPerformAfterLighted;
        private Action actionToPerformAfterDimmed;

        /// <summary>
        /// The callback is kept in one field, so a second call before the first finishes replaces
        /// it and both completions run the newer callback.
        /// </summary>
        public void ShowAnimated(Action actionToPerformAfterLighted)
        {
            this.actionToPerformAfterLighted = actionToPerformAfterLighted;

            // Opacity is zeroed before the control becomes visible so it doesn't appear fully
            // opaque before the animation starts.
            this.Opacity = 0;
            this.Visibility = Visibility.Visible;

            DimLightAnimator animator = new DimLightAnimator();
            animator.LightAnimationCompleted += new EventHandler(LightAnimationCompletedHandler);
            animator.Light(this);
        }

        private void LightAnimationCompletedHandler(object sender, EventArgs e)
        {
            if (actionToPerformAfterLighted != null)
            {
                actionToPerformAfterLighted();
            }
        }

        public void HideAnimated(Action actionToPerformAfterDimmed)
        {
            this.actionToPerformAfterDimmed = actionToPerformAfterDimmed;
            
            DimLightAnimator animator = new DimLightAnimator();
            animator.DimAnimationCompleted += new EventHandler(DimAnimationCompletedHandler);
            animator.Dim(this);
        }

        private void DimAnimationCompletedHandler(object sender, EventArgs e)
        {
            // Collapsed before the callback runs, so the callback sees the control already out of
            // layout.
            this.Visibility = Visibility.Collapsed;
            if (actionToPerformAfterDimmed != null)
            {
                actionToPerformAfterDimmed();
            }
        }
    }
}
