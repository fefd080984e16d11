/*
 * Draggable progress bar whose thumb is the element named button. A mouse down near the thumb
 * starts a drag and raises ProgressMoving. While the mouse stays down, moves set the thumb's left
 * margin to the pointer's X position. Mouse up ends the drag and raises ProgressStoppedMoving,
 * while leaving the control ends it silently. Showing and hiding come from
 * AnimatedShowHideControl, and the thumb's own handlers do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for MediaProgressBar.xaml
    /// </summary>
    public partial class MediaProgressBar : AnimatedShowHideControl
    {
        #region notifiers

        public event EventHandler ProgressMoving;

        public event EventHandler ProgressStoppedMoving;

        #endregion

        #region constructor

        public MediaProgressBar()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region event notifiers

        private void OnProgressMoving()
        {
            if (ProgressMoving != null)
            {
                ProgressMoving(this, EventArgs.Empty);
            }
        }

        private void OnProgressStoppedMoving()
        {
            if (ProgressStoppedMoving != null)
            {
                ProgressStoppedMoving(this, EventArgs.Empty);
            }
        }

        #endregion

        #region content behaviour
        private void ButtonMoveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void ButtonMouseUpHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ButtonMouseDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ButtonMouseLeaveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        /// <summary>
        /// True only between an accepted mouse down on the thumb and the next mouse up or leave.
        /// </summary>
        private Boolean mouseIsDown = false;

        private void ThisMouseMoveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (mouseIsDown == true)
            {
                Point mousePosition = e.GetPosition(this);
                // The thumb's left edge follows the pointer's X exactly, with no limit to the
                // bar's width.
                button.Margin =
                    new Thickness(mousePosition.X, 0, 0, 0);
            }
        }

        private void ThisMouseUpHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseIsDown = false;
            // Raised on every mouse up, including when no drag had begun.
            OnProgressStoppedMoving();
        }

        private void ThisMouseDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(this);
            // A drag starts only inside a band from 10 units left of the thumb to its right edge.
            // With a margin of 100 and a width of 20, X between 90 and 120 qualifies.
            if (mousePosition.X > button.Margin.Left - 10)
            {
                if (mousePosition.X < button.Margin.Left + button.ActualWidth)
                {
                    OnProgressMoving();
                    mouseIsDown = true;
                }
            }
        }

        private void ThisMouseLeaveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving clears the drag without raising ProgressStoppedMoving, so re-entering with
            // the button held does not resume it.
            mouseIsDown = false;
        }
        #endregion
    }
}
