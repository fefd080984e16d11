/*
 * A WPF user control that shows a message through the Message property, which passes straight
 * through to the messageText element's text.
 */
using System.Windows.Controls;

namespace Client.Controls.StandardDialogs
{
    /// <summary>
    /// Interaction logic for UtilityMessage.xaml
    /// </summary>
    public partial class UtilityMessage : UserControl
    {
        public UtilityMessage()
        {
            // Loads the XAML that creates messageText, which Message reads and writes.
            InitializeComponent();
        }

        public string Message
        {
            get
            {
                return messageText.Text;
            }
            set
            {
                messageText.Text = value;
            }
        }
    }
}
