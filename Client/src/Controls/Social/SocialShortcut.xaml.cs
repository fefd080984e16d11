/*
 * Code-behind for the social shortcut control, which only loads its markup.
 */
using System.Windows.Controls;
using Client.Gestures;


namespace Client.Controls.Social 
{
    public partial class SocialShortcut : UserControl
    {
        public SocialShortcut()
        {
            InitializeComponent();

        }
    }
}
