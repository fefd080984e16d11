/*
 * Runs zoom animations on elements and re-raises their completion as two events whose sender is
 * the animated element. Each ZoomIn or ZoomOut call creates a fresh animation that starts from the
 * element's current ScaleX, so a zoom can begin from any scale an earlier one left behind.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Client.Animations.ZoomInOut
{
    public class ZoomInOutAnimator
    {
        private event EventHandler zoomInAnimationCompleted;
        private event EventHandler zoomOutAnimationCompleted;

        public event EventHandler ZoomInAnimationCompleted
        {
            add { zoomInAnimationCompleted += value; }
            remove { zoomInAnimationCompleted -= value; }
        }

        public event EventHandler ZoomOutAnimationCompleted
        {
            add { zoomOutAnimationCompleted += value; }
            remove { zoomOutAnimationCompleted -= value; }
        }

        /// <summary>
        /// Example: an element at ScaleX 1.0 zoomed with factor 1.5 grows to 1.5 on both axes over
        /// 500 ms; the element needs a TransformGroup whose first child is a ScaleTransform.
        /// </summary>
        public void ZoomIn(FrameworkElement item, double factor)
        {
            ZoomInAnimation animation = new ZoomInAnimation();
            animation.Target = item;
            animation.StartValue = ((((item.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX);
            animation.EndValue = factor;
            animation.AnimationCompleted += new EventHandler(ZoomInAnimationCompletedHandler);
            animation.Begin();
        }

        private void OnZoomInAnimationCompleted(object sender)
        {
            if (zoomInAnimationCompleted != null)
            {
                zoomInAnimationCompleted(sender, EventArgs.Empty);
            }
        }

        private void OnZoomOutAnimationCompleted(object sender)
        {
            if (zoomOutAnimationCompleted != null)
            {
                zoomOutAnimationCompleted(sender, EventArgs.Empty);
            }
        }

        private void ZoomInAnimationCompletedHandler(object sender, EventArgs e)
        {
            // The cast works because ZoomInOutAnimation raises its event with itself as sender;
            // subscribers then receive the element, not the animation.
            OnZoomInAnimationCompleted((sender as ZoomInAnimation).Target);
        }

        /// <summary>
        /// Returns the element to scale 1.0 from wherever it is now, for example from 1.5.
        /// </summary>
        public void ZoomOut(FrameworkElement item)
        {
            ZoomOutAnimation animation = new ZoomOutAnimation();
            animation.Target = item;
            // Back from the current scale to normal size.
            animation.StartValue = ((((item.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX);
            animation.EndValue = 1.0;
            animation.AnimationCompleted += new EventHandler(ZoomOutAnimationCompletedHandler);
            animation.Begin();
        }

        private void ZoomOutAnimationCompletedHandler(object sender, EventArgs e)
        {
            OnZoomOutAnimationCompleted((sender as ZoomOutAnimation).Target);
        }
    }
}
