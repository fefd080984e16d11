using System.Windows;
using System.Windows.Controls;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for NewItemsBlock.xaml: a badge with the number of new items, hidden at 0.
    /// </summary>
    public partial class NewItemsBlock : UserControl
    {
        private int numberToDisplay;

        public NewItemsBlock()
        {
            InitializeComponent();
        }

        public int NumberToDisplay
        {
            get
            {
                return numberToDisplay;
            }
            set
            {
                numberToDisplay = value;
                numberBlock.Text = value.ToString();
                Visibility = value > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
