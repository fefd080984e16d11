/*
 * Holds one conversion template: its display fields, the video and music ConvertationSettings with
 * their follow-up actions, and UI state for the template list. Setters of the bound properties
 * raise PropertyChanged so the list redraws, and the rest are plain auto-properties. A new
 * instance gets a fresh Id, which deserialisation replaces when the stored template has one.
 */
using System.ComponentModel;
using System.Windows;
using CYDANO.Shared.Data.Gui;

namespace Client.Data
{
    /// <summary>
    /// A named set of conversions (video and/or music), stored in templates.cydano by XmlSerializer.
    /// </summary>
    public class MediaTemplate : INotifyPropertyChanged
    {
        public enum AdditionalActions
        {
            None,
            iTunes
        }

        private string title;
        private string image;
        private bool isSelected;
        private bool videoIsOn;
        private bool musicIsOn;
        /// <summary>
        /// A new template starts in normal mode, with the selection check box hidden and the video
        /// and music check boxes shown, as TemplatesList's SetCheckBoxesVisibility(false) leaves
        /// it.
        /// </summary>
        private Visibility checkBoxIsOn = Visibility.Collapsed;
        private Visibility mediCheckBoxesAreVisible = Visibility.Visible;

        public MediaTemplate()
        {
            // The "N" format gives 32 hex digits without hyphens.
            Id = System.Guid.NewGuid().ToString("N");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The delegate is copied first, so a handler removed on another thread cannot leave a
            // null to call between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        public string Id { get; set; }

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        public string Image
        {
            get { return image; }
            set { image = value; OnPropertyChanged("Image"); }
        }

        /// <summary>
        /// IsDefault raises no PropertyChanged, so a binding to it does not update when it changes.
        /// </summary>
        public bool IsDefault { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public Visibility CheckBoxIsOn
        {
            get { return checkBoxIsOn; }
            set { checkBoxIsOn = value; OnPropertyChanged("CheckBoxIsOn"); }
        }

        public Visibility MediCheckBoxesAreVisible
        {
            get { return mediCheckBoxesAreVisible; }
            set { mediCheckBoxesAreVisible = value; OnPropertyChanged("MediCheckBoxesAreVisible"); }
        }

        public bool VideoIsOn
        {
            get { return videoIsOn; }
            set { videoIsOn = value; OnPropertyChanged("VideoIsOn"); }
        }

        public bool MusicIsOn
        {
            get { return musicIsOn; }
            set { musicIsOn = value; OnPropertyChanged("MusicIsOn"); }
        }

        /// <summary>
        /// Null when the template has no video output.
        /// </summary>
        public ConvertationSettings VideoSettings { get; set; }

        /// <summary>
        /// Null when the template has no music output.
        /// </summary>
        public ConvertationSettings MusicSettings { get; set; }

        public AdditionalActions AdditionalVideoAction { get; set; }

        public AdditionalActions AdditionalMusicAction { get; set; }

        /// <summary>
        /// A MovieFinder.ExtendedFinder.Resolution stored as its int value.
        /// </summary>
        public int PreferredDownloadResolution { get; set; }
    }
}
