/*
 * A message box with either one OK button or a Yes/No pair, chosen by DialogState. Callers set
 * Title, Message and DialogState, subscribe to the click events and then call ShowDialog, which
 * fades the box in. Each button collapses the box first and then raises its event, so the answer
 * arrives after the box is gone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.Animations;

namespace Client.Controls.StandardDialogs
{
    /// <summary>
    /// Interaction logic for GeneralMessageBox.xaml
    /// </summary>
    public partial class GeneralMessageBox : UserControl
    {
        public event EventHandler YesClick;
        public event EventHandler NoClick;
        public event EventHandler OkClick;

        public enum State
        {
            OK,
            YesNo
        }

        private State dialogState;

        public GeneralMessageBox()
        {
            InitializeComponent();
            // Going through the property rather than the field runs the setter, so the buttons
            // start in the single-OK layout.
            DialogState = State.OK;
        }

        public State DialogState
        {
            get
            {
                return dialogState;
            }
            set
            {
                // Exactly one layout is visible: OK shows only okButton, and YesNo shows only the
                // yes and no buttons.
                dialogState = value;
                okButton.Visibility = value == State.OK ? Visibility.Visible : Visibility.Collapsed;
                yesButton.Visibility = value == State.YesNo ? Visibility.Visible : Visibility.Collapsed;
                noButton.Visibility = value == State.YesNo ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string Title
        {
            get { return titleBlock.Text; }
            set { titleBlock.Text = value; }
        }

        public string Message
        {
            get { return messageBlock.Text; }
            set { messageBlock.Text = value; }
        }

        /// <summary>
        /// ShowDialog leaves DialogState as it is, so a reused box keeps the layout of its last use
        /// until that state is set again.
        /// </summary>
        public void ShowDialog()
        {
            new ShowHideControlsManager().ShowAnimated(null, this);
        }

        /// <summary>
        /// The box is collapsed at once, before the result is passed on, so a handler that shows
        /// the box again is not hidden by a fade still running.
        /// </summary>
        private void Close()
        {
            Visibility = Visibility.Collapsed;
        }

        private void OkButtonClickHandler(object sender, RoutedEventArgs e)
        {
            Close();
            if (OkClick != null)
            {
                OkClick(this, EventArgs.Empty);
            }
        }

        private void YesButtonClickHandler(object sender, RoutedEventArgs e)
        {
            Close();
            if (YesClick != null)
            {
                YesClick(this, EventArgs.Empty);
            }
        }

        private void NoButtonClickHandler(object sender, RoutedEventArgs e)
        {
            Close();
            if (NoClick != null)
            {
                NoClick(this, EventArgs.Empty);
            }
        }
    }
}
