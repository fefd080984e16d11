/*
 * A dismissable notice with a message, an optional check box and a clickable message text. The
 * host sets Message, and optionally MessageTextClickHandler and CheckBoxCheckedHandler with
 * MessageCheckBoxText, and listens to CloseClick. The popup never hides itself, so closing it is
 * left to the CloseClick subscriber.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Controls.StandardDialogs
{
    /// <summary>
    /// Interaction logic for SmsLikePopup.xaml
    /// </summary>
    public partial class SmsLikePopup : UserControl
    {
        /// <summary>
        /// Receives the check box state as a plain bool; an indeterminate box is passed as false.
        /// </summary>
        public delegate void MessageCheckBoxCheckedStateChangedHandler(bool isChecked);

        public event EventHandler CloseClick;

        private MessageCheckBoxCheckedStateChangedHandler checkBoxCheckedHandler;

        public SmsLikePopup()
        {
            InitializeComponent();
        }

        public string Message
        {
            get { return messageBlock.Text; }
            set { messageBlock.Text = value; }
        }

        /// <summary>
        /// Runs when the message text is clicked.
        /// </summary>
        public Action MessageTextClickHandler { get; set; }

        public string MessageCheckBoxText
        {
            // Reading returns null when the content is not a string.
            get { return messageCheckBox.Content as string; }
            set { messageCheckBox.Content = value; }
        }

        /// <summary>
        /// The check box is shown only once something listens to it.
        /// </summary>
        public MessageCheckBoxCheckedStateChangedHandler CheckBoxCheckedHandler
        {
            get
            {
                return checkBoxCheckedHandler;
            }
            set
            {
                checkBoxCheckedHandler = value;
                // Assigning null hides the box again, so the handler and the box's visibility
                // change together in this setter.
                messageCheckBox.Visibility = value != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void MessageTextClickedHandler(object sender, MouseButtonEventArgs e)
        {
            if (MessageTextClickHandler != null)
            {
                MessageTextClickHandler();
            }
        }

        private void CheckBoxStateChangedHandler(object sender, RoutedEventArgs e)
        {
            if (checkBoxCheckedHandler != null)
            {
                checkBoxCheckedHandler(messageCheckBox.IsChecked == true);
            }
        }

        private void CloseButtonClickHandler(object sender, RoutedEventArgs e)
        {
            if (CloseClick != null)
            {
                CloseClick(this, EventArgs.Empty);
            }
        }
    }
}
