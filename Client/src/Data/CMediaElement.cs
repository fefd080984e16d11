/*
 * Holds one media item for WPF binding: its URL, title, image path, conversion state and progress.
 * Every property setter except DataItem, PreferredDownloadResolution, Projections and IsCanceled
 * raises PropertyChanged so bound controls refresh. The State and ConversionProgress setters also
 * announce the text properties derived from them, so views showing those strings stay current
 * without change logic of their own. Callers can bracket bulk updates with SuspendNotifications
 * and ResumeNotifications; changes made in between send no events, and resuming does not replay
 * them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using MovieFinder;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Gui;
using System.Windows;

namespace Client.Data
{
    public class CMediaElement : INotifyPropertyChanged
    {
        #region Private fields



        /// <summary>
        /// While true, OnPropertyChanged drops every event; nothing is queued for later.
        /// </summary>
        private bool notificationsSuspended;
        private bool isSelected;
        private Visibility checkBoxIsOn = Visibility.Collapsed;
        private Visibility checkBoxIsChecked = Visibility.Collapsed;
        private string url;
        private string title;
        private string imagePath;
        private double conversionProgress;
        private ConversionState state;
        private MainGridViewItem dataItem;
        #endregion

        /// <summary>
        /// The three text properties below map each of these stages to a label.
        /// </summary>
        public enum ConversionState
        {
            Idle,
            Downloading,
            InProgress,
            Finished,
        }

        public CMediaElement()
        {
            // Starts empty so callers can add to Projections without a null check, though the
            // public setter can still replace it.
            Projections = new List<MediaFileProjection>();
        }

        public bool IsCanceled{get;set;}

        #region Notifications Stuff

        public void SuspendNotifications()
        {
            notificationsSuspended = true;
        }

        public void ResumeNotifications()
        {
            notificationsSuspended = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // Copying the delegate to a local before the null check means an unsubscribe on
            // another thread between the check and the call cannot cause a null invocation.
            if(handler != null && !notificationsSuspended) handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Public Properties


        #region GridView Remnants

        public Visibility CheckBoxIsOn
        {
            get { return checkBoxIsOn; }
            set
            {
                checkBoxIsOn = value;
                OnPropertyChanged("CheckBoxIsOn");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Goes through the CheckBoxIsChecked property rather than the field, so both
                // properties raise events: true gives Visible, false gives Collapsed.
                CheckBoxIsChecked = isSelected ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("IsSelected");
            }
        }

        public Visibility CheckBoxIsChecked
        {
            get { return checkBoxIsChecked; }
            set
            {
                checkBoxIsChecked = value;
                OnPropertyChanged("CheckBoxIsChecked");
            }
        }

        #endregion

        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                OnPropertyChanged("Url");
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }
        public double ConversionProgress
        {
            get { return conversionProgress; }
            set
            {
                conversionProgress = value;
                OnPropertyChanged("ConversionProgress");
                // ConversionProgressText is computed from ConversionProgress, so it has to be
                // announced here as well.
                OnPropertyChanged("ConversionProgressText");
            }
        }
        public string ConversionProgressText
        {
            get
            {
                // A number is shown only while Downloading or InProgress; for example, 42.5 gives
                // "42.5", formatted with the current culture. Idle and Finished give an empty
                // string.
                switch (State)
                {
                    case ConversionState.Idle:
                        return "";
                    case ConversionState.InProgress:
                        return (ConversionProgress).ToString();
                    case ConversionState.Downloading:
                        return (ConversionProgress).ToString();
                    case ConversionState.Finished:
                        return "";
                    default:
                        return "";
                }
            }
        }
        public ConversionState State
        {
            get { return state; }
            set
            {
                state = value;
                // Entering Finished resets progress to 0 through the property, so the
                // ConversionProgress events fire before State's own events.
                if (state == ConversionState.Finished)
                    ConversionProgress = 0;
                OnPropertyChanged("State");
                // All three text properties read State, so each must be re-announced when it
                // changes.
                OnPropertyChanged("ConversionProgressText");
                OnPropertyChanged("ConversionStateTextTwo");
                OnPropertyChanged("ConversionStateTextOne");
            }
        }
        public string ConversionStateTextOne
        {
            get
            {
                switch (State)
                {
                    case ConversionState.Idle:
                        return "Ready for conversion";
                    case ConversionState.InProgress:
                        return "Converting...";
                    case ConversionState.Downloading:
                        return "Downloading...";
                    case ConversionState.Finished:
                        return "Complete";
                    default:
                        return "Ready for conversion";
                }
            }
        }
        /// <summary>
        /// The suffix is shown after the progress number, so "42.5" and "% complete" read together;
        /// it is empty whenever no number is shown.
        /// </summary>
        public string ConversionStateTextTwo
        {
            get
            {
                switch (State)
                {
                    case ConversionState.Idle:
                        return "";
                    case ConversionState.InProgress:
                        return "% complete";
                    case ConversionState.Downloading:
                        return "% complete";
                    case ConversionState.Finished:
                        return "";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Unlike most properties here, changing DataItem raises no event, so bindings to it will
        /// not refresh.
        /// </summary>
        public MainGridViewItem DataItem
        {
            get { return dataItem; }
            set { dataItem = value; }
        }

        public MovieFinder.ExtendedFinder.Resolution PreferredDownloadResolution { get; set; }

        /// <summary>
        /// The setter can replace the list, including with null.
        /// </summary>
        public List<MediaFileProjection> Projections { get; set; }
        #endregion
    }
}
