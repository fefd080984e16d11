/*
 * Creates the WPF elements for the history list in code: one row for each history item and one
 * header for each group. Every element takes its look from a named Style in the application
 * resources. Every element is tagged with IsHeader so that code handling the list can tell headers
 * from item rows. Building a row may rewrite the item's ImagePath to a default picture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Client.Data;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Client.Utilities;

namespace Client.Controls.History
{
    public class HistoryGuiBuilder
    {
        /// <summary>
        /// A boolean flag that defaults to false; GetNormalItem sets it to false and GetGroupHeader
        /// sets it to true.
        /// </summary>
        public static readonly DependencyProperty IsHeaderProperty =
                DependencyProperty.Register("IsHeader", typeof(bool), typeof(FrameworkElement), new PropertyMetadata(false));

        /// <summary>
        /// Lays out two columns: a fixed 60-unit column for the thumbnail and a star column that
        /// takes the remaining width for the title.
        /// </summary>
        public static FrameworkElement GetNormalItem(HistoryItem item)
        {
            Grid element = new Grid();

            element.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(60)
            });

            element.ColumnDefinitions.Add(new ColumnDefinition());

            SetElementStyle(element, "HistoryListItemGrid");

            //Adding image
            StackPanel imagePanel = new StackPanel();
            
            SetElementStyle(imagePanel, "HistoryListItemImagePanel");

            Image image = new Image();

            //Checking image file
            if(!File.Exists(item.ImagePath) &&
               !item.ImagePath.Equals(Constants.DEFAULT_MUSIC_IMAGE, StringComparison.InvariantCultureIgnoreCase) &&
               !item.ImagePath.Equals(Constants.DEFAULT_VIDEO_IMAGE, StringComparison.InvariantCultureIgnoreCase))
            {
                item.ImagePath = MediaUtilities.IsAudioOnlyFile(item.FilePath) ?
                    Constants.DEFAULT_MUSIC_IMAGE : Constants.DEFAULT_VIDEO_IMAGE;
            }

            // RelativeOrAbsolute accepts both relative and absolute paths.
            image.Source = new BitmapImage(new Uri(item.ImagePath, UriKind.RelativeOrAbsolute));
            SetElementStyle(image, "HistoryListItemImage");
            
            imagePanel.Children.Add(image);
            element.Children.Add(imagePanel);

            //Adding title
            StackPanel textContainer = new StackPanel();
            SetElementStyle(textContainer, "HistoryListItemTextPanel");
            element.Children.Add(textContainer);

            TextBlock title = new TextBlock();
            title.Text = item.Title;
            SetElementStyle(title, "HistoryListItemTextBlock");
            textContainer.Children.Add(title);

            element.SetValue(HistoryGuiBuilder.IsHeaderProperty, false);

            return element;
        }

        private static void SetElementStyle(FrameworkElement element, string styleKey)
        {
            // The as cast yields null when the key is missing or is not a Style, so the element
            // keeps its default look instead of throwing.
            element.Style = Application.Current.Resources[styleKey] as Style;
        }

        /// <summary>
        /// Stacks the group name above a styled Line that marks the start of the group.
        /// </summary>
        public static FrameworkElement GetGroupHeader(string groupName)
        {
            StackPanel element = new StackPanel();
            SetElementStyle(element, "HistoryListItemHeaderPanel");

            TextBlock textBlock = new TextBlock();
            textBlock.Text = groupName;
            SetElementStyle(textBlock, "HistoryListItemHeaderTextBlock");

            Line line = new Line();
            SetElementStyle(line, "HistoryListItemHeaderLine");

            element.Children.Add(textBlock);
            element.Children.Add(line);
            element.SetValue(HistoryGuiBuilder.IsHeaderProperty, true);

            return element;
        }   
    }
}
