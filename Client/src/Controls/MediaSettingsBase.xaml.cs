/*
 * A WPF control that lets the user pick an output media format, its audio and video codecs and
 * their parameters, and converts those combo box choices to and from a ConvertationSettings
 * object. Choosing a format fills the two codec lists from GuiHelper. Choosing a codec then fills
 * or disables that codec's bitrate, resolution, framerate, channel and sample rate lists.
 * ApplySettings depends on this chain: it selects the format first, then each codec, and only then
 * the codec's values. GetSettings reads the current selections back, and records NotSupported for
 * any stream kind the format has no codecs for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CYDANO.Shared.Data.Gui;
using CYDANO.Business.Helpers;
using Client.Data;

namespace Client.Controls
{
    /// <summary>
    /// Interaction logic for MediaSettingsBase.xaml
    /// </summary>
    public partial class MediaSettingsBase : UserControl
    {
        #region Public types

        /// <summary>
        /// Formats that will be displayed in the "Formats" combobox control.
        /// </summary>
        public enum FormatsType
        {
            /// <summary>
            /// All video formats supported by <see cref="GuiHelper"/>.
            /// </summary>
            Video,
            
            /// <summary>
            /// Audio formats supported by <see cref="GuiHelper"/>.
            /// </summary>
            AudioOnly,

            /// <summary>
            /// All formats supported by <see cref="GuiHelper"/>.
            /// </summary>
            Both
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Assigning this field does not fill formatsComboBox. Only the FormatsSet setter calls
        /// FillFormats.
        /// </summary>
        private FormatsType formatsSet = FormatsType.Both;
        #endregion

        #region Constructors

        public MediaSettingsBase()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(LoadedHandler);
            // Runs after InitializeComponent because it needs actionsComboBox to exist.
            FillAdditionalActions();
        }

        #endregion
        
        #region Public properties

        /// <summary>
        /// Each assignment rebuilds the format list and selects its first entry, even if the value
        /// is unchanged. Any earlier format choice is lost, so set this before ApplySettings.
        /// </summary>
        public FormatsType FormatsSet
        {
            get { return formatsSet; }
            set
            {
                formatsSet = value;
                FillFormats();
            }
        }
        #endregion

        #region Private methods

        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
        }

        private void FillAdditionalActions()
        {
            actionsComboBox.Items.Clear();
            // Content is the text shown to the user. DataContext carries the enum value that the
            // AdditionalAction property reads back and matches against.
            ComboBoxItem item = new ComboBoxItem(){Content="None",DataContext=MediaTemplate.AdditionalActions.None };
            actionsComboBox.Items.Add(item);
            item = new ComboBoxItem(){ Content="iTunes",DataContext = MediaTemplate.AdditionalActions.iTunes};
            actionsComboBox.Items.Add(item);
            // Selecting None up front means the AdditionalAction getter has a selected item to
            // read from the start.
            actionsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Gets or sets additional action for media template.
        /// </summary>
        public MediaTemplate.AdditionalActions AdditionalAction
        {
            get
            {
                ComboBoxItem item = actionsComboBox.SelectedItem as ComboBoxItem;
                // Relies on an item being selected. FillAdditionalActions guarantees this by
                // selecting index 0.
                return (MediaTemplate.AdditionalActions) item.DataContext;
            }
            set
            {
                // Linear search by enum value. If no item carries the value, the current selection
                // is left unchanged.
                foreach (ComboBoxItem item in actionsComboBox.Items)
                {
                    if ((MediaTemplate.AdditionalActions) item.DataContext == value)
                    {
                        actionsComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Both, and any value not matched above, falls through to GetFormats, the full list.
        /// </summary>
        private FormatDescriptor[] GetFormatsSet()
        {
            switch (FormatsSet)
            {
                case FormatsType.AudioOnly: return GuiHelper.GetAudioOnlyFormats();
                case FormatsType.Video: return GuiHelper.GetVideoFormats();
                default: return GuiHelper.GetFormats();
            }
        }

        private void FillFormats()
        {
            formatsComboBox.ItemsSource = GetFormatsSet();
            formatsComboBox.SelectedIndex = 0;
        }

        #region Manage controls

        /// <summary>
        /// Used for every dependent list. selectedIndex comes from the descriptor's Default*Index,
        /// so a DefaultBitrateIndex of 2 selects the third bitrate.
        /// </summary>
        private void InitializeCombobox(ComboBox comboBox, IEnumerable itemsSource, int selectedIndex)
        {
            // Clearing the source first forces the list to rebuild even when the same collection
            // instance is passed in again.
            comboBox.ItemsSource = null;
            comboBox.ItemsSource = itemsSource;
            comboBox.SelectedIndex = selectedIndex;
            // Re-enables a combo that DisableCombobox may have switched off for the previous
            // format or codec, or that its own handler switched off while it was cleared.
            comboBox.IsEnabled = true;
        }

        /// <summary>
        /// With no items source the combo has no SelectedItem, so Gui2VideoSettings and
        /// Gui2AudioSettings read null from it.
        /// </summary>
        private void DisableCombobox(ComboBox comboBox)
        {
            comboBox.ItemsSource = null;
            comboBox.IsEnabled = false;
        }

        /// <summary>
        /// Clears the codec combo and its three value combos together, so no stale audio values
        /// stay visible for a format without audio.
        /// </summary>
        private void DisableAudioSettings()
        {
            DisableCombobox(comboBoxAudioCodecs);
            DisableCombobox(comboBoxSampleBitrate);
            DisableCombobox(comboBoxAudioBitrate);
            DisableCombobox(comboBoxChannels);
        }

        /// <summary>
        /// Also unchecks and locks the fixed-resolution box, so a format without video keeps no
        /// fixed-resolution choice.
        /// </summary>
        private void DisableVideoSettings()
        {
            DisableCombobox(comboBoxVideoCodecs);
            DisableCombobox(comboBoxFramerate);
            DisableCombobox(comboBoxResolutions);
            DisableCombobox(comboBoxVideoBitrate);
            DisableCheckBox(fixedResolutionCheckBox);
        }

        private void DisableCheckBox(CheckBox checkBox)
        {
            checkBox.IsChecked = false;
            checkBox.IsEnabled = false;
        }

        #endregion // Manage controls

        #region Event handlers

        private void FormatChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when the selection is empty, which happens while the formats source is
            // being replaced.
            if ((sender as ComboBox).SelectedItem == null)
                return;
            FormatDescriptor format = (sender as ComboBox).SelectedItem as FormatDescriptor;

            // Audio set
            if (format.SupportedAudioCodecs != null)
            {
                // GuiHelper narrows the codec list to the ones the format supports. Selecting the
                // default index then lets AudioCodecChangedHandler fill the dependent lists.
                InitializeCombobox(comboBoxAudioCodecs, GuiHelper.GetAudioCodecs(format.SupportedAudioCodecs), format.DefaultAudioCodecIndex);
            }
            else
            {
                DisableAudioSettings();
            }
            // Video set
            if (format.SupportedVideoCodecs != null)
            {
                // Sets the checkbox before the codec list is rebuilt. A later VideoSettings2Gui
                // call can still overwrite IsChecked.
                CheckOrUncheckFixedResolution(format);
                InitializeCombobox(comboBoxVideoCodecs, GuiHelper.GetVideoCodecs(format.SupportedVideoCodecs), format.DefaultVideoCodecIndex);
            }
            else
            {
                DisableVideoSettings();
            }
        }

        private void CheckOrUncheckFixedResolution(FormatDescriptor selectedFormat)
        {
            // The three device formats force fixed resolution and lock the box. Every other format
            // re-enables it and unchecks it, so switching format discards the user's earlier
            // choice.
            if (selectedFormat.Id==FormatId.Iphone || selectedFormat.Id==FormatId.Ipad ||  selectedFormat.Id==FormatId.Ipod)
            {
                fixedResolutionCheckBox.IsEnabled = false;
                fixedResolutionCheckBox.IsChecked = true;
            }
            else
            {
                fixedResolutionCheckBox.IsEnabled = true;
                fixedResolutionCheckBox.IsChecked = false;
            }

        }
        /// <summary>
        /// A null codec, as when the list is cleared, leaves the resolution, bitrate and framerate
        /// lists as they were. The audio handler instead disables them in that case.
        /// </summary>
        private void VideoCodecChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            VideoCodecDescriptor codec = (sender as ComboBox).SelectedItem as VideoCodecDescriptor;
            if (codec != null)
            {
                // Each of the three lists is handled on its own. A codec without resolutions
                // disables only that combo and still fills bitrates and framerates.
                if (codec.SupportedResolutions != null)
                {
                    InitializeCombobox(comboBoxResolutions, codec.SupportedResolutions, codec.DefaultResolutionIndex);
                }
                else
                {
                    DisableCombobox(comboBoxResolutions);
                }
                if (codec.SupportedBitrates != null)
                {
                    InitializeCombobox(comboBoxVideoBitrate, codec.SupportedBitrates, codec.DefaultBitrateIndex);
                }
                else
                {
                    DisableCombobox(comboBoxVideoBitrate);
                }
                if (codec.SupportedFramerates != null)
                {
                    InitializeCombobox(comboBoxFramerate, codec.SupportedFramerates, codec.DefaultFramerateIndex);
                }
                else
                {
                    DisableCombobox(comboBoxFramerate);
                }
            }
        }
        
        /// <summary>
        /// Same pattern as VideoCodecChangedHandler, except that a null codec disables the whole
        /// audio set.
        /// </summary>
        private void AudioCodecChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            AudioCodecDescriptor codec = (sender as ComboBox).SelectedItem as AudioCodecDescriptor;
            if (codec != null)
            {
                if (codec.SupportedBitrates != null)
                {
                    InitializeCombobox(comboBoxAudioBitrate, codec.SupportedBitrates, codec.DefaultBitrateIndex);
                }
                else
                {
                    DisableCombobox(comboBoxAudioBitrate);
                }
                if (codec.SupportedChannels != null)
                {
                    InitializeCombobox(comboBoxChannels, codec.SupportedChannels, codec.DefaultChannelsIndex);
                }
                else
                {
                    DisableCombobox(comboBoxChannels);
                }
                if (codec.SupportedSampleRates != null)
                {
                    InitializeCombobox(comboBoxSampleBitrate, codec.SupportedSampleRates, codec.DefaultSampleRateIndex);
                }
                else
                {
                    DisableCombobox(comboBoxSampleBitrate);
                }
            }
            else
            {
                DisableAudioSettings();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds a new settings object from the current selections on every call, and keeps no
        /// reference to it.
        /// </summary>
        public ConvertationSettings GetSettings()
        {
            return Gui2ConvertationSettings();
        }

        /// <summary>
        /// The order matters. The format must be selected first so the codec lists exist before
        /// VideoSettings2Gui and AudioSettings2Gui select items in them.
        /// </summary>
        public void ApplySettings(ConvertationSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            FormatDescriptor format = GuiHelper.GetFormat(settings.FormatId);
            /* Audio and video sets will be changed after format automatically.
             * It is done using FormatChangedHandler method.*/
            formatsComboBox.SelectedItem = format;
            // A null VideoSettings or AudioSettings throws only after the format selection has
            // already changed.
            VideoSettings2Gui(settings.VideoSettings);
            AudioSettings2Gui(settings.AudioSettings);
        }
        #endregion

        #endregion

        #region Convertations

        #region ConvertationSettings -> User Controls
        private void VideoSettings2Gui(VideoSettings videoSettings)
        {
            if (videoSettings == null)
                throw new ArgumentNullException("videoSettings");
            // Selecting the codec refills the framerate, resolution and bitrate lists before the
            // saved values are matched against them below.
            VideoCodecDescriptor codec = GuiHelper.GetVideoCodec(videoSettings.CodecId);
            comboBoxVideoCodecs.SelectedItem = codec;
            // For NotSupported the value combos are left as they are, since there are no codec
            // values to restore.
            if (codec.Id == VideoCodecId.NotSupported)
                return;
            comboBoxFramerate.SelectedItem = videoSettings.Framerate;
            comboBoxResolutions.SelectedItem = videoSettings.Resolution;
            comboBoxVideoBitrate.SelectedItem = videoSettings.Bitrate;
            // Overwrites the checkbox even when CheckOrUncheckFixedResolution has locked it for a
            // device format.
            fixedResolutionCheckBox.IsChecked = videoSettings.FixedResolution;
        }

        private void AudioSettings2Gui(AudioSettings audioSettings)
        {
            if (audioSettings == null)
                throw new ArgumentNullException("audioSettings");
            AudioCodecDescriptor codec = GuiHelper.GetAudioCodec(audioSettings.CodecId);
            // As with video, selecting the codec first lets its handler fill the sample rate,
            // channel and bitrate lists that the next lines select from.
            comboBoxAudioCodecs.SelectedItem = codec;
            if (codec.Id == AudioCodecId.NotSupported)
                return;
            comboBoxSampleBitrate.SelectedItem = audioSettings.SampleRate;
            comboBoxChannels.SelectedItem = audioSettings.Channels;
            comboBoxAudioBitrate.SelectedItem = audioSettings.Bitrate;
        }
        #endregion // ConvertationSettings -> User Controls

        #region User Controls -> ConvertationSettings
        private ConvertationSettings Gui2ConvertationSettings()
        {
            ConvertationSettings settings = new ConvertationSettings();
            settings.VideoSettings = new VideoSettings();
            settings.AudioSettings = new AudioSettings();
            settings.OtherSettings = new OtherSettings();
            FormatDescriptor formatDescriptor = (FormatDescriptor)formatsComboBox.SelectedItem;
            settings.FormatId = formatDescriptor.Id;
            // The flag is true when the format lists no video codecs. Gui2VideoSettings then
            // records NotSupported and leaves the other video fields as the new VideoSettings
            // created them.
            Gui2VideoSettings(formatDescriptor.SupportedVideoCodecs==null, settings.VideoSettings);
            Gui2AudioSettings(formatDescriptor.SupportedAudioCodecs == null, settings.AudioSettings);
            return settings;
        }

        private void Gui2VideoSettings(bool videoNotSupported, VideoSettings videoSettings)
        {
            if (videoSettings == null)
                throw new ArgumentNullException("videoSettings");
            // The codec combo is read only when the format supports video, because
            // DisableVideoSettings has emptied it otherwise.
            videoSettings.CodecId = videoNotSupported ? VideoCodecId.NotSupported : ((VideoCodecDescriptor)comboBoxVideoCodecs.SelectedItem).Id;
            if (videoSettings.CodecId != VideoCodecId.NotSupported)
            {
                videoSettings.Framerate = ((Framerate)comboBoxFramerate.SelectedItem);
                videoSettings.Resolution = ((Resolution)comboBoxResolutions.SelectedItem);
                videoSettings.Bitrate = ((Bitrate)comboBoxVideoBitrate.SelectedItem);
                // Reading .Value requires the checkbox to hold true or false rather than null.
                videoSettings.FixedResolution = fixedResolutionCheckBox.IsChecked.Value;
            }
        }

        private void Gui2AudioSettings(bool audioNotSupported, AudioSettings audioSettings)
        {
            if (audioSettings == null)
                throw new ArgumentNullException("audioSettings");
            // Mirrors Gui2VideoSettings. A format without audio codecs yields NotSupported and
            // skips the value combos.
            audioSettings.CodecId = audioNotSupported ? AudioCodecId.NotSupported : ((AudioCodecDescriptor)comboBoxAudioCodecs.SelectedItem).Id;
            if (audioSettings.CodecId != AudioCodecId.NotSupported)
            {
                // comboBoxSampleBitrate is the list filled from SupportedSampleRates, so its item
                // is cast to SampleRate.
                audioSettings.SampleRate = ((SampleRate)comboBoxSampleBitrate.SelectedItem);
                audioSettings.Channels = ((Channels)comboBoxChannels.SelectedItem);
                audioSettings.Bitrate = ((Bitrate)comboBoxAudioBitrate.SelectedItem);
            }
        }
        #endregion // User Controls -> ConvertationSettings
        #endregion // Convertations
    }
}
