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
        /// Scales the element from its current ScaleX to factor in 500 ms. For example, ScaleX 1.0
        /// with factor 1.2 ends at 120%. Each call makes its own animation object.
        /// </summary>
        public void ZoomIn(FrameworkElement item, double factor)
        {
            ZoomInAnimation a = new ZoomInAnimation();
            a.Target = item;
            a.StartValue = ((((item.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX);
            a.EndValue = factor;
            a.AnimationCompleted += new EventHandler(ZoomInAnimationCompletedHandler);
            a.Begin();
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

        /// <summary>
        /// The sender is the ZoomInAnimation, so listeners receive the zoomed element rather than
        /// the animation.
        /// </summary>
        private void ZoomInAnimationCompletedHandler(object sender, EventArgs e)
        {
            OnZoomInAnimationCompleted((sender as ZoomInAnimation).Target);
        }

        public void ZoomOut(FrameworkElement item)
        {
            ZoomOutAnimation a = new ZoomOutAnimation();
            a.Target = item;
            // Back from the current scale to normal size.
            a.StartValue = ((((item.RenderTransform as TransformGroup).Children[0]) as ScaleTransform).ScaleX);
            a.EndValue = 1.0;
            a.AnimationCompleted += new EventHandler(ZoomOutAnimationCompletedHandler);
            a.Begin();
        }

        /// <summary>
        /// Listeners receive the element that was zoomed out, not the animation object.
        /// </summary>
        private void ZoomOutAnimationCompletedHandler(object sender, EventArgs e)
        {
            OnZoomOutAnimationCompleted((sender as ZoomOutAnimation).Target);
        }
    }
}
