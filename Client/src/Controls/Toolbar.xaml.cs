using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for Toolbar.xaml. Shows the buttons added to Buttons, each one only while
    /// its IsHidden is false. Visibility is set directly: an opacity fade would hold the opacity
    /// that RoundButton lowers for a disabled button.
    /// </summary>
    public partial class Toolbar : UserControl
    {
        private ObservableCollection<RoundButton> buttons = new ObservableCollection<RoundButton>();

        /// <summary>
        /// While all buttons are hidden, a button whose IsHidden flips waits for
        /// StartShowingToolbar.
        /// </summary>
        private bool allHidden;

        public Toolbar()
        {
            InitializeComponent();
            buttons.CollectionChanged += ButtonsCollectionChangedHandler;
        }

        public ObservableCollection<RoundButton> Buttons
        {
            get { return buttons; }
        }

        public void HideAllButtons()
        {
            allHidden = true;
            foreach (RoundButton button in buttons)
            {
                button.Visibility = Visibility.Collapsed;
            }
        }

        public void StartShowingToolbar()
        {
            allHidden = false;
            foreach (RoundButton button in buttons)
            {
                if (!button.IsHidden)
                {
                    button.Visibility = Visibility.Visible;
                }
            }
        }

        private void ButtonsCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }
            foreach (RoundButton button in e.NewItems)
            {
                button.Visibility = button.IsHidden || allHidden ? Visibility.Collapsed : Visibility.Visible;
                button.VisibilityStateChanged += ButtonVisibilityStateChangedHandler;
                buttonsPanel.Children.Add(button);
            }
        }

        /// <summary>
        /// RoundButton raises this before it stores the new value and also when the value does not
        /// change, so only a real change is acted on.
        /// </summary>
        private void ButtonVisibilityStateChangedHandler(object sender, RoundButton.ButtonIsHiddenArgs e)
        {
            if (e.NewState == e.OldState || allHidden)
            {
                return;
            }
            (sender as RoundButton).Visibility = e.NewState == RoundButton.ButtonIsHiddenArgs.ButtonState.IsHidden ?
                Visibility.Collapsed : Visibility.Visible;
        }
    }
}
