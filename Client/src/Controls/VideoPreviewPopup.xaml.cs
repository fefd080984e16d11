/*
 * Plays a video inside a dialog: a black grid holds the video, a toolbar with play/pause, stop,
 * screen-size and close buttons, and a seek slider. Setting MediaSource loads the video and starts
 * it. When the media opens, the slider's range becomes the duration, and a thread-pool timer
 * copies the position onto the slider through the Dispatcher. A second, one-shot timer hides the
 * slider five seconds after playback starts, and in full screen it also hides the toolbar buttons;
 * releasing the mouse over the grid shows them again. Switching screen size resizes the video and
 * reshapes the main window, and raises the matching event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Client.Animations;

namespace Client.Controls {
    public class VideoPreviewPopup : DialogBase {

        /// <summary>
        /// Partial is the fixed 740 by 500 layout; Full fills the primary screen.
        /// </summary>
        enum ScreenSize {
            Full,
            Partial
        }

        enum PlayStatus {
            Playing,
            Stopped,
            Paused
        }

        /// <summary>
        /// Each UI field below is built on the first read of its property and then kept, so the
        /// order of first reads decides the order of construction.
        /// </summary>
        MediaSlider slider;
        /// <summary>
        /// Both timers are System.Threading timers whose callbacks run on pool threads, so they
        /// touch UI elements only through Dispatcher.BeginInvoke.
        /// </summary>
        System.Threading.Timer controlPresenceTimer;
        FrameworkElement videoPreviewElement;
        MediaElement mediaControl;
        System.Threading.Timer mediaProgressTimer;
        /// <summary>
        /// Holds the main window's state to return to when leaving full screen; SetFullSize
        /// overwrites it each time it runs.
        /// </summary>
        WindowState previousWindowState;
        Toolbar mediaBar;
        /// <summary>
        /// Assigned inside the Buttons getter; SwitchToPlayButton and SwitchToPauseButton need it
        /// set first.
        /// </summary>
        RoundButton playPauseButton;
        RoundButton[] buttons;

        public event EventHandler SizeChangedToOriginal;

        public event EventHandler SizeChangedToFull;

        /// <summary>
        /// Building VideoPreviewElement also builds the media element. That applies the original
        /// size and sets the main window to the saved state, which at construction is the main
        /// window's own state.
        /// </summary>
        public VideoPreviewPopup()
            : base() {
            previousWindowState = Application.Current.MainWindow.WindowState;
            UserElementChild = VideoPreviewElement;
        }

        /// <summary>
        /// The Preview (tunnelling) events reach these handlers while the mouse goes down and up on
        /// the slider.
        /// </summary>
        MediaSlider ProgressBar {
            get {
                if (slider == null) {
                    slider = new MediaSlider();
                    slider.VerticalAlignment = VerticalAlignment.Bottom;
                    slider.HorizontalAlignment = HorizontalAlignment.Center;
                    slider.Margin = new Thickness(0, 0, 0, 100);
                    slider.PreviewMouseUp += new MouseButtonEventHandler(ThumbMouseUpHandler);
                    slider.PreviewMouseDown += new MouseButtonEventHandler(ThumbMouseDownHandler);
                }
                return slider;
            }
        }

        /// <summary>
        /// Stopping the progress timer keeps its ticks from overwriting the value while the user
        /// drags, and stopping the presence timer keeps the controls from hiding mid-drag.
        /// </summary>
        void ThumbMouseDownHandler(object sender, MouseButtonEventArgs e) {
            StopControlsPresenceTimer();
            StopMediaProgressTimer();
        }

        void ThumbMouseUpHandler(object sender, MouseButtonEventArgs e) {

            // Slider values are milliseconds, so a value of 90500 seeks to 1 minute 30.5 seconds;
            // both timers restart afterwards.
            MediaControl.Position = new TimeSpan(0, 0, 0, 0, (int)(sender as MediaSlider).Value);

            StartMediaProgressTimer();

            StartControlsPresenceTimer();
        }

        /// <summary>
        /// Only while playing: a paused or stopped video keeps its controls visible. Any pending
        /// timer is disposed first, so there is never more than one, and the new one fires once
        /// after 5000 ms.
        /// </summary>
        void StartControlsPresenceTimer() {
            if (MediaControlState == PlayStatus.Playing) {
                StopControlsPresenceTimer();
                controlPresenceTimer = new Timer(TimerEllapsedHandler, null, 5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Disposing cancels a pending hide; clearing the field alone would not.
        /// </summary>
        void StopControlsPresenceTimer() {
            if (controlPresenceTimer != null) {
                controlPresenceTimer.Dispose();
            }
            controlPresenceTimer = null;
        }

        /// <summary>
        /// Runs on a pool thread, so hiding is posted to the UI thread.
        /// </summary>
        void TimerEllapsedHandler(object parameter) {
            controlPresenceTimer = null;
            Action action = HideControls;
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// The slider always hides, but the toolbar buttons hide only in full screen, so the
        /// partial layout keeps its toolbar.
        /// </summary>
        void HideControls() {
            new ShowHideControlsManager().HideAnimated(null, ProgressBar);

            if (CurrentScreenSize == ScreenSize.Full) {
                MediaBar.HideAllButtons();
            }

        }

        void ShowControls() {
            // StartControlsPresenceTimer is handed to the animation manager as its callback.
            new ShowHideControlsManager().ShowAnimated(new Action(StartControlsPresenceTimer), ProgressBar);

            if (CurrentScreenSize == ScreenSize.Full) {
                MediaBar.StartShowingToolbar();
            }
        }

        FrameworkElement VideoPreviewElement {
            get {
                if (videoPreviewElement == null) {

                    // The grid is stored in the field before MediaControl is read, because
                    // SetOriginalSize, called while the media element is built, sets the grid's
                    // size.
                    videoPreviewElement = new Grid();
                    (videoPreviewElement as Grid).Background = new SolidColorBrush(Colors.Black);
                    (videoPreviewElement as Grid).Children.Add(MediaControl);
                    (videoPreviewElement as Grid).Children.Add(MediaBar);
                    (videoPreviewElement as Grid).Children.Add(ProgressBar);

                    (videoPreviewElement as Grid).MouseUp += new MouseButtonEventHandler(VideoPreviewPopupMouseUpHandler);


                }
                return videoPreviewElement;
            }
        }

        void VideoPreviewPopupMouseUpHandler(object sender, MouseButtonEventArgs e) {
            ShowControls();
        }

        MediaElement MediaControl {
            get {
                if (mediaControl == null) {
                    mediaControl = new MediaElement();
                    // Runs before the alignment settings below, which then set the same margin
                    // again.
                    SetOriginalSize();



                    mediaControl.VerticalAlignment = VerticalAlignment.Center;
                    mediaControl.HorizontalAlignment = HorizontalAlignment.Center;
                    mediaControl.Margin = new Thickness(0, 0, 0, 80);
                    // With Manual loading nothing plays until Play is called, which Start does.
                    mediaControl.LoadedBehavior = MediaState.Manual;

                    mediaControl.MediaOpened += new RoutedEventHandler(mediaControl_MediaOpened);
                }
                return mediaControl;
            }
        }

        void mediaControl_MediaOpened(object sender, RoutedEventArgs e) {
            // Sets the slider's range to the full length in milliseconds; a 2-minute video gives a
            // Maximum of 120000.
            ProgressBar.Maximum = MediaControl.NaturalDuration.TimeSpan.TotalMilliseconds;
            StartMediaProgressTimer();
        }

        void StartMediaProgressTimer() {
            // The first tick fires immediately, then every 600 ms. A timer already running is
            // disposed first.
            StopMediaProgressTimer();
            mediaProgressTimer = new Timer(CheckProgress, null, 0, 600);
        }

        void StopMediaProgressTimer() {
            if (mediaProgressTimer != null) {
                mediaProgressTimer.Dispose();
            }
            mediaProgressTimer = null;
        }

        /// <summary>
        /// Position belongs to the UI-thread MediaElement, so both the read and the slider write
        /// are posted to the Dispatcher.
        /// </summary>
        void CheckProgress(object parameter) {
            Action action = () => {
                ProgressBar.Value = MediaControl.Position.TotalMilliseconds;
            };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Starts as Playing, the enum's zero value, until Start, Pause or Stop sets it.
        /// </summary>
        PlayStatus MediaControlState { get; set; }

        void OnSizeChangedToOriginal() {
            if (SizeChangedToOriginal != null) {
                SizeChangedToOriginal(this, EventArgs.Empty);
            }
        }

        void OnSizeChangedToFull() {
            if (SizeChangedToFull != null) {
                SizeChangedToFull(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Also called while the media element is first built; no handler can be attached to
        /// SizeChangedToOriginal yet, so that first raise reaches no one.
        /// </summary>
        void SetOriginalSize() {
            mediaControl.Width = 740;
            mediaControl.Height = 420;
            mediaControl.Margin = new Thickness(0, 0, 0, 80);

            videoPreviewElement.Width = 740;
            videoPreviewElement.Height = 500;

            CurrentScreenSize = ScreenSize.Partial;


            // 640 wide leaves 50 on each side of the 740-wide video.
            ProgressBar.Width = 640;

            Application.Current.MainWindow.WindowStyle = WindowStyle.SingleBorderWindow;
            Application.Current.MainWindow.Topmost = false;
            // Restores the state saved by the constructor or by the last SetFullSize.
            Application.Current.MainWindow.WindowState = previousWindowState;

            OnSizeChangedToOriginal();

        }

        void SetFullSize() {

            mediaControl.Width = SystemParameters.PrimaryScreenWidth;
            mediaControl.Height = SystemParameters.PrimaryScreenHeight;
            mediaControl.Margin = new Thickness(0);

            videoPreviewElement.Width = SystemParameters.PrimaryScreenWidth;
            videoPreviewElement.Height = SystemParameters.PrimaryScreenHeight;

            CurrentScreenSize = ScreenSize.Full;



            // On a 1920-wide screen the slider becomes 1820 wide.
            ProgressBar.Width = MediaControl.Width - 100;

            // Saved before the window is changed, so SetOriginalSize can put back a maximized or
            // normal window as it was.
            previousWindowState = Application.Current.MainWindow.WindowState;

            Application.Current.MainWindow.WindowStyle = WindowStyle.None;
            // Going through Normal makes the Maximized assignment a real state change even when
            // the window was already maximized.
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Application.Current.MainWindow.WindowState = WindowState.Maximized;

            // Restarts the hide countdown only if playing.
            StartControlsPresenceTimer();

            OnSizeChangedToFull();


        }

        public string FilePath { get; set; }

        public string MediaSource {
            get {
                return MediaControl.Source.OriginalString;
            }
            set {
                // A relative or absolute path is accepted; Start calls Play at once, since loading
                // is manual.
                MediaControl.Source = new Uri(value, UriKind.RelativeOrAbsolute);
                Start();

                // Starts the hide countdown again; the call replaces the timer Start just made, so
                // only one timer remains.
                StartControlsPresenceTimer();

            }
        }


        Toolbar MediaBar {
            get {
                if (mediaBar == null) {
                    mediaBar = new Toolbar();
                    mediaBar.Background = new SolidColorBrush(Colors.Black);
                    mediaBar.VerticalAlignment = VerticalAlignment.Bottom;
                    mediaBar.HorizontalAlignment = HorizontalAlignment.Stretch;

                    // Toolbar order is play/pause, stop, screen size, close.
                    foreach (RoundButton item in Buttons) {
                        mediaBar.Buttons.Add(item);
                    }

                }
                return mediaBar;
            }
        }


        /// <summary>
        /// Each read makes a new BitmapImage from the application-relative path.
        /// </summary>
        BitmapImage PlayImage {
            get {
                return new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/play.png", UriKind.Relative));
            }
        }

        BitmapImage PauseImage {
            get {
                return new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/pause.png", UriKind.Relative));
            }
        }


        void SwitchToPauseButton() {
            playPauseButton.Image = PauseImage;
            playPauseButton.Text = "Pause";
        }

        void SwitchToPlayButton() {
            playPauseButton.Image = PlayImage;
            playPauseButton.Text = "Play";
        }

        RoundButton[] Buttons {

            get {

                if (buttons == null) {
                    List<RoundButton> list = new List<RoundButton>();

                    // Starts as a Pause button, matching the playback that MediaSource starts.
                    playPauseButton = new RoundButton();
                    playPauseButton.IsHidden = false;
                    SwitchToPauseButton();
                    playPauseButton.Click += PlayPauseClickHandler;
                    list.Add(playPauseButton);


                    var stopButton = new RoundButton {
                        Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/stop.png", UriKind.Relative)),
                        Text = "Stop"
                    };
                    stopButton.Click += StopButtonClickHandler;
                    list.Add(stopButton);


                    var screenSizeButton = new RoundButton {
                        Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/full_screen.png", UriKind.Relative)),
                        Text = "Screen size"
                    };
                    screenSizeButton.Click += ScreenSizeButtonClickHandler;
                    list.Add(screenSizeButton);

                    var closeButton = new RoundButton {
                        Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/cancel.png", UriKind.Relative)),
                        Text = "Close",
                        IsHidden = false
                    };
                    closeButton.Click += CloseMediaClickHandler;

                    list.Add(closeButton);





                    buttons = list.ToArray();
                }

                return buttons;

            }
        }

        /// <summary>
        /// Toggles between the two layouts based on the current size.
        /// </summary>
        void ScreenSizeButtonClickHandler(object sender, RoutedEventArgs e) {
            if (CurrentScreenSize == ScreenSize.Partial) {
                SetFullSize();
            }
            else {
                SetOriginalSize();
            }
        }

        void StopButtonClickHandler(object sender, RoutedEventArgs e) {
            Stop();
        }


        /// <summary>
        /// Raised last when the close button is handled, after playback is stopped and the source
        /// is cleared.
        /// </summary>
        public event EventHandler Closed;

        void OnClosed() {
            if (Closed != null) {
                Closed(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Leaves full screen before closing so the main window gets back its border, topmost flag
        /// and saved state. Clearing Source releases the media, and the progress timer stops, before
        /// Closed is raised; the next MediaSource starts it again once the media opens.
        /// </summary>
        void CloseMediaClickHandler(object sender, RoutedEventArgs e) {

            Stop();

            if (CurrentScreenSize == ScreenSize.Full) {
                SetOriginalSize();
            }

            MediaControl.Source = null;
            StopMediaProgressTimer();
            CloseClickHandler(sender, e);

            OnClosed();
        }

        void PlayPauseClickHandler(object sender, RoutedEventArgs e) {

            // Any state other than Stopped or Paused, including the initial Playing default,
            // pauses.
            if (MediaControlState == PlayStatus.Stopped || MediaControlState == PlayStatus.Paused) {
                Start();
            }
            else {
                Pause();
            }
        }

        /// <summary>
        /// State is set before StartControlsPresenceTimer, which checks it.
        /// </summary>
        void Start() {
            MediaControlState = PlayStatus.Playing;
            MediaControl.Play();
            SwitchToPauseButton();
            StartControlsPresenceTimer();
        }

        /// <summary>
        /// Unlike Stop, keeps the position; both leave the progress timer running.
        /// </summary>
        void Pause() {
            MediaControlState = PlayStatus.Paused;
            MediaControl.Pause();
            SwitchToPlayButton();
            StopControlsPresenceTimer();
        }

        void Stop() {
            MediaControlState = PlayStatus.Stopped;
            MediaControl.Stop();
            SwitchToPlayButton();
            StopControlsPresenceTimer();
        }

        /// <summary>
        /// Starts as Full, the enum's zero value, but SetOriginalSize sets Partial during
        /// construction.
        /// </summary>
        ScreenSize CurrentScreenSize { get; set; }
    }
}
