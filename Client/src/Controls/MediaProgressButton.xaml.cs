/*
 * User control whose constructor only loads its XAML; its mouse down and mouse up handlers are
 * wired but do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Client.Data;
using Client.Animations;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for MediaProgressButton.xaml
    /// </summary>
    public partial class MediaProgressButton : UserControl
    {
        public MediaProgressButton()
            : base()
        {
            InitializeComponent();
        }

        private void ControlMouseDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ControlMouseUpHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
