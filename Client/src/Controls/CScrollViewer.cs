/*
 * A ScrollViewer whose vertical scroll bar fades in when the mouse moves and fades out again after
 * a delay. Each mouse move calls ShowVerticalBar, which cancels pending timers and lights the bar
 * when there is something to scroll, then arms a one-shot three-second timer that calls
 * HideVerticalBar. HideVerticalBar arms a second three-second timer that ends in
 * AnimateHidingVerticalBar, which dims the bar on the UI thread unless the pointer is over it.
 * Leaving the viewer or the bar also starts this delayed hide, and a resize dims the bar at once.
 * The appearing flag is shared by these paths, so a bar that is still fading in counts as visible.
 */
using Client.Animations;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Client.Controls 
{
    /// <summary>
    /// Describes a custom scrollviewer with different animations for showing and hiding its vertical bar
    /// </summary>
    public class CScrollViewer:ScrollViewer
    {
        #region Fields

        /// <summary>
        /// One-shot timer armed by HideVerticalBar that calls AnimateHidingVerticalBar after 3000
        /// ms; ShowVerticalBar disposes it.
        /// </summary>
        private Timer hideVBarTimer;
        /// <summary>
        /// One-shot timer armed on each mouse move that posts HideVerticalBar to the dispatcher
        /// 3000 ms later.
        /// </summary>
        private Timer mouseMoveTimer;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a custom scrollviewer
        /// </summary>
        public CScrollViewer() 
        {
            // The as cast yields null when the ScrollViewerHiding resource is missing or is not a
            // Style.
            this.Style = Application.Current.Resources["ScrollViewerHiding"] as Style;
            this.Loaded += new RoutedEventHandler(LoadedHandler);
            this.SizeChanged += new SizeChangedEventHandler(this.SizeChangedHandler);
        }

        #endregion

        #region Event Handlers

        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            // A resize goes straight to dimming, with no three-second delay; the argument is not
            // read.
            this.AnimateHidingVerticalBar(null);
        }

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {

        }

        private void VerticalBarMouseLeaveHandler(object sender, MouseEventArgs e) 
        {
            this.HideVerticalBar();
        }
        #endregion

        #region Appearing and disappearing animations

        /// <summary>
        /// Shows the vertical bar with an Opacity animation
        /// </summary>
        private void ShowVerticalBar() 
        {
            // Pending timers are disposed so they cannot fade the bar while the mouse moves.
            if (this.hideVBarTimer != null) this.hideVBarTimer.Dispose();
            if (this.mouseMoveTimer != null) this.mouseMoveTimer.Dispose();
            this.hideVBarTimer = null;
            this.mouseMoveTimer = null;
            // The bar is shown only when the content is taller than the viewport and the bar is
            // neither fully opaque nor already fading in.
            if (this.CanShowVerticalBar && !this.VerticalBarIsVisible)
            {
                this.appearing = true;
                DimLightAnimator animator = new DimLightAnimator();
                animator.LightAnimationCompleted += new EventHandler(VerticalBarShownHandler);
                animator.Light(this.VerticalBar);
            }
        }

        private void VerticalBarShownHandler(object sender, EventArgs e)
        {
            this.appearing = false;
        }

        /// <summary>
        /// Starts the disappearing animation for the vertical bar with a delay
        /// </summary>
        private void HideVerticalBar() 
        {
            this.appearing = false;
            this.mouseMoveTimer = null; ;
            this.hideVBarTimer = new Timer(new TimerCallback(this.AnimateHidingVerticalBar), null, 3000, 0);
        }

        /// <summary>
        /// The signature matches TimerCallback so the method can be the hide timer's callback.
        /// Threading.Timer callbacks run on a pool thread, so the work is posted to the dispatcher
        /// before the UI element is touched.
        /// </summary>
        private void AnimateHidingVerticalBar(object parameter)
        {
            Action animateDim = () =>
            {
                if (this.VerticalBarIsVisible)
                {
                    this.hideVBarTimer = null;
                    // While the pointer is over the bar it stays shown; the bar's own MouseLeave
                    // handler later starts the delayed hide again.
                    if (this.VerticalBar.IsMouseOver == false)
                    {
                        new DimLightAnimator().Dim(this.VerticalBar);
                    }
                }
            };
            this.Dispatcher.BeginInvoke(animateDim);
        }

        /// <summary>
        /// Indicates if we can or can't show the vertical bar
        /// </summary>
        private bool CanShowVerticalBar
        {
            get
            {
                // For example, an extent of 800 and a viewport of 500 returns true; equal heights
                // return false because there is nothing to scroll.
                if (this.ExtentHeight > this.ViewportHeight)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region Event overrides

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.ShowVerticalBar();
            // A due time of 3000 with a period of 0 fires the callback exactly once.
            this.mouseMoveTimer = new Timer((s) => { this.Dispatcher.BeginInvoke(new Action(this.HideVerticalBar)); }, null, 3000, 0);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.HideVerticalBar();
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Makes the first-lookup setup in VerticalBar run only once per control.
        /// </summary>
        private bool vBarIsNotNull = false;

        private ScrollBar VerticalBar
        {
            get
            {
                object element = this.Template.FindName("PART_VerticalScrollBar", this);
                if (element != null)
                {
                    if (!vBarIsNotNull)
                    {
                        // The setup starts the bar fully transparent until its first Light call,
                        // and attaches the MouseLeave handler only once.
                        vBarIsNotNull = true;
                        (element as ScrollBar).Opacity = 0;
                        (element as ScrollBar).MouseLeave += new MouseEventHandler((sender, e) => VerticalBarMouseLeaveHandler(sender, e));
                    }
                    return element as ScrollBar;
                }
                return null;
            }
        }

        private bool appearing = false;

        private bool VerticalBarIsVisible 
        {
            get
            {
                // For example, a bar at opacity 0.4 that is dimming (appearing false) counts as
                // hidden, while the same opacity during a fade-in (appearing true) counts as
                // visible.
                if (this.VerticalBar.Opacity != 1 && this.appearing == false)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
    }
}
