/*
 * Shows one finished output. Assigning Item fills in the title, path, creation time and image, and
 * ShowDialog then fades the panel in. The play, open-folder and close buttons act on that stored
 * item. Item must be set before any button is used, because the handlers read its FilePath.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Client.Animations;
using Client.Data;
using Client.Utilities;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for HistoryItemDetails.xaml: shows one history entry, plays it or opens
    /// its folder.
    /// </summary>
    public partial class HistoryItemDetails : UserControl
    {
        private HistoryItem item;

        public HistoryItemDetails()
        {
            InitializeComponent();
        }

        public HistoryItem Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
                titleBlock.Text = item.Title;
                pathBlock.Text = item.FilePath;
                createdOnBlock.Text = item.CreatedOn.ToString();
                // The URI kind is left open, so ImagePath may be either a relative or an absolute
                // path.
                itemImage.Source = new BitmapImage(new Uri(item.ImagePath, UriKind.RelativeOrAbsolute));
            }
        }

        public void ShowDialog()
        {
            new ShowHideControlsManager().ShowAnimated(null, this);
        }

        private void PlayClickHandler(object sender, RoutedEventArgs e)
        {
            MediaUtilities.PlayInDefaultPlayer(item.FilePath);
        }

        private void OpenFolderClickHandler(object sender, RoutedEventArgs e)
        {
            // Starting a directory path opens it in the shell's file browser, on the folder that
            // holds the output file.
            Process.Start(Path.GetDirectoryName(item.FilePath));
        }

        private void CloseClickHandler(object sender, RoutedEventArgs e)
        {
            new ShowHideControlsManager().HideAnimated(null, this);
        }
    }
}
