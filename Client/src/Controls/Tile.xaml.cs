using System;
using System.Windows.Controls;
using Client.Gestures;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for Tile.xaml. Click comes from a ClickAssistant, after the press
    /// animation, with the tile as sender.
    /// </summary>
    public partial class Tile : UserControl
    {
        public event EventHandler Click;

        public Tile()
        {
            InitializeComponent();
            ClickAssistant assistant = new ClickAssistant(this);
            assistant.Click += AssistedClickHandler;
        }

        private void AssistedClickHandler(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
    }
}
