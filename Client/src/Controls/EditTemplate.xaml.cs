/*
 * A WPF user control that edits one MediaTemplate: its title, image, preferred download
 * resolution, and separate video and music conversion settings. Both media types share one
 * baseSettings editor, and comboBoxMediaTypes chooses which type that editor shows. For each type
 * the control caches the settings and additional action, writing them from the editor when the
 * selection moves away and applying them back when it returns. The can-be-cached flags record
 * which type has actually been loaded into the editor for the current template. Assigning
 * CurrentTemplate resets those flags and refills the caches and controls. Save pulls the visible
 * type into its cache, copies the enabled types onto the template, and adds or updates it through
 * MediaProcessor depending on CurrentMode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CYDANO.Shared.Utilities;
using Client.Data;
using Client.Utilities;
using CYDANO.Shared.Data.Gui;
using Client.Downloading;
using Resolution = MovieFinder.ExtendedFinder.Resolution;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for EditTemplate.xaml
    /// </summary>
    public partial class EditTemplate : UserControl
    {
        // Members
        private string newImage;
        public enum Mode
        {
            Add, Edit
        };
        /// <summary>
        /// Writing this public field directly skips the CurrentMode setter, so no new template is
        /// created for Add.
        /// </summary>
        public Mode currentMode;
        /// <summary>
        /// Default video cache: AVI with every video and audio value same as source. It stays in
        /// use until a template with video settings is assigned or the editor's values are cached
        /// over it.
        /// </summary>
        private ConvertationSettings videoSettings = new ConvertationSettings(
            FormatId.Avi,
            new VideoSettings( VideoCodecId.SameAsSource, CYDANO.Shared.Data.Gui.Resolution.SameAsSource, Bitrate.SameAsSource, Framerate.SameAsSource, false, false ),
            new AudioSettings( AudioCodecId.SameAsSource, Bitrate.SameAsSource, SampleRate.SameAsSource, Channels.SameAsSource ) );
        /// <summary>
        /// Default music cache: MP3 with video codec None and audio values same as source.
        /// </summary>
        private ConvertationSettings musicSeetings = new ConvertationSettings(
            FormatId.Mp3,
            new VideoSettings( VideoCodecId.None, CYDANO.Shared.Data.Gui.Resolution.SameAsSource, Bitrate.SameAsSource, Framerate.SameAsSource, false, false ),
            new AudioSettings( AudioCodecId.SameAsSource, Bitrate.SameAsSource, SampleRate.SameAsSource, Channels.SameAsSource ) );
        /// <summary>
        /// Set once a type's values have been loaded into baseSettings for the current template.
        /// Only then does baseSettings hold that type's values, so caching it earlier would
        /// overwrite the cache with the other type's or the previous template's settings.
        /// </summary>
        bool musicCanBeCahed = false;
        /// <summary>
        /// Follows the same rule as musicCanBeCahed, for the video cache. LoadCachedSettings and
        /// MediaTypeChangedHandler set it, and ClearCacheSettings resets it.
        /// </summary>
        bool videoCanBeCached = false;
        /// <summary>
        /// The additional actions are cached next to each settings object because baseSettings
        /// holds only one type's action at a time.
        /// </summary>
        Data.MediaTemplate.AdditionalActions additionalMusicAction = Data.MediaTemplate.AdditionalActions.None;
        Data.MediaTemplate.AdditionalActions additionalVideoAction = Data.MediaTemplate.AdditionalActions.None;
        private MediaTemplate currentTemplate;
        private Resolution preferredDownloadResolution = Resolution.WVGA;

        /// <summary>
        /// InitializeComponent must run first because SetNewTemplate goes through the
        /// CurrentTemplate setter, which uses named controls such as scroller, the check boxes and
        /// baseSettings.
        /// </summary>
        public EditTemplate()
        {
            InitializeComponent();

            SetNewTemplate();
            Loaded += LoadedHandler;

            FillDownloadResolutions();
        }

        /// <summary>
        /// The combo box is the only store for this value: get reads its current selection through
        /// GuiManager on every call, and set changes that selection.
        /// </summary>
        public Resolution PreferredDownloadResolution
        {
            get
            {
                GuiManager guiManager = new GuiManager();
                return guiManager.GetSelectedDownloadResolution(preferredDownloadResolutionComboBox);
            }

            set
            {
                // Apply setting into GUI
                // Selection in combobox
                GuiManager guiManager = new GuiManager();
                guiManager.SetDownloadResolutionsSelection(value, preferredDownloadResolutionComboBox);
            }
        }

        private void FillDownloadResolutions()
        {
            GuiManager guiManager = new GuiManager();
            guiManager.FillInDownloadResolutions(preferredDownloadResolutionComboBox);
        }

        /// <summary>
        /// The new template has no VideoSettings or MusicSettings, so BindControls unchecks both
        /// boxes. The value caches keep whatever they held before, since the setter refills a cache
        /// only for non-null settings.
        /// </summary>
        public void SetNewTemplate()
        {
            // In this usercontrol I'm Setting a minimal template (not saved for now)
            CurrentTemplate = new MediaTemplate()
            {
                Title = "New template",
                VideoIsOn = true,
                Image = "/Images/default2.png"
            };
        }

        /// <summary>
        /// BindControls runs again each time the control is loaded, so the check boxes match
        /// CurrentTemplate at that point.
        /// </summary>
        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            BindControls();
        }

        /// <summary>
        /// Title and image bind through DataContext to the current template object. Each check box
        /// shows whether the template carries settings for its type, with null meaning disabled.
        /// </summary>
        private void BindControls()
        {
            textBoxTitle.DataContext = CurrentTemplate;
            templateImage.DataContext = CurrentTemplate;

            if (CurrentTemplate.MusicSettings != null)
            {
                checkBoxMusicIsEnabled.IsChecked = true;
            }
            else
            {
                checkBoxMusicIsEnabled.IsChecked = false;
            }

            if (CurrentTemplate.VideoSettings != null)
            {
                checkBoxVideoIsEnabled.IsChecked = true;
            }
            else
            {
                checkBoxVideoIsEnabled.IsChecked = false;
            }
        }

        /// <summary>
        /// WPF's default Height is NaN, and NaN &gt; 0 is false, so an unset height falls through
        /// to minHeight just as 0 does. Otherwise the control's change in size is added to the
        /// scroller. For example, if GetRectifiedHeight returns 500 unchanged, growing from 500 to
        /// 560 adds 60.
        /// </summary>
        public void ResizeScroller( SizeChangedEventArgs e, double minHeight )
        {
            // MediaSettingsBase content heigth += (New Height of this control) – (Sum of heights of all other parts)
            if ( scroller.Height > 0 )
            {
                scroller.Height += e.NewSize.Height - Utilities.GuiUtilities.GetRectifiedHeight( e.PreviousSize.Height );
            }
            else
            { 
                // Looks like there's an issue with ActualHeight and Height being 0 after the UI is loaded
                scroller.Height = minHeight;
            }
        }

        /// <summary>
        /// The chosen file is only remembered here; Save converts it and updates the template.
        /// Cancelling the dialog leaves any earlier choice in place.
        /// </summary>
        private void BrowseClickHandler( object sender, RoutedEventArgs e )
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

            dlg.Title = "Select an image";
            dlg.FileName = "Image";
            dlg.DefaultExt = ".png";
            dlg.Filter = "All image file types (*.jpg; *.png;*.gif)|*.jpg; *.png;*.gif";

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();

            if ( result == System.Windows.Forms.DialogResult.OK ) 
            {
                // Preview
                pathTextBox.Text = dlg.FileName;
                newImage = dlg.FileName;
            }
        }

        /// <summary>
        /// Only Add replaces the template. Edit leaves it as it is, so the template to edit has to
        /// be assigned through CurrentTemplate.
        /// </summary>
        public Mode CurrentMode
        {
            get { return currentMode; }
            set
            {
                currentMode = value;
                if ( currentMode == Mode.Add )
                {
                    SetNewTemplate();
                }
            }
        }

        /// <summary>
        /// The two check boxes select one of four lists. An indeterminate (null) box matches none
        /// of the first three tests, so it falls into the both-types branch. Replacing ItemsSource
        /// and SelectedIndex raises SelectionChanged, which runs MediaTypeChangedHandler to load
        /// the chosen type.
        /// </summary>
        void UpdateSettingsList( CheckBox sender )
        {
            // The type on screen is cached first, since replacing the list drops its selection
            // without caching it.
            CacheCurrentlySelectedSettings();
            if ( checkBoxMusicIsEnabled.IsChecked == true && checkBoxVideoIsEnabled.IsChecked == false )
            {
                // Music only
                comboBoxMediaTypes.ItemsSource = MusicOnlyMediaList;
                comboBoxMediaTypes.SelectedIndex = 0;
            }
            else if ( checkBoxMusicIsEnabled.IsChecked == false && checkBoxVideoIsEnabled.IsChecked == true )
            {
                // Video only
                comboBoxMediaTypes.ItemsSource = VideoOnlyMediaList;
                comboBoxMediaTypes.SelectedIndex = 0;
            }
            else if ( checkBoxMusicIsEnabled.IsChecked == false && checkBoxVideoIsEnabled.IsChecked == false )
            {
                // Defaults
                comboBoxMediaTypes.ItemsSource = null;
            }
            else
            {
                // Video and Music
                comboBoxMediaTypes.ItemsSource = VideoAndMusicMediaList;

                // Select the corresponding item
                if ( sender.Equals( checkBoxVideoIsEnabled ) )
                {
                    // Video
                    comboBoxMediaTypes.SelectedIndex = 0;
                }
                else
                {
                    // Music
                    comboBoxMediaTypes.SelectedIndex = 1;
                }
            }

            // The list is empty only when both boxes are unchecked and ItemsSource is null; the
            // editor is then hidden.
            if ( comboBoxMediaTypes.Items.Count == 0 )
            {
                baseSettings.Visibility = Visibility.Collapsed;
            }
            else
            {
                baseSettings.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// An item in comboBoxMediaTypes. Name is its display text, and any type other than Music
        /// shows as "Video".
        /// </summary>
        protected class SettingsItem
        {
            public enum SettingsType
            {
                Video,
                Music
            }

            public SettingsType ItemType { get; set; }
            public string Name
            {
                get
                {
                    if ( ItemType == SettingsType.Music )
                        return "Music";

                    return "Video";
                }
            }

        }

        /// <summary>
        /// Each of these getters builds fresh item instances on every call, so each assignment to
        /// ItemsSource swaps in new objects.
        /// </summary>
        private List<SettingsItem> VideoOnlyMediaList
        {
            get
            {
                return new List<SettingsItem>()
                    {             
                        new SettingsItem() { ItemType = SettingsItem.SettingsType.Video },
                    };
            }
        }

        private List<SettingsItem> MusicOnlyMediaList
        {
            get
            {
                return new List<SettingsItem>()
                    {             
                        new SettingsItem() { ItemType = SettingsItem.SettingsType.Music },
                    };
            }
        }

        private List<SettingsItem> VideoAndMusicMediaList
        {
            get
            {
                // Video must stay at index 0 and Music at index 1, because UpdateSettingsList
                // selects by those indexes.
                return new List<SettingsItem>()
                    {             
                        new SettingsItem() { ItemType = SettingsItem.SettingsType.Video },
                        new SettingsItem() { ItemType = SettingsItem.SettingsType.Music }
                    };
            }
        }

        private void SettingsListChangedHandler( object sender, RoutedEventArgs e )
        {
            UpdateSettingsList( sender as CheckBox );
        }

        /// <summary>
        /// With both types listed, selecting one means the other was on screen, so the other is
        /// cached, but only if it was loaded. For example, with video shown and Music chosen,
        /// musicCanBeCahed is set, the editor's values go to videoSettings, and then musicSeetings
        /// is applied. With one item, the removed item's type is cached. A null selection does
        /// nothing.
        /// </summary>
        private void MediaTypeChangedHandler( object sender, SelectionChangedEventArgs e )
        {
            if ( comboBoxMediaTypes.SelectedItem != null )
            {
                // Cache the preferences as necessary
                if ( comboBoxMediaTypes.Items.Count == 2 )
                {
                    if ( (comboBoxMediaTypes.SelectedItem as SettingsItem).ItemType == SettingsItem.SettingsType.Music )
                    {
                        musicCanBeCahed = true;
                        if ( videoCanBeCached )
                            CacheVideoSettings();
                    }
                    else
                    {
                        videoCanBeCached = true;
                        if ( musicCanBeCahed )
                            CacheMusicSettings();
                    }
                }
                else if ( e.RemovedItems.Count > 0 )
                {
                    if ( ( e.RemovedItems[0] as SettingsItem ).ItemType == SettingsItem.SettingsType.Music )
                    {
                        CacheMusicSettings();
                    }
                    else
                    {
                        CacheVideoSettings();
                    }
                }

                LoadCachedSettings();
            }
        }

        /// <summary>
        /// Caching otherwise happens only when the selection changes, so the type still on screen
        /// must be pulled before saving and before the list is replaced. A type not yet loaded for
        /// this template is left alone.
        /// </summary>
        private void CacheCurrentlySelectedSettings()
        {
            // Nothing is selected when both types are disabled, so there is nothing to cache.
            if ( comboBoxMediaTypes.SelectedItem == null )
                return;

            if ( (comboBoxMediaTypes.SelectedItem as SettingsItem).ItemType == SettingsItem.SettingsType.Video )
            {
                if ( videoCanBeCached )
                    CacheVideoSettings();
            }
            else if ( musicCanBeCahed )
            {
                CacheMusicSettings();
            }
        }

        /// <summary>
        /// Both cache methods copy whatever the editor holds, so they are correct only while the
        /// editor shows that type.
        /// </summary>
        private void CacheVideoSettings()
        {
            videoSettings = baseSettings.GetSettings();
            additionalVideoAction = baseSettings.AdditionalAction;
        }

        private void CacheMusicSettings()
        {
            musicSeetings = baseSettings.GetSettings();
            additionalMusicAction = baseSettings.AdditionalAction;
        }

        /// <summary>
        /// Only the flags are reset; the cached values stay until they are overwritten.
        /// </summary>
        private void ClearCacheSettings()
        {
            musicCanBeCahed = false;
            videoCanBeCached = false;
        }

        /// <summary>
        /// The editor's format set is switched to match the type before that type's cached values
        /// are applied. Setting the flag afterwards marks those values as safe to cache back.
        /// </summary>
        private void LoadCachedSettings()
        {
            if ( comboBoxMediaTypes.SelectedItem != null )
            {
                if ( (comboBoxMediaTypes.SelectedItem as SettingsItem).ItemType == SettingsItem.SettingsType.Video )
                {
                    baseSettings.FormatsSet = MediaSettingsBase.FormatsType.Video;
                    baseSettings.ApplySettings( videoSettings );
                    baseSettings.AdditionalAction = additionalVideoAction;
                    videoCanBeCached = true;
                }
                else
                {
                    baseSettings.FormatsSet = MediaSettingsBase.FormatsType.AudioOnly;
                    baseSettings.ApplySettings( musicSeetings );
                    baseSettings.AdditionalAction = additionalMusicAction;
                    musicCanBeCahed = true;
                }
            }
        }

        /// <summary>
        /// value must not be null, since its settings are read directly. The flags are cleared
        /// before anything else, so no caching step can copy the previous template's editor values
        /// into the new caches.
        /// </summary>
        public MediaTemplate CurrentTemplate
        {
            get 
            {
                return currentTemplate; 
            }

            set 
            {
                ClearCacheSettings();

                currentTemplate = value;

                // Update cached setting list
                if(value.VideoSettings != null)
                {
                    videoSettings = value.VideoSettings;
                    additionalVideoAction = value.AdditionalVideoAction;
                }
                if(value.MusicSettings != null)
                {
                    musicSeetings = value.MusicSettings;
                    additionalMusicAction = value.AdditionalMusicAction;
                }

                BindControls();

                LoadCachedSettings();

                // The template stores the resolution as an int; it is cast to the enum here and
                // cast back in Save.
                PreferredDownloadResolution = (Resolution)currentTemplate.PreferredDownloadResolution;

                // Scroll upwards to be able to see everything
                ScrollUp();
            }
        }

        private void ScrollUp()
        {
            scroller.ScrollToHome();
        }

        /// <summary>
        /// Returns false only for an empty title. By then the template object has already had its
        /// image, resolution and settings changed in memory, but nothing is passed to
        /// MediaProcessor.
        /// </summary>
        public bool Save()
        {
            // Emptying newImage after conversion means the same file is not converted again on the
            // next save.
            if ( !string.IsNullOrEmpty( newImage ) )
            {
                // Handle image conversion to PNG
                String newFile = ImageUtilities.SaveTemplateThumbnailAsPng( newImage );
                // Cleanup
                newImage = string.Empty;
                
                // Update template image
                CurrentTemplate.Image = newFile;
            }

            // Edits to the type still on screen have not reached its cache yet; this step pulls
            // them in before the caches are copied onto the template.
            CacheCurrentlySelectedSettings();

            CurrentTemplate.PreferredDownloadResolution = (int)PreferredDownloadResolution;

            // Based on settings, fill in the settings in template
            if ( checkBoxMusicIsEnabled.IsChecked == true )
            {
                CurrentTemplate.MusicSettings = musicSeetings;
                CurrentTemplate.AdditionalMusicAction = additionalMusicAction;
            }
            else
            {
                CurrentTemplate.MusicSettings = null;
                CurrentTemplate.AdditionalMusicAction = MediaTemplate.AdditionalActions.None;
                CurrentTemplate.MusicIsOn = false;
            }
            // A disabled type has its settings nulled, its action set to None and its on-flag
            // cleared.
            if ( checkBoxVideoIsEnabled.IsChecked == true )
            {
                CurrentTemplate.VideoSettings = videoSettings;
                CurrentTemplate.AdditionalVideoAction = additionalVideoAction;
            }
            else
            { 
                CurrentTemplate.VideoSettings = null;
                CurrentTemplate.AdditionalVideoAction = MediaTemplate.AdditionalActions.None;
                CurrentTemplate.VideoIsOn = false;
            }

            if ( string.IsNullOrEmpty( CurrentTemplate.Title ) )
            {
                return false;
            }

            // CurrentMode decides whether the template is added as new or updated in place.
            if ( CurrentMode == Mode.Add )
            {
                new MediaProcessor().AddTemplate( CurrentTemplate );
            }
            else
            {
                new MediaProcessor().UpdateTemplate( CurrentTemplate );
            }

            return true;
        }
    }
}
