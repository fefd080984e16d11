using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Client.Animations;

namespace Client.Controls
{
    /// <summary>
    /// Base of the dialogs that build their content in code. It covers its host with a dimmed
    /// background, shows the child in the middle and starts collapsed until ShowDialog.
    /// </summary>
    public class DialogBase : UserControl
    {
        private Border childContainer;

        /// <summary>
        /// Raised once the dialog has faded in.
        /// </summary>
        public event EventHandler DialogShown;

        public DialogBase()
        {
            Visibility = Visibility.Collapsed;
            childContainer = new Border()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid background = new Grid() { Background = new SolidColorBrush(Color.FromArgb(0xAA, 0, 0, 0)) };
            background.Children.Add(childContainer);
            Content = background;
        }

        public UIElement UserElementChild
        {
            set
            {
                childContainer.Child = value;
            }
        }

        public void ShowDialog()
        {
            new ShowHideControlsManager().ShowAnimated(OnDialogShown, this);
        }

        private void OnDialogShown()
        {
            if (DialogShown != null)
            {
                DialogShown(this, EventArgs.Empty);
            }
        }

        protected void CloseClickHandler(object sender, RoutedEventArgs e)
        {
            new ShowHideControlsManager().HideAnimated(null, this);
        }
    }
}
