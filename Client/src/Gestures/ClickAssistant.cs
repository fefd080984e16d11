/*
 * Gives a WPF element a press-and-release click with animations: pressing captures the mouse and
 * plays a down storyboard, releasing plays an up storyboard, and Click fires only when that up
 * storyboard completes after a real release. Leaving the element or losing capture while pressed
 * plays the up storyboard without a click. The isDown and actionIsTriggered flags carry this state
 * between mouse handlers and the storyboard callback, and a ScaleTransform centered on the element
 * is put in place before each storyboard starts.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Client.Gestures
{
    public class ClickAssistant
    {
        FrameworkElement element;

        bool isDown = false;

        enum AinamationType { Up, Down };
        
        /// <summary>
        /// Set only by a button release and cleared when the up storyboard completes, which is what
        /// tells a release apart from a mouse leave that plays the same storyboard.
        /// </summary>
        bool actionIsTriggered;
        
        public event EventHandler Click;

        /// <summary>
        /// Application.Current must hold the ClickMouseUpStory and ClickMouseDownStory resources
        /// before the first press, or the first Clone call throws.
        /// </summary>
        public ClickAssistant(FrameworkElement element)
        {
            this.element = element;
            this.element.SizeChanged += ElementSizeChangedHandler;
            AssignEvents();
        }

        private void ElementSizeChangedHandler(object sender, SizeChangedEventArgs e) {
            SetTransform();
        }

        /// <summary>
        /// A 200 by 50 element gets center 100, 25; before layout the sizes are 0 and a center of
        /// 10, 10 is used, and each SizeChanged builds a new transform so the center follows the
        /// size.
        /// </summary>
        private void SetTransform() {
            element.RenderTransform = new ScaleTransform()
            {
                //Setting center to ElementSize / 2 will just be nice once the element size gets available
                CenterX = element.ActualWidth > 0 ? element.ActualWidth / 2 : 10,
                CenterY = element.ActualHeight > 0 ? element.ActualHeight / 2 : 10
            };
        }

        private void AssignEvents()
        {
            element.PreviewMouseLeftButtonDown += MouseLeftButtonDownHandler;
            element.PreviewMouseLeftButtonUp += MouseLeftButtonUpHandler;
            element.MouseLeave += MouseLeaveHandler;
            element.LostMouseCapture += element_LostMouseCapture;
        }

        void element_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (isDown)
            {
                isDown = false;
                BeginAnimation(AinamationType.Up);
            }
        }

        private void OnClick()
        {
            if (Click != null)
            {
                // The sender is the element, not this helper.
                Click(element, EventArgs.Empty);
            }
        }

        private void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            if (isDown)
            {
                isDown = false;
                BeginAnimation(AinamationType.Up);
            }
        }

        private void MouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            // isDown is cleared before ReleaseMouseCapture, so the LostMouseCapture that release
            // raises finds it false and does not start the up storyboard a second time.
            isDown = false;
            actionIsTriggered = true;
            element.ReleaseMouseCapture();
            BeginAnimation(AinamationType.Up);
        }

        private void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            isDown = true;
            element.CaptureMouse();
            BeginAnimation(AinamationType.Down);
           
        }

        private Storyboard upAnimation;

        /// <summary>
        /// Built on first use by cloning the shared resource, so each element gets its own copy
        /// with its own target and Completed handler.
        /// </summary>
        private Storyboard UpAnimation
        {
            get
            {
                if (upAnimation == null)
                {
                    upAnimation = (Storyboard)Application.Current.Resources["ClickMouseUpStory"];
                    upAnimation = upAnimation.Clone();
                    upAnimation.Completed += UpAnimationCompletedHandler;
                    Storyboard.SetTarget(upAnimation, element);
                }
                return upAnimation;
            }
        }

        private void UpAnimationCompletedHandler(object sender, EventArgs e)
        {

            if (actionIsTriggered)
            {
                actionIsTriggered = false;
                OnClick();
            }
        }

        private Storyboard downAnimation;

        /// <summary>
        /// Same lazy clone pattern as UpAnimation; its Completed handler does nothing.
        /// </summary>
        private Storyboard DownAnimation
        {
            get
            {
                if (downAnimation == null)
                {
                    downAnimation = (Storyboard)Application.Current.Resources["ClickMouseDownStory"];
                    downAnimation = downAnimation.Clone();
                    downAnimation.Completed += DownAnimationCompletedHandler;
                    Storyboard.SetTarget(downAnimation, element);
                }
                return downAnimation;
            }
        }

        private void DownAnimationCompletedHandler(object sender, EventArgs e)
        {
        }

        private void BeginAnimation(AinamationType animationType)
        {
            CheckTransform();

            if (animationType == AinamationType.Down)
            {
                DownAnimation.Begin();
            }
            else
            {
                UpAnimation.Begin();
            }

        }

        private void CheckTransform()
        {
            // Anything other than a ScaleTransform, null included, is replaced by a fresh centered
            // one.
            if (element.RenderTransform == null || !(element.RenderTransform is ScaleTransform))
            {
                SetTransform();
            }
        }
    }
}
