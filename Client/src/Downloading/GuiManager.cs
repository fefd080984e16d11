/*
 * Fills a WPF ComboBox with five download resolutions and maps its selection to and from
 * ExtendedFinder.Resolution values. Each item shows a size label while its DataContext holds the
 * enum value, which is what the other two methods read.
 */
using System.Windows.Controls;
using Resolution = MovieFinder.ExtendedFinder.Resolution;

namespace Client.Downloading
{
    public class GuiManager
    {
        public void FillInDownloadResolutions(ComboBox comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(new ComboBoxItem()
            { Content = "400x226", DataContext = Resolution.p240 });
            comboBox.Items.Add(new ComboBoxItem()
            { Content = "640x360", DataContext = Resolution.p360 });
            comboBox.Items.Add(new ComboBoxItem()
            { Content = "854x480", DataContext = Resolution.p480 });
            comboBox.Items.Add(new ComboBoxItem()
            { Content = "1280x720", DataContext = Resolution.p720 });
            comboBox.Items.Add(new ComboBoxItem()
            { Content = "1920x1080", DataContext = Resolution.p1080 });
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Needs a selected ComboBoxItem, as FillInDownloadResolutions leaves by selecting index 0;
        /// with no selection the cast yields null and reading DataContext throws.
        /// </summary>
        public Resolution GetSelectedDownloadResolution(ComboBox comboxBox)
        {
            ComboBoxItem comboBoxItem = comboxBox.SelectedItem as ComboBoxItem;
            return (Resolution)comboBoxItem.DataContext;
        }

        /// <summary>
        /// Expects only items holding a Resolution in DataContext; when none matches, such as for
        /// Unknown, the current selection stays as it was.
        /// </summary>
        public void SetDownloadResolutionsSelection(Resolution resolution, ComboBox comboBox)
        {
            foreach (ComboBoxItem comboBoxItem in comboBox.Items)
            {
                if ((Resolution)comboBoxItem.DataContext == resolution)
                {
                    comboBox.SelectedItem = comboBoxItem;
                    break;
                }
            }
        }
    }
}
