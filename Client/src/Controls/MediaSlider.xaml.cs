using System.Windows.Controls;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for MediaSlider.xaml: the player's position slider, in milliseconds.
    /// </summary>
    public partial class MediaSlider : Slider
    {
        public MediaSlider()
        {
            InitializeComponent();
        }
    }
}
