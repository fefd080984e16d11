/*
 * A settings panel that edits the folders for converted videos and music. Whenever it loads, it
 * copies both paths from the ApplicationSettings singleton into its own properties. It lets the
 * user pick new folders with a Windows Forms folder browser and shows the values through bindings
 * on LayoutRoot, for which it serves as the data context and raises PropertyChanged. Save writes
 * the edited paths back to the settings and then raises SaveClick, while Cancel reloads the stored
 * paths, discarding edits, and then raises CancelClick.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CYDANO.Shared.Settings;

namespace Client.Controls
{
    public partial class SettingsDialog : UserControl, INotifyPropertyChanged
    {
        public SettingsDialog()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(LoadedHandler);
            // The layout root binds to this control's own properties, which is why the class
            // implements INotifyPropertyChanged.
            this.LayoutRoot.DataContext = this;
        }
        /// <summary>
        /// Runs on each Loaded event, so the shown folders always start from the stored settings.
        /// </summary>
        private void LoadedHandler(Object sender, RoutedEventArgs e)
        {
            RestoreInitialValues();
        }
        private void RestoreInitialValues()
        {
            VideoFolder = ApplicationSettings.Instance.ConvertedVideosFolder;
            MusicFolder = ApplicationSettings.Instance.ConvertedMusicFolder;
        }

        private void ChangeVideoFolderClickHandler(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            // The browser opens at the current value. On OK a trailing backslash is appended, so
            // choosing C:\Videos stores C:\Videos\, and any other result leaves the folder
            // unchanged.
            folderBrowser.SelectedPath = this.VideoFolder;
            folderBrowser.Description = "Select the folder to save converted videos";
            if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.VideoFolder = folderBrowser.SelectedPath + @"\";
            }
        }

        private void ChangeMusicFolderClickHandler(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowser.SelectedPath = this.MusicFolder;
            folderBrowser.Description = "Select the folder to save converted music";
            if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.MusicFolder = folderBrowser.SelectedPath + @"\";
            }
        }

        // Video Folder Property
        private string videoFolder;
        public string VideoFolder
        {
            get
            {
                return videoFolder;
            }
            set
            {
                // Setting either folder property, including from RestoreInitialValues, notifies
                // the bindings so the displayed text follows the value.
                videoFolder = value;
                OnPropertyChanged("VideoFolder");
            }
        }

        // Music Folder Properyt
        
        private string musicFolder;
        public string MusicFolder
        {
            get
            {
                return musicFolder;
            }
            set
            {
                musicFolder = value;
                OnPropertyChanged("MusicFolder");
            }
        }

        private event RoutedEventHandler saveClick;
        public event RoutedEventHandler SaveClick
        {
            add
            {
                saveClick += value;
            }
            remove
            {
                saveClick -= value;
            }
        }
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            if (saveClick != null)
            {
                saveClick(sender, e);
            }
        }
        

        private event RoutedEventHandler cancelClick;
        public event RoutedEventHandler CancelClick
        {
            add
            {
                cancelClick += value;
            }
            remove
            {
                cancelClick -= value;
            }
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            if (cancelClick != null)
            {
                cancelClick(sender, e);
            }
        }



        //
        // Event and releated methods to indicate changes in the data.
        //
        private event PropertyChangedEventHandler propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChanged += value;
            }
            remove
            {
                propertyChanged -= value;
            }
        }
        
        /// <summary>
        /// Notifies only when a handler is attached. The name passed must match the property name
        /// exactly for the binding to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Save/Cancel/(Default Restoration)
        
        /// <summary>
        /// The settings are written before SaveClick is raised, so listeners that close the dialog
        /// find the new values already stored.
        /// </summary>
        private void SaveClickHandler(object sender, RoutedEventArgs e)
        {
            ApplicationSettings.Instance.ConvertedVideosFolder = VideoFolder;
            ApplicationSettings.Instance.ConvertedMusicFolder = MusicFolder;
            OnSaveClick(sender, e);
        }
        private void CancelClickHandler(object sender, RoutedEventArgs e)
        {
            // Restoring first puts the displayed folders back to the stored settings before
            // listeners react to the cancel.
            RestoreInitialValues();
            OnCancelClick(sender, e);
        }
        #endregion
    }
}
