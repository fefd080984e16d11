/*
 * Runs the main window of a desktop media converter: it collects local files and web links into
 * one observable item list, lets the user pick conversion templates in a side menu, and starts
 * downloads and conversions through RunningTasksManager. Links are resolved on the thread pool by
 * DownloadManager, and a finished download re-enters the same conversion path as a local file.
 * ConvertAsync turns items into Task objects with one projection per template setting and hands
 * them to a TaskProcessor. Its events come back through Dispatcher.BeginInvoke to update item
 * state, progress and the history list. Background callbacks find their grid item by
 * DataItem.TaskId, or by Url for downloads, so those two keys must stay in step with the work. The
 * window switches between the task and history views, and between normal, selection and menu
 * modes, by fading mediaListView and swapping toolbar buttons.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Client.Animations;
using Client.Controls;
using Client.Controls.History;
using Client.Controls.Social;
using Client.Controls.StandardDialogs;
using Client.Data;
using Client.Downloading;
using Client.MediaAssistance;
using CYDANO.Business.Components.TaskProcessor;
using CYDANO.Business.Helpers;
using CYDANO.Shared.Data;
using CYDANO.Shared.Data.Async;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Delegates;
using CYDANO.Shared.iTunes;
using CYDANO.Shared.Settings;
using CYDANO.Shared.Utilities;
using Client.RunningTasks;
using System.ComponentModel;
using CYDANO.Shared.FileTypes;
using System.Text.RegularExpressions;
using Resolution = MovieFinder.ExtendedFinder.Resolution;
using CYDANO.Shared.Interfaces;
using Client.MediaInfo;
using Client.Themes;
using Client.Utilities;

namespace Client
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Used by UpdateTemplate. With fewer than 4 items and a window wider than 1000 the grid
        /// uses the medium style. At 4 or more items it falls back to the small style.
        /// </summary>
        private const int FAIRLY_BIG_NUMBER_OF_ITEMS_IN_MEDIA_GRID = 4;
        /// <summary>
        /// ProjectionConversionProgressChangedHandler does not copy a progress report equal to this
        /// value onto the grid's projection, so a projection never shows a full bar from a progress
        /// event alone.
        /// </summary>
        private const double TASK_PROJECTION_MAX_PERCENTS = 100;

        //conversion
        private ObservableCollection<CMediaElement> items;
        /// <summary>
        /// One-shot timer created in LoadedHandler that posts the welcome message 3000 ms after
        /// load; it exists only when the welcome setting is on.
        /// </summary>
        private Timer welcomeTimer;
        /// <summary>
        /// Set by SwitchToHistory. If the menu is open it is run and cleared by
        /// DimAnimationInverseCompleted after the menu's fade; otherwise SwitchToHistory runs and
        /// clears it at once.
        /// </summary>
        private Action switchToHistoryAction;
        /// <summary>
        /// Counts selected items that MenuStartClickHandler skipped because they were already
        /// downloading or converting. ShowNotAllowedToConvertMessage shows one message for any
        /// nonzero count and resets it to 0.
        /// </summary>
        private int notAllowedToConvertCounter = 0;
        /// <summary>
        /// Toolbar buttons are all created in CreateToolbar, which the constructor reaches through
        /// LoadComponents, so they are null until then.
        /// </summary>
        private RoundButton addButton;
        private RoundButton selectButton;
        private RoundButton deleteButton;
        private RoundButton cancelButton;
        private RoundButton tasksButton;
        private RoundButton stopAllTasksButton;
        private RoundButton clearHistoryButton;
        private RoundButton selectAllButton;
        private RoundButton pasteLinkButton;
        private RoundButton openHistoryVideoFolderButton;
        private RoundButton openHistoryMusicFolderButton;
        private RoundButton helpButton;
        private RoundButton aboutButton;
        private RoundButton settingsButton;
        /// <summary>
        /// Counts dropped files rejected by SupportedFiles; ShowNotAllowedToDropMessage reports
        /// them once and resets it to 0.
        /// </summary>
        private int notAllowedToDropCounter = 0;
        /// <summary>
        /// Each new item takes Interlocked.Increment(ref lastTaskId), as links take theirs on the
        /// thread pool, so ids start at 1. Lookups by task id take the first match.
        /// </summary>
        private int lastTaskId;
        /// <summary>
        /// Filled only when the file dialog returns OK. It is consumed and cleared by AddFiles or
        /// by FileOkClickHandler; null means nothing was chosen.
        /// </summary>
        private string[] selectedFileNames;
        /// <summary>
        /// Gives every projection built in ConvertAsync its Id, starting at 1 and growing across
        /// all runs. ProjectionConversionProgressChangedHandler matches progress reports by this
        /// Id.
        /// </summary>
        private int projectionCounter = 1;
        /// <summary>
        /// Paths of added files whose thumbnails are still pending. GetFileThumbnail fills it on
        /// the UI thread and BeginGettingThumbnails drains it on a pool thread; both add and remove
        /// lock the list itself.
        /// </summary>
        private List<string> thumbnailsToGet = new List<string>();

        /// <summary>
        /// Wires every control and RunningTasksManager event before anything can raise it, then
        /// builds the toolbar and bindings in LoadComponents.
        /// </summary>
        public MainWindow()
        {
            // Named XAML elements such as mediaListView and toolbar are null until this runs, so
            // it must come before every handler subscription below.
            InitializeComponent();

            // The saved color theme is applied before the controls are populated, so they first
            // render in that theme.
            ThemeManager.Current.SetNewTheme(ApplicationSettings.Instance.ColorThemeStylePath);

            Loaded += LoadedHandler;
            SizeChanged += WindowSizeChangedHandler;

            mediaListView.ItemClick += VideoItemClickHandler;
            mediaListView.SelectionModeOn += SelectionModeOnHandler;
            mediaListView.ConvertClick += ContextConvertClickHandler;
            mediaListView.RemoveClick += ContextRemoveClickHandler;
            mediaListView.SelectedItemsCountChanged += SelectedItemsCountChangedHandler;
            mediaMenu.StartClick += MenuStartClickHandler;
            mediaMenu.CloseClick += MenuCloseClickHandler;
            mediaMenu.TemplatesCollectionChanged += TemplatesCollectionChangedHandler;
            mediaMenu.PreviewClick += PreviewClickHandler;
            previewDialog.DialogShown += VideoPreviewShownHandler;
            MouseDown += ScreenMouseDownHandler;

            mediaMenu.IsOpenStateChnaged += MediaMenuIsOpenStateChnagedHandler;
            historyList.NewItemsCountChanged += HistoryNewItemsCountChangedHandler;

            historyList.ItemClick += HistoryListItemClickHandler;

            // CMessageBox is a shared helper; giving it this window's two boxes makes every later
            // CMessageBox.Current.Show call render inside this window.
            CMessageBox.Current.AnimatedMessageBox = generalMessageBox;
            CMessageBox.Current.UtilityBox = utilityMessageBox;

            // RunningTasksManager may raise these events from worker threads, which is why both
            // handlers marshal their UI work through the dispatcher.
            RunningTasksManager.Current.TasksNumberChanged += TasksNumberChangedHandler;
            RunningTasksManager.Current.AllTasksCompleted += AllTasksCompletedHandler;

            AllowDrop = true;
            DragEnter += MediaListViewDragEnterHandler;
            Drop += MediaListViewDropHandler;
            Closing += ClosingHandler;
            // The window starts minimized; LoadedHandler maximizes it once loading has finished.
            WindowState = System.Windows.WindowState.Minimized;

            // Creates the toolbar buttons. Handlers such as TasksNumberChangedHandler dereference
            // those buttons, so they depend on this call having run.
            LoadComponents();
        }

        /// <summary>
        /// Raised when RunningTasksManager has no work left. The social panel is hidden and Stop
        /// all is re-enabled in every case; StopAllTasksClickHandler disabled it while cancelling.
        /// </summary>
        private void AllTasksCompletedHandler(object sender, TasksCancelingArgs e)
        {
            Action showAction = () => 
            {
                SocialGuiAssistant.Current.HideSocialPanel();
                EnableStop();
            };
            Dispatcher.BeginInvoke(showAction);

            // A cancelled run ends here, so neither the finished dialog nor the Finished states
            // are shown for work the user stopped.
            if(e.IsCanceled)
            {
                return;
            }

            Action finishedAction = () =>
                {
                    finishedDialog.ShowDialog();
                    // Any item still marked InProgress when the manager reports completion is
                    // moved to Finished, covering items whose last projection event did not reach
                    // the grid.
                    SetAllItemsFinishedStatus();
                };
            Dispatcher.BeginInvoke(finishedAction);
            
        }

        /// <summary>
        /// Only InProgress items change. Downloading, Idle and Finished items keep their state, so
        /// a download still running elsewhere is not marked done.
        /// </summary>
        private void SetAllItemsFinishedStatus()
        {
            foreach (CMediaElement item in Items)
            {
                if (item.State == CMediaElement.ConversionState.InProgress)
                {
                    item.State = CMediaElement.ConversionState.Finished;
                }
            }
        }

        /// <summary>
        /// Set only when the user confirms quitting in ClosingHandler, and never cleared. While it
        /// is true, the next time no task is in progress TasksNumberChangedHandler closes the
        /// window.
        /// </summary>
        private bool closeWhenTasksCanceled;

        /// <summary>
        /// With work running, the close is canceled and the user is asked. On Yes, tasks are
        /// canceled and TasksNumberChangedHandler closes the window once none is left in progress
        /// (each conversion's ffmpeg is stopped before it leaves the list).
        /// </summary>
        private void ClosingHandler(object sender, CancelEventArgs e)
        {
            // With nothing in progress the close is left alone and the window shuts at once.
            if (RunningTasksManager.Current.ThereAreTasksInProgress)
            {
                e.Cancel = true;
                CMessageBox.Current.Show("Are you sure you want to quit? All current tasks will be canceled.", Constants.DIALOG_TITLE,
                                         CMessageBox.DialogButton.YesNo,
                                         delegate(CMessageBox.DialogResultArgs args)
                                             {
                                                 if (args.Result == CMessageBox.DialogResult.Yes)
                                                 {
                                                     closeWhenTasksCanceled = true;
                                                     RunningTasksManager.Current.CancelAllTasks();
                                                 }
                                                 else
                                                 {
                                                     e.Cancel = true;
                                                 }

                                                 
                                             }
                                         );
            }
        }

        /// <summary>
        /// Runs on every change in the task count. The Stop all button tracks
        /// ThereAreTasksInProgress, and a pending confirmed close is completed when the count
        /// reaches none.
        /// </summary>
        private void TasksNumberChangedHandler(object sender, EventArgs e)
        {
            if (RunningTasksManager.Current.ThereAreTasksInProgress)
            {
                ShowStopAllTasksButton();
            }
            else
            {
                HideStopAllTasksButton();
                if (closeWhenTasksCanceled)
                {
                    // Close is posted, not called, because this handler can run on a worker
                    // thread. When it reaches ClosingHandler again nothing is in progress, so the
                    // close goes through.
                    Dispatcher.BeginInvoke(new Action(Close));
                }
            }
        }

        /// <summary>
        /// Posted through the dispatcher so worker-thread callers can use it. The IsHidden check
        /// leaves an already visible button untouched.
        /// </summary>
        private void ShowStopAllTasksButton()
        {
            Action action = delegate
                                {
                                    if (stopAllTasksButton.IsHidden)
                                    {
                                        stopAllTasksButton.IsHidden = false;
                                    }
                                };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Posted for the same reason as ShowStopAllTasksButton; a button that is already hidden is
        /// left as is.
        /// </summary>
        private void HideStopAllTasksButton()
        {
            Action action = delegate
            {
                if (stopAllTasksButton.IsHidden == false)
                {
                    stopAllTasksButton.IsHidden = true;
                }
            };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Opening or closing the menu changes which list style UpdateTemplate picks, so the style
        /// is re-evaluated here.
        /// </summary>
        private void MediaMenuIsOpenStateChnagedHandler(object sender, EventArgs e)
        {
            UpdateTemplate();
        }

        /// <summary>
        /// Each scroller is resized with its own fixed offsets. UpdateTemplate runs afterwards
        /// because its style choice depends on ActualWidth.
        /// </summary>
        private void WindowSizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            mediaListView.ResizeScroller(e, 270);
            mediaMenu.ResizeScroller(e);
            historyList.ResizeScroller(e, 220, 630, 100);
            UpdateTemplate();
        }

        /// <summary>
        /// Created lazily, so every caller should go through this property and not the field.
        /// Hooking CollectionChanged on first access keeps the add-new panel in step with the item
        /// count from the first add.
        /// </summary>
        protected ObservableCollection<CMediaElement> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<CMediaElement>();
                    items.CollectionChanged += ItemsCollectionChangedHandler;
                }
                return items;
            }
        }

        private void ItemsCollectionChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SwitchAddNewPanelVisibility();
        }

        /// <summary>
        /// An empty list shows the add-new tiles and any item hides them. For example, removing the
        /// last item brings the tiles back.
        /// </summary>
        private void SwitchAddNewPanelVisibility()
        {
            if(Items.Count > 0)
            {
                HideAddNewPanel();
            }
            else
            {
                ShowAddNewPanel();
            }
        }

        /// <summary>
        /// The visibility check stops the hide animation from restarting on a panel that is already
        /// hidden.
        /// </summary>
        private void HideAddNewPanel()
        {
            if (addNewPanel.Visibility == Visibility.Visible)
            {
                var manager = new ShowHideControlsManager();
                manager.HideAnimated(null, addNewPanel);
            }
        }

        /// <summary>
        /// Only a collapsed panel is animated in, so repeated calls while it is visible do nothing.
        /// </summary>
        private void ShowAddNewPanel()
        {
            if (addNewPanel.Visibility == Visibility.Collapsed)
            {
                var manager = new ShowHideControlsManager();
                manager.ShowAnimated(null, addNewPanel);
            }
        }
       
        /// <summary>
        /// Maximizes the window that the constructor started minimized. When the welcome setting is
        /// on it starts a timer with due time 3000 and period 0, so the callback fires once.
        /// </summary>
        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Maximized;
            SocialGuiAssistant.Current.HideSocialPanel();
            if (ApplicationSettings.Instance.ShowWelcomeMessage == true)
            {
                // The timer callback runs on a pool thread, so the message itself is posted to the
                // dispatcher.
                welcomeTimer = new Timer(delegate(object state) 
                {
                     Action showAction = delegate
                                             {
                                                 ShowWelcomeMessage();
                                             };
                     Dispatcher.BeginInvoke(showAction);
                }, null, 3000, 0);
            }
        }

        /// <summary>
        /// The link opens the address in the WelcomeMessageURL app setting. Ticking the checkbox
        /// stores ShowWelcomeMessage as false, so LoadedHandler skips the timer on later starts.
        /// </summary>
        private void ShowWelcomeMessage()
        {

            CMessageBox.Current.ShowSmsMessage("Welcome! Don't forget to check out this tutorial", 
                                               Dispatcher, WelcomeMessageMargin,
                                               delegate()
                                               {
                                                   Process.Start(ConfigurationManager.AppSettings["WelcomeMessageURL"]);
                                               }, "Don't show this message again",
                                               delegate(bool isChecked)
                                               {
                                                   ApplicationSettings.Instance.
                                                       ShowWelcomeMessage = !isChecked;
                                               }
                                               ,20000);
        }

        /// <summary>
        /// Places the message from the toolbar's top-left corner in screen coordinates: 60 to the
        /// right and 155 above. For a toolbar at (0, 900) this gives a margin of (60, 745, 0, 0).
        /// </summary>
        private Thickness WelcomeMessageMargin
        {
            get
            {
                var point = toolbar.PointToScreen(new Point(0, 0));
                return new Thickness(point.X + 60, point.Y - 155, 0, 0);
            }
        }

        /// <summary>
        /// Called once from the constructor, after the handlers are wired. It binds the item list,
        /// loads templates and builds the toolbar, palette and social panel.
        /// </summary>
        private void LoadComponents()
        {
            mediaListView.Items = Items; //binding the grid with items collection
            UpdateTemplatesSource();
            CreateToolbar();
            BuildColorsPalette();
            SetupSocial();
        }

        /// <summary>
        /// The palette shows the themes ThemeManager knows; picking one reaches
        /// ColorThemeSelectedHandler.
        /// </summary>
        private void BuildColorsPalette()
        {
            colorsPalette.Items = ThemeManager.Current.ColorThemes;
        }

        /// <summary>
        /// Registers the share shortcut and panel with SocialGuiAssistant, so its later
        /// ShowSocialPanel and HideSocialPanel calls act on these controls.
        /// </summary>
        private void SetupSocial()
        {
            SocialGuiAssistant.Current.Control = shareShortcut;
            SocialGuiAssistant.Current.SocialPanel = socialPanel;
        }

        private void SwitchToHistory()
        {
            switchToHistoryAction = delegate
                                        {
                                            tasksLinkButton.Mode = HyperlinkButton.LinkMode.Link;
                                            historyLinkButton.Mode = HyperlinkButton.LinkMode.Text;
                                            var manager = new ShowHideControlsManager();
                                            // historyList is shown only after mediaListView's
                                            // hide animation completes.
                                            manager.HideAnimated(ToHistoryDimAnimationCompletedHandler, mediaListView);
                                            historyList.SetNewItemsAsRead();
                                            ShowHistoryToolbar();
                                            HideAddNewPanel();
                                            mediaListView.SetNormalMode();
                                            DisableSelectedItemsActions();
                                            HideSocialToolbar();
                                        };

            // If the menu is open, HideMenu runs first. Its fade callback,
            // DimAnimationInverseCompleted, then runs the stored action, so the history switch
            // does not overlap the menu closing.
            if (mediaMenu.IsOpen == true)
            {
                HideMenu();
            }
            else
            {
                switchToHistoryAction(); //execute switchtohistoryaction
                switchToHistoryAction = null;
            }
        }

        /// <summary>
        /// Hides every task-view button, including Stop all while work runs, and shows only the
        /// three history buttons. ShowNormalToolbarFromHistory restores them later.
        /// </summary>
        private void ShowHistoryToolbar()
        {
            addButton.IsHidden = true;
            pasteLinkButton.IsHidden = true;
            selectButton.IsHidden = true;
            
            selectAllButton.IsHidden = true;
            deleteButton.IsHidden = true;
            cancelButton.IsHidden = true;
            tasksButton.IsHidden = true;

            stopAllTasksButton.IsHidden = true;
            clearHistoryButton.IsHidden = false;
            openHistoryVideoFolderButton.IsHidden = false;
            openHistoryMusicFolderButton.IsHidden = false;
        }

        /// <summary>
        /// Stop all returns only if some item is Downloading or InProgress. The selection-mode
        /// buttons stay hidden because SwitchToHistory already put the list back into normal mode.
        /// </summary>
        private void ShowNormalToolbarFromHistory()
        {
            addButton.IsHidden = false;
            pasteLinkButton.IsHidden = false;
            if (IsAnyTaskInProgress() == true)
            {
                stopAllTasksButton.IsHidden = false;
            }
            selectButton.IsHidden = false;
            selectAllButton.IsHidden = false;

            clearHistoryButton.IsHidden = true;
            openHistoryVideoFolderButton.IsHidden = true;
            openHistoryMusicFolderButton.IsHidden = true;
        }

        /// <summary>
        /// Fade callback passed by SwitchToHistory; runs once mediaListView has finished hiding.
        /// </summary>
        private void ToHistoryDimAnimationCompletedHandler()
        {
            var manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, historyList);
        }

        /// <summary>
        /// The media list returns only after historyList has faded. The add-new tiles hidden by
        /// SwitchToHistory are shown again if the list is empty.
        /// </summary>
        private void SwitchToTasks()
        {
            tasksLinkButton.Mode = HyperlinkButton.LinkMode.Text;
            historyLinkButton.Mode = HyperlinkButton.LinkMode.Link;
            var manager = new ShowHideControlsManager();
            manager.HideAnimated(ToTasksDimAnimationCompletedHandler, historyList);

            ShowNormalToolbarFromHistory();
            SwitchAddNewPanelVisibility();
            ShowSocialToolbar();
        }

        /// <summary>
        /// Fade callback passed by SwitchToTasks; shows the media list after historyList has
        /// finished hiding.
        /// </summary>
        private void ToTasksDimAnimationCompletedHandler()
        {
            var manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, mediaListView);
        }

        private void TasksClickHandler(object sender, EventArgs e)
        {
            SwitchToTasks();
        }

        private void HistoryClickHandler(object sender, EventArgs e)
        {
            SwitchToHistory();
        }

        /// <summary>
        /// Opens the details popup for a file that still exists. For a missing file it warns, then
        /// deletes the history entry through HistoryProcessor and reloads the list when the message
        /// is closed.
        /// </summary>
        private void HistoryListItemClickHandler(object sender, AdvancedHistoryList.HistoryItemArgs e)
        {
            if(File.Exists(e.AffectedItem.FilePath))
            {
                historyDetailsPopup.Item = e.AffectedItem;
                historyDetailsPopup.ShowDialog();
            }
            else
            {
                CMessageBox.Current.Show("The file " + e.AffectedItem.FilePath + " does not exist. It has probably been moved to another location. The reference to this file will be removed from History list.",
                    Constants.DIALOG_TITLE,
                    CMessageBox.DialogButton.OK,
                    delegate(CMessageBox.DialogResultArgs args)
                        {
                            new HistoryProcessor().DeleteItem(e.AffectedItem);
                            historyList.Reload();
                        }
                );
            }
        }

        /// <summary>
        /// Copies the history list's unread count to the badge on the History link; SwitchToHistory
        /// marks them read, which fires this again.
        /// </summary>
        private void HistoryNewItemsCountChangedHandler(object sender, EventArgs e)
        {
            historyLinkButton.NewItemsCount = historyList.NewItemsCount;
        }

        /// <summary>
        /// Templates are re-read from MediaProcessor at start-up and each time the menu reports
        /// that its template collection changed.
        /// </summary>
        private void UpdateTemplatesSource()
        {
            mediaMenu.Templates = new MediaProcessor().GetMediaTemplates();
        }

        /// <summary>
        /// Picks the grid's item style. The open menu always forces Small. Otherwise, 3 items in a
        /// 1200-wide window give Medium, while 4 items, or a width of exactly 1000, give Small.
        /// </summary>
        private void UpdateTemplate()
        {
            Action showAction = null;
            if (mediaMenu.IsOpen == true) //forced small template
            {
                showAction = delegate
                                 {
                                     StyleManager.Current.MediaListStyle = StyleManager.MediaItemsStyle.Small;
                                     ShowBackHandler();
                                 };
            }
            else
            {
                // Both limits are strict: the count must be below 4 and the width above 1000.
                if (Items.Count < FAIRLY_BIG_NUMBER_OF_ITEMS_IN_MEDIA_GRID && this.ActualWidth > 1000) //big template
                {
                    showAction = delegate
                                     {
                                         StyleManager.Current.MediaListStyle = StyleManager.MediaItemsStyle.Medium;
                                         ShowBackHandler();
                                     };
                }
                else //small template
                {
                    showAction = delegate
                                     {
                                         StyleManager.Current.MediaListStyle = StyleManager.MediaItemsStyle.Small;
                                         ShowBackHandler();
                                     };
                }
            }

            if (showAction != null)
            {
                showAction();
            }
        }

        /// <summary>
        /// Forces a new arrange pass so the list re-lays its items in the style just chosen.
        /// </summary>
        private void ShowBackHandler()
        {
            mediaListView.InvalidateArrange();
        }

        /// <summary>
        /// Sorts the items shown in the menu. Items already Downloading or InProgress are counted
        /// as skipped; those with a Url go to download and the rest to conversion. For example, one
        /// busy item, one link and one local file give 1 skipped, 1 download and 1 conversion.
        /// </summary>
        private void MenuStartClickHandler(object sender, EventArgs e)
        {
            var conversionList = new List<CMediaElement>();
            var downloadList = new List<CMediaElement>();
            foreach (CMediaElement item in GetSelectedItems())
            {
                if(item.State != CMediaElement.ConversionState.Downloading && 
                    item.State != CMediaElement.ConversionState.InProgress)
                {
                    if (string.IsNullOrEmpty(item.Url) == false)
                    {
                        // The state is set here, before any background work starts, so a second
                        // Start click at once counts these items as busy and skips them.
                        item.State = CMediaElement.ConversionState.Downloading;
                        downloadList.Add(item);
                    }
                    else
                    {
                        item.State = CMediaElement.ConversionState.InProgress;
                        conversionList.Add(item);
                    }
                }
                else
                {
                    notAllowedToConvertCounter++;
                }
            }
            StartDownloadingSelectedFiles(downloadList);
            StartConvertingSelectedFiles(conversionList);
            // HideMenu's fade callback shows the skipped-items message, so it appears after the
            // menu has closed.
            HideMenu();
        }

        private void MenuCloseClickHandler(object sender, EventArgs e)
        {
            HideMenu();
        }

        /// <summary>
        /// While the menu is open, DimAnimationCompleted has filtered the list view to selected
        /// items, so DefaultCollection holds just those. Copying them into a new list keeps the
        /// loops below independent of later filter changes.
        /// </summary>
        private List<CMediaElement> GetSelectedItems()
        {
            var result = new List<CMediaElement>();
            foreach (CMediaElement item in mediaListView.DefaultCollection)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// The menu's conversion tasks first go through MediaAssistant's duplicate check. Its
        /// callback supplies the task array that ConvertAsync uses, and the conversion is queued on
        /// the thread pool only from inside that callback.
        /// </summary>
        private void StartConvertingSelectedFiles(List<CMediaElement> conversionList)
        {
            var tasks = mediaMenu.ConversionTasks;
            var fromDuplicateCheckCallback = new DuplicateEntriesCallback(
                 delegate(GUIConversionTask[] rdTasks)
                 {
                     ThreadPool.QueueUserWorkItem(ConvertAsync, new ConversionParameter { SourceFileItems = conversionList, Tasks = rdTasks });
                 });
            new MediaAssistant().SearchForDuplicateSendToItunesEntries(tasks, fromDuplicateCheckCallback);
        }

        /// <summary>
        /// Returns the first item whose DataItem carries this task id, or null when none matches,
        /// for example after the item was removed.
        /// </summary>
        private CMediaElement FindByTaskId(int taskId)
        {
            var result = from item in Items
                         where item.DataItem.TaskId.Equals(taskId)
                         select item;

            if (result.Count() > 0)
            {
                return result.ToArray()[0];
            }

            return null;
        }

        /// <summary>
        /// Posted to the UI thread because it is called from ConvertAsync on a pool thread. The
        /// progress details dialog is refreshed only while it is showing an item.
        /// </summary>
        private void AddProjectionToItemInList(MediaFileProjection projection, int guiTaskId)
        {
            Action showAction = delegate
                                    {
                                        CMediaElement foundItem = FindByTaskId(guiTaskId);
                                        if (foundItem != null)
                                        {
                                            foundItem.Projections.Add(projection);
                                            if(conversionProgressDetailsDialog.Item != null)
                                            {
                                                conversionProgressDetailsDialog.UpdateConversionList();
                                            }
                                        }
                                    };
            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// The last projection leaving an item marks it Finished. For example, an item with 2
        /// projections stays as it is after the first completes and becomes Finished after the
        /// second.
        /// </summary>
        private void RemoveProjectionFromItemInList(MediaFileProjection projection, int guiTaskId)
        {
            Action showAction = delegate
            {
                CMediaElement foundItem = FindByTaskId(guiTaskId);
                if (foundItem != null)
                {
                    foundItem.Projections.Remove(projection);
                    if (conversionProgressDetailsDialog.Item != null)
                    {
                        conversionProgressDetailsDialog.UpdateConversionList();
                    }
                    if (foundItem.Projections.Count == 0)
                    {
                        foundItem.State = CMediaElement.ConversionState.Finished;
                    }
                }
            };
            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// Runs on a pool thread with a ConversionParameter. It validates each source file and
        /// builds one Task per valid item, with a projection for every conversion of every
        /// template. The tasks then go to a TaskProcessor registered with RunningTasksManager.
        /// </summary>
        private void ConvertAsync(object parameter)
        {
            var itemsToConvert = new List<MainGridViewItem>();
            var conversionParameter = parameter as ConversionParameter;
            foreach (CMediaElement item in conversionParameter.SourceFileItems)
            {
                // Clears the cancel flag and progress from any earlier run, so
                // ProgressChangedHandler accepts this run's reports.
                item.IsCanceled = false;
                item.ConversionProgress = 0;
                var fileInfo = new FileInfo(item.DataItem.FileName);
                // A missing or zero-length file is not converted. Its item is reset to Idle with
                // no projections, and a message on the UI thread says which of the two cases
                // applied.
                if(!fileInfo.Exists || fileInfo.Length == 0)
                {
                    Action errorAction = () =>
                                             {
                                                 item.State = CMediaElement.ConversionState.Idle;
                                                 item.Projections.Clear();
                                                 CMessageBox.Current.ShowUtilityMessage("Can't convert the file " + item.DataItem.FileName + (fileInfo.Exists ? ". The file size is 0 bytes." : ". The file was not found."),Dispatcher);
                                             };
                    Dispatcher.BeginInvoke(errorAction);
                }
                else
                {
                    itemsToConvert.Add(item.DataItem);
                }
            }

            // If every file failed the check, no TaskProcessor is created and nothing is
            // registered with RunningTasksManager.
            if(itemsToConvert.Count < 1)
            {
                return;
            }

            var tasksToConvert = new List<Task>();
            
            

            // Both base output folders are created up front; the per-template subfolders below are
            // built from them.
            string converedVideoFolderPath = ApplicationSettings.Instance.ConvertedVideosFolder;
            FileUtilities.MakeSureDirectoryExists(converedVideoFolderPath);
            string convertedMusicFolderPath = ApplicationSettings.Instance.ConvertedMusicFolder;
            FileUtilities.MakeSureDirectoryExists(convertedMusicFolderPath);
            // ConvertGridItemsToTasks receives the first conversion of the first template and the
            // video folder; the full set of outputs comes from the projections added below.
            IEnumerable<Task> tasks = GuiTasksHelper.ConvertGridItemsToTasks(itemsToConvert, conversionParameter.Tasks[0].Conversions[0],converedVideoFolderPath);
            tasksToConvert.AddRange(tasks);

            foreach (Task task in tasksToConvert)
            {
                // Projections are cleared and rebuilt from the templates. For example, 2 templates
                // with 2 and 1 conversions give 3 projections per task, each with a consecutive Id
                // from projectionCounter.
                task.Projections.Clear();
                //adding set of conversions
                string sourceFileName = Path.GetFileNameWithoutExtension(task.LocalSource.FileName);
                foreach (GUIConversionTask templateConversionTask in conversionParameter.Tasks)
                {
                    // Each template gets its own subfolder: the base folder, then the template
                    // name after MakeFolderNameSafe, then a backslash. It is created for both
                    // video and music output.
                    var convertedVideoFolderCreatedForTemplatePath = converedVideoFolderPath +
                                                                     FileUtilities.
                                                                         MakeFolderNameSafe(
                                                                             templateConversionTask.
                                                                                 TemplateName) + "\\";

                    FileUtilities.MakeSureDirectoryExists(convertedVideoFolderCreatedForTemplatePath);
                    string convertedMusicFolderCreatedForTemplatePath = convertedMusicFolderPath +
                                                                     FileUtilities.
                                                                         MakeFolderNameSafe(
                                                                             templateConversionTask.
                                                                                 TemplateName) + "\\";

                    FileUtilities.MakeSureDirectoryExists(convertedMusicFolderCreatedForTemplatePath);

                    foreach (ConvertationSettings convertationSettings in templateConversionTask.Conversions)
                    {
                        var fileExtensionSupported = GuiHelper.GetFormat(convertationSettings.FormatId);
                        // The output extension is the format's default one, looked up from the
                        // conversion's FormatId.
                        string fileExtension = fileExtensionSupported.Extensions[fileExtensionSupported.DefaultExtensionIndex];
                        // Music conversions go to the music subfolder and others to the video
                        // subfolder. GetUniqueFilename builds the name from the safe source name
                        // and the extension.
                        var projection = new MediaFileProjection
                                             {
                                                 ConvertationSettings = convertationSettings,
                                                 FileName  = FileHelper.GetUniqueFilename(
                                                         convertationSettings.IsMusic() ? convertedMusicFolderCreatedForTemplatePath : convertedVideoFolderCreatedForTemplatePath,
                                                         StringHelper.MakeFileNameSafe(sourceFileName),
                                                         fileExtension),
                                                         Id = projectionCounter,
                                                 TemplateId = templateConversionTask.TemplateId
                                             };
                        task.Projections.Add(projection);

                        // Each projection is mirrored onto the grid item on the UI thread, so the
                        // details dialog can list outputs before conversion starts.
                        AddProjectionToItemInList(projection, task.GuiTaskId);

                        // A projection is registered with iTunesManager when the template's
                        // additional action for its kind, music or video, is iTunes.
                        // ConvertationCompletedHandler later calls InitiateProjection for it.
                        if(convertationSettings.IsMusic())
                        {
                            if(templateConversionTask.MusicAdditionalAction == MediaTemplate.AdditionalActions.iTunes)
                            {
                                iTunesManager.Instance.Add(projection);
                            }
                        }
                        else
                        {
                            if (templateConversionTask.VideoAdditionalAction == MediaTemplate.AdditionalActions.iTunes)
                            {
                                iTunesManager.Instance.Add(projection);
                            }
                        }

                        projectionCounter++;
                    }
                }
            }

            // All processor events are subscribed before the processor is passed to
            // RunningTasksManager, so no event raised after that hand-off is missed.
            var processor = new TaskProcessor(tasksToConvert);
            processor.ProgressChanged += ProgressChangedHandler;
            processor.ProjectionConversionProgressChanged += ProjectionConversionProgressChangedHandler;
            processor.TaskProcerssorErrorOccurred += ErrorOccurredHandler;
            processor.ConvertationCompleated += ConvertationCompletedHandler;
            processor.Canceled += ConversionCanceledHandler;
            RunningTasksManager.Current.AddConversion(processor);
        }

        /// <summary>
        /// Finds the grid item by task id and then its projection by Id, and stops at the first
        /// match. A report of exactly 100 is not copied, so the projection keeps its last value
        /// below that.
        /// </summary>
        private void ProjectionConversionProgressChangedHandler(object sender, TaskProcessor.MediaFileProjectionArgs e)
        {
            Action showAction = delegate
            {
                CMediaElement foundItem = FindByTaskId(e.GuiTaskId);
                if(foundItem != null)
                {
                    foreach (MediaFileProjection projection in foundItem.Projections)
                    {
                        if(projection.Id.Equals(e.Projection.Id))
                        {
                            if (e.Projection.ConvertingPercents != TASK_PROJECTION_MAX_PERCENTS)
                            {
                                projection.ConvertingPercents = e.Projection.ConvertingPercents;
                            }
                            break;
                        }
                    }
                }
            };
            Dispatcher.BeginInvoke(showAction);
        }

        private void WorkCompletedHandler(object sender, IAsyncWorkResult result)
        {
            
        }

        /// <summary>
        /// A cancelled task resets its grid item through SetCanceledConversionStatus, which runs on
        /// the thread that raised the event.
        /// </summary>
        private void ConversionCanceledHandler(TaskProcessor sender, Task task, MediaFileProjection projection)
        {
            SetCanceledConversionStatus(task);
        }

        /// <summary>
        /// Runs for each finished projection. Its removal is posted to the UI thread, while
        /// completeness is judged on the calling thread from every projection's Compleated flag.
        /// The UI step then records a history entry and queues the iTunesManager step on the thread
        /// pool.
        /// </summary>
        private void ConvertationCompletedHandler(TaskProcessor sender, Task task, MediaFileProjection projection)
        {
            RemoveProjectionFromItemInList(projection, task.GuiTaskId);
            bool taskCompleted = true;
            foreach (MediaFileProjection projectionInTask in task.Projections)
            {
                if (projectionInTask.Compleated == false)
                {
                    taskCompleted = false;
                    break;
                }
            }
            Action showAction = delegate
            {
                if (taskCompleted == true)
                {                
                    SetFinishedStatus(task);
                }
                // The history entry reuses the thumbnail of the grid item with the same source
                // file, compared ignoring case, and falls back to the default video image.
                string imagePath = "/Images/DefaultVideoImage.png";
                foreach (var item in Items)
                {
                    if (item.DataItem.FileName.Equals(task.LocalSource.FileName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        imagePath = item.ImagePath;
                        break;
                    }
                }
                historyList.AddNewItem(new HistoryItem { Title = Path.GetFileName(projection.FileName), 
                                                          FilePath = projection.FileName, ImagePath = imagePath, 
                                                          IsNew = true, CreatedOn = DateTime.Now});
                // InitiateProjection runs on a pool thread so the UI thread does not wait on it.
                WaitCallback callback = delegate(object state)
                                            {
                                                iTunesManager.Instance.InitiateProjection(projection);
                                            };
                ThreadPool.QueueUserWorkItem(callback);
                
            };
            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// Marks only the first grid item with the task's id as Finished; nothing changes if the
        /// item was removed.
        /// </summary>
        private void SetFinishedStatus(Task task)
        {
            var itemsList = from element in Items where element.DataItem.TaskId == task.GuiTaskId select element;
            if(itemsList.Count() > 0)
            {
                CMediaElement item = itemsList.First();
                item.State = CMediaElement.ConversionState.Finished;
            }
        }

        /// <summary>
        /// Decides from item states alone, Downloading or InProgress, and not from
        /// RunningTasksManager.
        /// </summary>
        private bool IsAnyTaskInProgress()
        {
            var result = false;

            foreach (CMediaElement item in Items)
            {
                if(item.State == CMediaElement.ConversionState.Downloading ||
                   item.State == CMediaElement.ConversionState.InProgress)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// A Finished item keeps its state. Any other match goes back to Idle with 0 progress and
        /// no projections, and IsCanceled set, which makes ProgressChangedHandler and
        /// DownloadProgressChangedHandler ignore late reports.
        /// </summary>
        private void SetCanceledConversionStatus(Task task)
        {
            var itemsList = from element in Items where element.DataItem.TaskId == task.GuiTaskId select element;
            if (itemsList.Count() > 0)
            {
                CMediaElement item = itemsList.First();
                if (item.State != CMediaElement.ConversionState.Finished)
                {
                    item.State = CMediaElement.ConversionState.Idle;
                    item.ConversionProgress = 0;
                    item.Projections.Clear(); 
                    item.IsCanceled = true;
                }
            }
        }

        /// <summary>
        /// The worker's exception is rethrown inside a dispatcher callback, so it is raised on the
        /// UI thread and not on the processor's thread.
        /// </summary>
        private void ErrorOccurredHandler(object sender, Task task, Exception exception)
        {
            Action errorHandler = delegate
                                      {
                                          throw exception; //showing exception from inside
                                      };
            Dispatcher.BeginInvoke(errorHandler);
        }
        /// <summary>
        /// The progress object maps task ids to percentages. An item is updated only when its id is
        /// present with a value other than 100, it is not cancelled and it is not Finished. For
        /// example, with {5: 40, 6: 100}, item 5 becomes InProgress at 40 and item 6 is left alone.
        /// </summary>
        private void ProgressChangedHandler(object sender, IAsyncProgress asyncProgress)
        {

            Action action = delegate
                                {
                                   var progress = (asyncProgress as TaskProcessorProgress);

                                    foreach (CMediaElement item in Items)
                                    {
                                        if (progress.GuiTasksProgressDictionary.ContainsKey(item.DataItem.TaskId) &&
                                            progress.GuiTasksProgressDictionary[item.DataItem.TaskId] != 100 &&
                                            item.IsCanceled == false && item.State != CMediaElement.ConversionState.Finished)
                                        {
                                            item.State = CMediaElement.ConversionState.InProgress;
                                            item.ConversionProgress = progress.GuiTasksProgressDictionary[item.DataItem.TaskId];
                                            
                                        }
                                    }
                                };
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Builds every toolbar button with its image, label and tooltip. Normal-mode buttons start
        /// visible. The selection-mode buttons start hidden, and Convert and Remove also start
        /// disabled until something is selected. The history buttons start hidden until
        /// SwitchToHistory.
        /// </summary>
        private void CreateToolbar()
        {
            addButton = new RoundButton
                            {
                                Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/add.png", UriKind.Relative)),
                                Text = "Add file", IsHidden = false, ToolTip = "Add files to conversion queue"
                            };
            addButton.Click += AddClickHandler;
            toolbar.Buttons.Add(addButton);
            pasteLinkButton = new RoundButton
            {
                Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/paste.png", UriKind.Relative)),
                Text = "Paste link",
                IsHidden = false, ToolTip = "Paste a YouTube video page address"
            };
            pasteLinkButton.Click += PasteLinkToolbarClickHandler;
            toolbar.Buttons.Add(pasteLinkButton);
            selectButton = new RoundButton
                               {
                                   Image =
                                       new BitmapImage(
                                       new Uri("/Images/Toolbar/DarkMetro/check2.png", UriKind.Relative)), Text = "Edit list",
                                   IsHidden = false, ToolTip = "Switch to list edit mode to perform additional operations"
                               };
            selectButton.Click += SelectClickHandler;
            toolbar.Buttons.Add(selectButton);
            // Stays disabled until EnableSelectedItemsActions runs, that is until at least one
            // item is selected.
            tasksButton = new RoundButton
                              {
                                  Image =
                                      new BitmapImage(
                                      new Uri("/Images/Toolbar/DarkMetro/tasks.png", UriKind.Relative)), Text = "Convert",
                                  IsHidden = true, IsEnabled = false, ToolTip = "Setup conversion for selected items"
                              };
                              
            tasksButton.Click += SetupConversionClickHandler;
            toolbar.Buttons.Add(tasksButton);
            deleteButton = new RoundButton
                               {
                                   Image =
                                       new BitmapImage(
                                       new Uri("/Images/Toolbar/DarkMetro/delete.png", UriKind.Relative)), Text = "Remove",
                                   IsHidden = true, IsEnabled = false, ToolTip = "Remove selected items from the list"
                               };
            deleteButton.Click += DeleteClickHandler;
            toolbar.Buttons.Add(deleteButton);
            selectAllButton = new RoundButton
                                  {
                                      Image =
                                          new BitmapImage(
                                          new Uri("/Images/Toolbar/DarkMetro/check4.png", UriKind.Relative)),
                                      Text = "Select all", IsHidden = false,
                                      ToolTip = "Select all items"
                                  };
            selectAllButton.Click += SelectAllClickHandler;
            toolbar.Buttons.Add(selectAllButton);
            cancelButton = new RoundButton
                               {
                                   Image =
                                       new BitmapImage(
                                       new Uri("/Images/Toolbar/DarkMetro/cancel.png", UriKind.Relative)), Text = "Cancel",
                                   IsHidden = true, ToolTip = "Cancel selection mode"
                               };
            cancelButton.Click += CancelClickHandler;
            toolbar.Buttons.Add(cancelButton);
            stopAllTasksButton = new RoundButton
                                 {
                                     Image =
                                         new BitmapImage(
                                         new Uri("/Images/Toolbar/DarkMetro/stop.png", UriKind.Relative)), Text = "Stop all",
                                     IsHidden = true, ToolTip = "Stop all operations"
                                 };
            stopAllTasksButton.Click += StopAllTasksClickHandler;
            toolbar.Buttons.Add(stopAllTasksButton);
            // Both folder tooltips insert the displayName app setting.
            openHistoryVideoFolderButton = new RoundButton
                                      {
                                          Image =
                                              new BitmapImage(
                                              new Uri("/Images/Toolbar/DarkMetro/folder_video.png", UriKind.Relative)),
                                          Text = "Video folder", IsHidden = true,
                                          ToolTip = "Open the folder where " + ConfigurationManager.AppSettings["displayName"] + " stores converted video files."
                                      };
            openHistoryVideoFolderButton.Click += OpenHistoryVideoFolderClickHandler;
            toolbar.Buttons.Add(openHistoryVideoFolderButton);
            openHistoryMusicFolderButton = new RoundButton
                                      {
                                          Image =
                                              new BitmapImage(
                                              new Uri("/Images/Toolbar/DarkMetro/folder_music.png", UriKind.Relative)),
                                          Text = "Music folder", IsHidden = true,
                                          ToolTip = "Open the folder where " + ConfigurationManager.AppSettings["displayName"] + " stores converted music files."
                                      };
            openHistoryMusicFolderButton.Click += OpenHistoryMusicFolderClickHandler;
            toolbar.Buttons.Add(openHistoryMusicFolderButton);
            clearHistoryButton = new RoundButton
                                      {
                                          Image =
                                              new BitmapImage(
                                              new Uri("/Images/Toolbar/DarkMetro/clean.png", UriKind.Relative)),
                                          Text = "Clear history", IsHidden = true,
                                          ToolTip = "Clear history list. Converted files will not be deleted"
                                      };
            clearHistoryButton.Click += ClearHistoryClickHandler;
            toolbar.Buttons.Add(clearHistoryButton);

            settingsButton = new RoundButton
            {
                Image =
                    new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/settings2.png", UriKind.Relative)),
                Text = "Settings",
                IsHidden = false,
                ToolTip = "Change folders where the converted items are saved"
            };
            settingsButton.Click += SettingsButtonClickHandler;
            toolbar.Buttons.Add(settingsButton);

            helpButton = new RoundButton
                             {
                                 Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/help.png", UriKind.Relative)),
                                 Text = "Help", IsHidden = false, ToolTip = "View tutorial online"
                             };
            helpButton.Click += HelpButtonClickHandler;
            toolbar.Buttons.Add(helpButton);

            aboutButton = new RoundButton
                              {
                                  Image =
                                      new BitmapImage(
                                      new Uri("/Images/Toolbar/DarkMetro/about.png", UriKind.Relative)),
                                      Text = "About", IsHidden = false,
                                      ToolTip = "View information about " + ConfigurationManager.AppSettings["displayName"]
                              };
            aboutButton.Click += AboutButtonClickHandler;
            toolbar.Buttons.Add(aboutButton);
        }

        private void AboutButtonClickHandler(object sender, RoutedEventArgs e)
        {
            aboutDialog.ShowDialog();
        }

        /// <summary>
        /// Passes the TutorialURL app setting to Process.Start, which opens it with the shell's
        /// default handler.
        /// </summary>
        private void HelpButtonClickHandler(object sender, RoutedEventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["TutorialURL"]);
        }

        /// <summary>
        /// MakeSureDirectoryExists returns the folder path after creating it if needed, so
        /// Process.Start opens an existing folder. The music button below does the same.
        /// </summary>
        private void OpenHistoryVideoFolderClickHandler(object sender, RoutedEventArgs e)
        {
            Process.Start(FileUtilities.MakeSureDirectoryExists(ApplicationSettings.Instance.ConvertedVideosFolder));
        }

        private void OpenHistoryMusicFolderClickHandler(object sender, RoutedEventArgs e)
        {
            Process.Start(FileUtilities.MakeSureDirectoryExists(ApplicationSettings.Instance.ConvertedMusicFolder));
        }

        private void AddClickHandler(object sender, RoutedEventArgs e)
        {
            AddFiles();
        }
        private void PasteLinkToolbarClickHandler(object sender, RoutedEventArgs e)
        {
            PasteLink();
        }

        /// <summary>
        /// Text is checked before files. Dropped text is added only when IsUrl accepts it, and
        /// other text is ignored without a message. Dropped files are filtered by SupportedFiles:
        /// unsupported ones are reported once and the rest go to the conversion list.
        /// </summary>
        private void MediaListViewDropHandler(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string receivVal = e.Data.GetData(DataFormats.Text).ToString();
                if (IsUrl(receivVal) == true)
                {
                    AddToDownloadList(receivVal);
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var paths = (string[]) e.Data.GetData(DataFormats.FileDrop);
                var supportedPathsList = new List<string>();
                foreach (var path in paths)
                {
                    if (SupportedFiles.Current.IsSupported(path))
                    {
                        supportedPathsList.Add(path);
                    }
                    else
                    {
                        notAllowedToDropCounter++;
                    }
                }
                ShowNotAllowedToDropMessage();
                AddFilesToConversionList(supportedPathsList.ToArray());
            }
        }

        private void ShowNotAllowedToDropMessage()
        {
            if (notAllowedToDropCounter > 0)
            {
                notAllowedToDropCounter = 0;
                CMessageBox.Current.ShowUtilityMessage("Not all files that were dropped are supported and therefore have not been added to the list.", Dispatcher);
            }
        }

        /// <summary>
        /// Shows a link cursor for text, a copy cursor for files and refuses anything else; the
        /// Drop handler applies the same order.
        /// </summary>
        private void MediaListViewDragEnterHandler(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effects = DragDropEffects.Link;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void AddFileClickHandler(object sender, EventArgs e)
        {
            AddFiles();
        }

        /// <summary>
        /// The dialog is modal, so selectedFileNames is final when it returns. It stays null when
        /// the user cancels, and then nothing is added.
        /// </summary>
        private void AddFiles()
        {
            // A selection left over from the file popup is dropped, so dismissing the dialog adds
            // nothing.
            selectedFileNames = null;
            ShowFilesSelectionDialog();
            if (selectedFileNames != null)
            {
                if (selectedFileNames.Length > 0)
                {
                    AddFilesToConversionList(selectedFileNames);
                    selectedFileNames = null;
                }
                else
                {
                    CMessageBox.Current.Show("No files have been selected!", Constants.DIALOG_TITLE);
                }
            }
        }

        private void PasteLinkClickHandler(object sender, EventArgs e)
        {
            PasteLink();
        }

        /// <summary>
        /// Both paste controls are disabled while a link is resolved. They come back when the text
        /// is rejected here, or later in RemoteVideoFileNameFoundHandler or
        /// VideoInfoNotFoundHandler.
        /// </summary>
        private void PasteLink()
        {
            pasteLinkButton.IsEnabled = false;
            addNewLinkTile.IsEnabled = false;
            string errorMessage = "This functionality allows you to add YouTube video to the conversion queue." +
                                  " Just go to YouTube video page and copy the page address." +
                                  " Then click \"Paste Link\" button in " + ConfigurationManager.AppSettings["displayName"] + ".";
            IDataObject iData = Clipboard.GetDataObject();
            if (iData.GetDataPresent(DataFormats.Text))
            {
                var url = (string)iData.GetData(DataFormats.Text);

                if (url.ToLower().StartsWith("http://") == false && url.ToLower().StartsWith("https://") == false)
                {
                    url = "http://" + url;
                }

                if (url.ToLower().StartsWith("https://") == true)
                {
                    url = "http://" + url.Remove(0, 8);
                }

                // Only a link that passes IsUrl is queued. The controls stay disabled, because the
                // download callbacks re-enable them.
                if (IsUrl(url) == true)
                {
                    AddToDownloadList(url);
                    return;
                }
                CMessageBox.Current.Show(errorMessage, Constants.DIALOG_TITLE);
                pasteLinkButton.IsEnabled = true;
                addNewLinkTile.IsEnabled = true;
            }
            else
            {
                CMessageBox.Current.Show(errorMessage, Constants.DIALOG_TITLE);
                pasteLinkButton.IsEnabled = true;
                addNewLinkTile.IsEnabled = true;
            }
        }

        private bool IsUrl(string path)
        {
            string pattern =
                @"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$";
            var regex = new Regex(pattern,
                                  RegexOptions.Compiled | RegexOptions.IgnoreCase);
            return regex.IsMatch(path);
        }

        private void SelectClickHandler(object sender, RoutedEventArgs e)
        {
            SwitchToSelectionMode();
            ShowSelectionHelpMessage();
        }

        /// <summary>
        /// Shown only while ShowSelectionMessage is true. Ticking the checkbox stores false, so it
        /// never appears again.
        /// </summary>
        private void ShowSelectionHelpMessage()
        {
            if (ApplicationSettings.Instance.ShowSelectionMessage == true)
            {
                CMessageBox.Current.ShowSmsMessage("Click an item to select", Dispatcher,
                                                   SelectionHelpMessageMargin, null, "Don't show this message again",
                                                   delegate(bool isChecked)
                                                   {
                                                       ApplicationSettings.Instance.
                                                           ShowSelectionMessage = !isChecked;
                                                   },
                                                   5000
                    );
            }
        }

        /// <summary>
        /// Places the tip 155 units above the select button's top-left corner, in screen
        /// coordinates.
        /// </summary>
        private Thickness SelectionHelpMessageMargin
        {
            get
            {
                var point = selectButton.PointToScreen(new Point(0, 0));
                return new Thickness(point.X, point.Y - 155, 0, 0);
            }
        }

        /// <summary>
        /// Convert and Remove become visible but stay disabled until the list reports a selection.
        /// </summary>
        private void SwitchToSelectionMode()
        {
            mediaListView.SetSelectionMode();
            selectButton.IsHidden = true;
            cancelButton.IsHidden = false;
            deleteButton.IsHidden = false;
            tasksButton.IsHidden = false;
        }

        private void SetupConversionClickHandler(object sender, RoutedEventArgs e)
        {
            ShowMenu();
        }

        private void DeleteClickHandler(object sender, RoutedEventArgs e)
        {
            Delete();
        }

        /// <summary>
        /// After a Yes, the selected items are collected first and removed in a second pass,
        /// because removing from Items while enumerating it would throw. A converting item is
        /// stopped by task id and a downloading one by Url before it leaves the list.
        /// </summary>
        private void Delete()
        {
            CMessageBox.Current.Show("Are you sure you want to remove the selected items?", Constants.DIALOG_TITLE,
                                     CMessageBox.DialogButton.YesNo,
                                     delegate(CMessageBox.DialogResultArgs args)
                                     {
                                         if (args.Result == CMessageBox.DialogResult.Yes)
                                         {
                                             var list = new List<CMediaElement>();
                                             foreach (CMediaElement item in Items)
                                             {
                                                 if (item.IsSelected)
                                                 {
                                                     list.Add(item);
                                                 }
                                             }
                                             foreach (CMediaElement item in list)
                                             {
                                                 if (item.State == CMediaElement.ConversionState.InProgress)
                                                 {
                                                     RunningTasksManager.Current.StopSingleConversion(
                                                         item.DataItem.TaskId);
                                                 }
                                                 else if (item.State == CMediaElement.ConversionState.Downloading)
                                                 {
                                                     RunningTasksManager.Current.StopSingleDownload(item.Url);
                                                 }
                                                 Items.Remove(item);
                                             }

                                             // The selection is now gone, so the selection actions
                                             // are disabled. The style is re-evaluated because the
                                             // item count changed.
                                             DisableSelectedItemsActions();
                                             UpdateTemplate();
                                         }
                                     }
                );
        }
        /// <summary>
        /// On Yes, Stop all is disabled until AllTasksCompletedHandler re-enables it. A short wait
        /// message is shown, then every task is cancelled.
        /// </summary>
        private void StopAllTasksClickHandler(object sender, RoutedEventArgs e)
        {
            CMessageBox.Current.Show("Are you sure you want to cancel all running operations?", Constants.DIALOG_TITLE,
                         CMessageBox.DialogButton.YesNo,
                         delegate(CMessageBox.DialogResultArgs args)
                         {
                             if (args.Result == CMessageBox.DialogResult.Yes)
                             {
                                 Dispatcher.BeginInvoke((Action) DisableStop);
                                 CMessageBox.Current.ShowSmsMessage("Please wait while tasks are stopping...",
                                                                    Dispatcher, StopAllMessageMargin, null,
                                                                    "", null, 3000);
                                 RunningTasksManager.Current.CancelAllTasks();
                             }
                         });
        }

        private void DisableStop()
        {
            stopAllTasksButton.IsEnabled = false;
        }

        private void EnableStop()
        {
            stopAllTasksButton.IsEnabled = true;
        }

        /// <summary>
        /// Places the wait message 100 units above the Stop all button in screen coordinates.
        /// </summary>
        private Thickness StopAllMessageMargin
        {
            get
            {
                var point = stopAllTasksButton.PointToScreen(new Point(0, 0));
                return new Thickness(point.X, point.Y - 100, 0, 0);
            }
        }

        /// <summary>
        /// Clears only the history list's entries; the converted files on disk are left alone.
        /// </summary>
        private void ClearHistoryClickHandler(object sender, RoutedEventArgs e)
        {
            CMessageBox.Current.Show("Are you sure you want to clear the history list? It will not affect the converted files.", Constants.DIALOG_TITLE,
                                     CMessageBox.DialogButton.YesNo,
                                     delegate(CMessageBox.DialogResultArgs args)
                                     {
                                         if (args.Result == CMessageBox.DialogResult.Yes)
                                         {
                                             historyList.ClearHistory();
                                         }
                                     });
        }

        private void SettingsButtonClickHandler(object sender, RoutedEventArgs e)
        {
            settingsDialog.ShowDialog();
        }

        /// <summary>
        /// Enters selection mode and selects every item. The flag keeps Convert and Remove disabled
        /// when the list is empty.
        /// </summary>
        private void SelectAllClickHandler(object sender, RoutedEventArgs e)
        {
            SwitchToSelectionMode();
            var itemsWereSeleced = false;
            foreach (CMediaElement item in Items)
            {
                item.IsSelected = true;
                itemsWereSeleced = true;
            }
            if (itemsWereSeleced)
            {
                EnableSelectedItemsActions();
            }
        }

        private void CancelClickHandler(object sender, RoutedEventArgs e)
        {
            BackToNormalFromEditingMode();
        }

        /// <summary>
        /// In normal mode, with the checkbox collapsed and the menu closed, a busy item opens the
        /// progress details and an idle one is selected and opens the menu. Clicking while the menu
        /// is open closes it. In selection mode, only the action buttons follow the selected count.
        /// </summary>
        private void VideoItemClickHandler(object sender, MediaListView.MediaElementArgs e)
        {
            CMediaElement item = e.AffectedItem;


            if (item.CheckBoxIsOn == Visibility.Collapsed)
            {

                if (mediaMenu.IsOpen == false)
                {
                    if(item.State == CMediaElement.ConversionState.InProgress ||
                        item.State == CMediaElement.ConversionState.Downloading)
                    {
                        conversionProgressDetailsDialog.Item = item;
                        conversionProgressDetailsDialog.ShowDialog();
                    }
                    else
                    {
                        item.SuspendNotifications();
                        // Marking the item selected makes FilterSelected in DimAnimationCompleted
                        // keep it in the menu's list.
                        item.IsSelected = true;
                        
                        item.ResumeNotifications();

                        ShowMenu();
                    }
                }
                else
                {
                    HideMenu();
                }

            }
            else
            {

                if (mediaListView.SelectedItemsCount > 0)
                {
                    EnableSelectedItemsActions();
                }
                else
                {
                    DisableSelectedItemsActions();
                }

            }
        }

        /// <summary>
        /// Leaves selection mode: the list returns to normal mode, actions are disabled and the
        /// toolbar shows Edit list again.
        /// </summary>
        private void BackToNormalFromEditingMode()
        {
            mediaListView.SetNormalMode();
            DisableSelectedItemsActions();
            selectButton.IsHidden = false;
            cancelButton.IsHidden = true;
            deleteButton.IsHidden = true;
            tasksButton.IsHidden = true;
        }

        private void EnableSelectedItemsActions()
        {
            deleteButton.IsEnabled = true;
            tasksButton.IsEnabled = true;
        }

        private void DisableSelectedItemsActions()
        {
            deleteButton.IsEnabled = false;
            tasksButton.IsEnabled = false;
        }

        /// <summary>
        /// Fades the list out, and DimAnimationCompleted then rebuilds it as the narrow,
        /// selected-only menu column. The social toolbar and color palette are hidden while the
        /// menu is open.
        /// </summary>
        private void ShowMenu()
        {
            Action fadeCompletedAction = delegate
                                             {
                                                 DimAnimationCompleted(null, EventArgs.Empty);
                                             };
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.HideAnimated(fadeCompletedAction, mediaListView);
            HideSocialToolbar();
            HideColorsPalette();
        }

        /// <summary>
        /// Fades the list and starts the menu's hide animation together. After the fade, any
        /// skipped-items message is shown and DimAnimationInverseCompleted restores the full grid.
        /// </summary>
        private void HideMenu()
        {
            Action fadeCompletedAction = delegate
            {
                ShowNotAllowedToConvertMessage();
                DimAnimationInverseCompleted(null, EventArgs.Empty);
            };
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.HideAnimated(fadeCompletedAction, mediaListView);
            mediaMenu.BeginHidingAnimation();
            ShowSocialToolbar();
            ShowColorsPalette();
        }

        private void ShowNotAllowedToConvertMessage()
        {
            if (notAllowedToConvertCounter > 0)
            {
                notAllowedToConvertCounter = 0;
                CMessageBox.Current.ShowUtilityMessage("Some files are already being converted and therefore have not been included in this task.", Dispatcher);
            }
        }

        /// <summary>
        /// The shortcut and panel fade back in, but the panel is opened through SocialGuiAssistant
        /// only while some item is busy.
        /// </summary>
        private void ShowSocialToolbar()
        {
            
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, socialPanel);
            manager.ShowAnimated(null, shareShortcut);
            if (IsAnyTaskInProgress() == true)
            {
                SocialGuiAssistant.Current.ShowSocialPanel();
            }
        }

        /// <summary>
        /// Hides both social controls and also tells SocialGuiAssistant to close its panel.
        /// </summary>
        private void HideSocialToolbar()
        {
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.HideAnimated(null, socialPanel);
            manager.HideAnimated(null, shareShortcut);
            SocialGuiAssistant.Current.HideSocialPanel();
        }

        private void ShowColorsPalette()
        {
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, colorsPalette);
        }

        private void HideColorsPalette()
        {
            ShowHideControlsManager manager = new ShowHideControlsManager();
            manager.HideAnimated(null, colorsPalette);
        }

        /// <summary>
        /// Runs after the list fades out for the menu. The grid shrinks to one column and the view
        /// is filtered to the selected items, which are copied into the menu. The view is then
        /// shown again with every toolbar button hidden, and queued thumbnails are fetched on the
        /// thread pool.
        /// </summary>
        private void DimAnimationCompleted(object sender, EventArgs e)
        {
            SetGridToOneColumn();
            mediaListView.FilterSelected(); 
            var menuSelectedItems = new ObservableCollection<CMediaElement>();
            foreach (CMediaElement item in mediaListView.DefaultCollection)
            {
                menuSelectedItems.Add(item);
            }
            mediaMenu.SelectedItems = menuSelectedItems;
            // Leaving selection mode here means the selection buttons are not restored when the
            // menu closes.
            BackToNormalFromEditingMode();
            mediaMenu.BeginShowingAnimation();
            var manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, mediaListView);
            toolbar.HideAllButtons();
            ThreadPool.QueueUserWorkItem(BeginGettingThumbnails);
            
        }

        /// <summary>
        /// Undoes DimAnimationCompleted: full grid, no filter, toolbar shown. A history switch
        /// requested while the menu was open runs last and is then cleared.
        /// </summary>
        private void DimAnimationInverseCompleted(object sender, EventArgs e)
        {
            SetGridToMultipleColumns();
            mediaListView.ClearFilter();
            var manager = new ShowHideControlsManager();
            manager.ShowAnimated(null, mediaListView);
            toolbar.StartShowingToolbar();
            if (switchToHistoryAction != null)
            {
                switchToHistoryAction();
                switchToHistoryAction = null;
            }
        }

        /// <summary>
        /// Narrows the first column to 185 while the menu is open.
        /// </summary>
        private void SetGridToOneColumn()
        {
            mediaGrid.ColumnDefinitions[0].Width = new GridLength(185);
            mediaListView.Margin = new Thickness(0, 10, 0, 0);
        }

        /// <summary>
        /// Restores the star-sized column used outside the menu.
        /// </summary>
        private void SetGridToMultipleColumns()
        {
            mediaGrid.ColumnDefinitions[0].Width = new GridLength(350, GridUnitType.Star);
            mediaListView.Margin = new Thickness(0, 10, 10, 0);
        }

        /// <summary>
        /// Collapses the popup background once its hide animation has finished.
        /// </summary>
        private void PopupBackgroundHidden(object sender, EventArgs e)
        {
            popupBackgroundPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Once the popup background is shown, the file-open panel's show storyboard starts.
        /// </summary>
        private void PopupBackgroundShown(object sender, EventArgs e)
        {
            ((Storyboard)Resources["fileOpenShowAnimation"]).Begin();
        }

        private void FileOpenCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the file-open panel has hidden, the background's hide storyboard starts;
        /// PopupBackgroundHidden then collapses it.
        /// </summary>
        private void FileOpenHideCompleted(object sender, EventArgs e)
        {
            ((Storyboard)Resources["popupHideBackgroundAnimation"]).Begin();
        }

        /// <summary>
        /// Files chosen with Browse take precedence. Then the text box as an existing file path,
        /// then as a URL, and otherwise an error. The text box is cleared in every case.
        /// </summary>
        private void FileOkClickHandler(object sender, RoutedEventArgs e)
        {
            if (selectedFileNames != null)
            {
                if (selectedFileNames.Length > 0)
                {
                    HideFileOpendialog();
                    AddFilesToConversionList(selectedFileNames);
                    selectedFileNames = null;
                }
                else
                {
                    CMessageBox.Current.Show("No files have been selected!", Constants.DIALOG_TITLE);
                }
            }
            else if (File.Exists(filePathTextBox.Text))
            {
                HideFileOpendialog();
                AddFilesToConversionList(new[] {filePathTextBox.Text});
            }
            else if (IsUrl(filePathTextBox.Text))
            {
                HideFileOpendialog();
                AddToDownloadList(filePathTextBox.Text);
            }
            else
            {
                CMessageBox.Current.Show("It doesn't look like a valid web address or a local file name...",
                                         Constants.DIALOG_TITLE);
            }
            filePathTextBox.Text = "";
        }

        /// <summary>
        /// URL parsing and the network lookup happen off the UI thread.
        /// </summary>
        private void AddToDownloadList(string url)
        {
            ThreadPool.QueueUserWorkItem(BeginAddingToDownloadList, url);

        }

        /// <summary>
        /// Builds a placeholder item with a fresh task id, no file name and the Url set. It is not
        /// added to Items until RemoteVideoFileNameFoundHandler confirms the video.
        /// </summary>
        private void BeginAddingToDownloadList(object state)
        {
            var url = state as string;
            var defaultTitle = "Getting information...";
            BeginGettingVideoInformation(url, new CMediaElement { Title = defaultTitle,
                                                  ImagePath = "/Images/DefaultVideoImage.png",
                                                  IsSelected = true,
                                                  State = CMediaElement.ConversionState.Idle,
                                                  Url = url,
                                                  DataItem = new MainGridViewItem(Interlocked.Increment(ref lastTaskId),
                                                                                  MainGridViewItem.MediaSource.File,
                                                                                  "", string.Empty, string.Empty,
                                                                                  defaultTitle)
                                              });
        }

        /// <summary>
        /// The placeholder travels as the manager's Parameter, so the found handler can read it
        /// back from the sender.
        /// </summary>
        private void BeginGettingVideoInformation(string url, CMediaElement elementToAdd)
        {
            var downloadManager = new DownloadManager();
            downloadManager.VideoFileNameFound += RemoteVideoFileNameFoundHandler;
            downloadManager.ThumbnailDownloaded += RemoteThumbnailDownloadedHandler;
            downloadManager.Parameter = elementToAdd;
            downloadManager.VideoNotFound += VideoInfoNotFoundHandler;
            downloadManager.BeginGettingVideoFileName(url);
        }

        /// <summary>
        /// Also subscribed in BeginDownloadingSingleFile. The paste controls are re-enabled, so a
        /// rejected link does not leave pasting disabled.
        /// </summary>
        private void VideoInfoNotFoundHandler(object sender, DownloadManager.VideoNotFoundArgs e)
        {
            Action showAction = delegate
                                    {
                                        CMessageBox.Current.Show(
                                            "Sorry, unable to find a video at this address: " + e.VideoUrl +
                                            ". Either this site is not supported, or some changes have " +
                                            "recently happend there.", Constants.DIALOG_TITLE, 
                                            CMessageBox.DialogButton.OK, delegate(CMessageBox.DialogResultArgs args)
                                                                             {
                                                                                 //nothing
                                                                             });
                                        pasteLinkButton.IsEnabled = true; //return possibility to paste link again
                                        addNewLinkTile.IsEnabled = true;//return possibility to paste link again
                                    };
            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// Sets the downloaded thumbnail on every item with the matching Url, on the thread that
        /// raised the event.
        /// </summary>
        private void RemoteThumbnailDownloadedHandler(object sender, DownloadManager.ThumbnailArgs e)
        {
            var foundItems = FindByUrl(e.Url);
            foreach (CMediaElement item in foundItems)
            {
                item.ImagePath = e.ThumbnaillocalPath;
            }
        }

        /// <summary>
        /// Completes the placeholder on the UI thread. The DataItem that carried the task id from
        /// BeginAddingToDownloadList is replaced here, and DownloadCompletedHandler assigns the id
        /// used for conversion once the file exists. The item is then added, the menu opened and
        /// the thumbnail requested.
        /// </summary>
        private void RemoteVideoFileNameFoundHandler(object sender, DownloadManager.VideoInfoArgs e)
        {
            Action showAction = delegate
            {
                pasteLinkButton.IsEnabled = true; //return possibility to paste link again
                addNewLinkTile.IsEnabled = true;//return possibility to paste link again
                CMediaElement element = (sender as DownloadManager).Parameter as CMediaElement;
                element.Title = e.Title;
                element.DataItem = new MainGridViewItem() {FileName = e.MovieInfo.MovieUrl};
                Items.Add(element);
                UpdateTemplate();
                ShowMenu();
                (sender as DownloadManager).BeginGettingThumbnail(element.Url);
            };
            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// Compares URLs ignoring case and returns an empty array, never null, when nothing
        /// matches.
        /// </summary>
        private CMediaElement[] FindByUrl(string url)
        {
            var result = from item in Items
                         where item.Url != null && item.Url.Equals(url, StringComparison.OrdinalIgnoreCase)
                         select item;

            if (result.Count() > 0)
            {
                return result.ToArray();
            }

            return new CMediaElement[0];
        }

        /// <summary>
        /// Every link in one Start click downloads at the single resolution that ResolutionComparer
        /// picks from all selected templates' preferences.
        /// </summary>
        private void StartDownloadingSelectedFiles(List<CMediaElement> downloadList)
        {
            var maxResolutions = new List<Resolution>();
            foreach (GUIConversionTask task in mediaMenu.ConversionTasks)
            {
                maxResolutions.Add(task.PreferredDownloadResolution);
            }
            var preferredDownloadResolution = ResolutionComparer.Current.GetLargestResolution(maxResolutions.ToArray());
            
            foreach (CMediaElement item in downloadList)
            {
                item.PreferredDownloadResolution = preferredDownloadResolution;
                ThreadPool.QueueUserWorkItem(BeginDownloadingSingleFile, item);
            }
        }

        /// <summary>
        /// The manager is registered with RunningTasksManager before its handlers are attached and
        /// before the download begins, so Stop all can reach it.
        /// </summary>
        private void BeginDownloadingSingleFile(object element)
        {
            (element as CMediaElement).IsCanceled = false;
            var manager = new DownloadManager();
            RunningTasksManager.Current.AddDownload(manager);
            manager.DownloadCanceled += DownloadCancelledHandler;
            manager.DownloadProgressChanged += DownloadProgressChangedHandler;
            manager.DownloadCompleted += DownloadCompletedHandler;
            manager.VideoNotFound += VideoInfoNotFoundHandler;
            manager.BeginDownloading((element as CMediaElement).Url, (element as CMediaElement).Title,
                (element as CMediaElement).PreferredDownloadResolution);
        }

        /// <summary>
        /// Items belongs to the UI thread, so the lookup runs synchronously through
        /// Dispatcher.Invoke. Only the first item with the Url is reset to Idle and marked
        /// cancelled.
        /// </summary>
        private void DownloadCancelledHandler(object sender, DownloadManager.DownloadProgressArgs e)
        {
            CMediaElement[] items = Dispatcher.Invoke(() => FindByUrl(e.OriginalUrl));
            if(items.Length > 0)
            {
                Action showCancelledAction = delegate
                                                 {
                                                     items[0].ConversionProgress = 0;
                                                     items[0].State = CMediaElement.ConversionState.Idle;
                                                     items[0].IsCanceled = true;
                                                 };
                Dispatcher.BeginInvoke(showCancelledAction);
            }
        }

        /// <summary>
        /// The first item with the Url switches to the conversion phase: its file name becomes the
        /// downloaded file and it gets a fresh task id that the conversion events will match. It is
        /// then converted alone, using whatever templates mediaMenu holds at that moment.
        /// </summary>
        private void DownloadCompletedHandler(object sender, DownloadManager.DownloadProgressArgs e)
        {
            CMediaElement[] items = Dispatcher.Invoke(() => FindByUrl(e.OriginalUrl));
            if (items.Length > 0)
            {
                Action showCompletedAction = delegate
                {
                    items[0].ConversionProgress = 0;
                    items[0].State = CMediaElement.ConversionState.InProgress;
                    items[0].DataItem.FileName = e.TargetFileName;
                    items[0].DataItem.TaskId = Interlocked.Increment(ref lastTaskId);
                    items[0].DataItem.ShortName = items[0].Title;
                    items[0].DataItem.LengthString = string.Empty;
                    items[0].DataItem.FormatString = string.Empty;

                    StartConvertingSelectedFiles(new List<CMediaElement>(new[] { items[0] }));
                };
                Dispatcher.BeginInvoke(showCompletedAction);
            }

        }

        /// <summary>
        /// Reports are dropped once the item is cancelled or already InProgress, so a late download
        /// event cannot move a converting item back to Downloading.
        /// </summary>
        private void DownloadProgressChangedHandler(object sender, DownloadManager.DownloadProgressArgs e)
        {
            CMediaElement[] items = Dispatcher.Invoke(() => FindByUrl(e.OriginalUrl));
            if (items.Length > 0 && items[0].IsCanceled == false && items[0].State != CMediaElement.ConversionState.InProgress)
            {
                Action showProgressAction = delegate
                {
                    items[0].ConversionProgress = e.Progress;
                    items[0].State = CMediaElement.ConversionState.Downloading;
                };
                Dispatcher.BeginInvoke(showProgressAction);
            }
        }

        private void FileCancelClickHandler(object sender, RoutedEventArgs e)
        {
            HideFileOpendialog();
        }

        private void HideFileOpendialog()
        {
            ((Storyboard) Resources["fileOpenHideAnimation"]).Begin();
        }

        /// <summary>
        /// Only queues the path; the thumbnail is produced when the menu opens and
        /// DimAnimationCompleted calls BeginGettingThumbnails.
        /// </summary>
        private void GetFileThumbnail(string filePath)
        {
            lock (thumbnailsToGet)
            {
                thumbnailsToGet.Add(filePath);
            }
        }

        /// <summary>
        /// Works on a snapshot taken under the lock, so paths added meanwhile wait for the next
        /// run. Each path is removed after its request has been started.
        /// </summary>
        private void BeginGettingThumbnails(object state)
        {
            if (thumbnailsToGet.Count == 0)
            {
                return;
            }

            string[] thumbListCopy;
            lock (thumbnailsToGet)
            {
                thumbListCopy = thumbnailsToGet.ToArray();
            }

            foreach (string item in thumbListCopy)
            {
                BeginUpdatingVideoThumbnail(item);
                lock (thumbnailsToGet)
                {
                    thumbnailsToGet.Remove(item);
                }
            }
        }

        /// <summary>
        /// Posts a default image first, the music image for audio-only files, then asks
        /// ThumbnailProcessor for the real one. The file name is the source name, an underscore and
        /// a 32-digit hex Guid, so "clip.mp4" gives "clip_" plus 32 hex digits plus ".png".
        /// </summary>
        private void BeginUpdatingVideoThumbnail(object parameter)
        {
            var filePath = parameter as string;
            string defaultThumbPath = Constants.DEFAULT_VIDEO_IMAGE;
            if (MediaUtilities.IsAudioOnlyFile(filePath))
            {
                defaultThumbPath = Constants.DEFAULT_MUSIC_IMAGE;
            }

            Action showDefaultAction = delegate
                                           {
                                               EndUpdatingVideoThumbnail(defaultThumbPath, filePath);
                                           };

            Dispatcher.BeginInvoke(showDefaultAction);

            string thumbPath = FileUtilities.VideoThumbnailsFolder + Path.GetFileNameWithoutExtension(filePath) + "_"
                               + System.Guid.NewGuid().ToString("N") + ".png";

            // The processor's completion callback re-posts to the dispatcher, because the grid
            // item must be updated on the UI thread.
            Action showThumbnailAction = delegate
            {

                Action updateAction = delegate
                {
                    EndUpdatingVideoThumbnail(thumbPath, filePath);
                };

                Dispatcher.BeginInvoke(updateAction);
            };

            var thumbnailProcessor = new ThumbnailProcessor();
            thumbnailProcessor.BeginGettingThumbnail(filePath, thumbPath, showThumbnailAction); 
        }

        /// <summary>
        /// Matches the source path exactly, including case, and updates only the first matching
        /// item; a removed item is ignored.
        /// </summary>
        private void EndUpdatingVideoThumbnail(string thumbnailPath, string originalFilePath)
        {
            var foundItems = from item in Items
                             where item.DataItem.FileName.Equals(originalFilePath)
                             select item;
            if (foundItems.Count() > 0)
            {
                foundItems.ToArray()[0].ImagePath = thumbnailPath;
            }
        }

        /// <summary>
        /// The list fades out first, and the files are added only after the fade, so the new tiles
        /// appear as the menu opens.
        /// </summary>
        private void AddFilesToConversionList(string[] filePaths)
        {
            var fadeCompletedAction = new Action(() =>
            {
                ThreadPool.QueueUserWorkItem(BeginAddingFilesToConversionList, filePaths);
            });

            var manager = new ShowHideControlsManager();
            manager.HideAnimated(fadeCompletedAction, mediaListView);
        }

        /// <summary>
        /// The pool thread only posts back; all item creation happens on the UI thread. Empty paths
        /// are skipped. Each new item is selected with a fresh task id and queued for a thumbnail,
        /// so the menu opens with these items included.
        /// </summary>
        private void BeginAddingFilesToConversionList(object state)
        {
            Action showAction = () =>
            {
                var filePaths = state as string[];
                foreach (string filePath in filePaths)
                {
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        string fileName = StringHelper.MakeFileNameSafe(Path.GetFileNameWithoutExtension(filePath));
                        Items.Add(new CMediaElement
                        {
                            Title = fileName,
                            ImagePath = "/Images/DefaultVideoImage.png",
                            IsSelected = true, 
                            State = CMediaElement.ConversionState.Idle,
                            DataItem = new MainGridViewItem(Interlocked.Increment(ref lastTaskId),
                                                            MainGridViewItem.MediaSource.File,
                                                            filePath, string.Empty, string.Empty,
                                                            fileName)
                        });
                        
                        GetFileThumbnail(filePath);
                    }
                }
                ShowMenu();
            };

            Dispatcher.BeginInvoke(showAction);
        }

        /// <summary>
        /// A modal file dialog with multiselect and the SupportedFiles filter. On OK the chosen
        /// names are stored for AddFiles or FileOkClickHandler and shown quoted in the text box.
        /// </summary>
        private void ShowFilesSelectionDialog()
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = "Select media files";
            openFileDialog.Filter = SupportedFiles.Current.OpenFileFilter;

            openFileDialog.AutoUpgradeEnabled = true;
            openFileDialog.Multiselect = true;
            var result = openFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                selectedFileNames = openFileDialog.FileNames;
                filePathTextBox.Text = "".JoinQuoted(" ", openFileDialog.FileNames);
            }
        }

        private void BrowseClickHandler(object sender, RoutedEventArgs e)
        {
            ShowFilesSelectionDialog();
        }

        private void TemplatesCollectionChangedHandler(object sender, EventArgs e)
        {
            UpdateTemplatesSource();
        }

        /// <summary>
        /// Only the first affected item is opened in the default player.
        /// </summary>
        private void PreviewClickHandler(CMediaElementEventsArgs e)
        {
            MediaUtilities.PlayInDefaultPlayer(e.AffectedItems[0].DataItem.FileName);
        }

        /// <summary>
        /// The media source is assigned only after the dialog is shown, from the path it already
        /// holds.
        /// </summary>
        private void VideoPreviewShownHandler(object sender, EventArgs e)
        {
            previewDialog.MediaSource = previewDialog.FilePath;
        }

        private void ColorThemeSelectedHandler(ColorsPanel.ColorSelectionArgs e)
        {
            ThemeManager.Current.SetNewTheme(e.Selection);
        }

        /// <summary>
        /// A mouse press anywhere outside the open menu closes it.
        /// </summary>
        private void ScreenMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            if (mediaMenu.IsOpen == true && !mediaMenu.IsMouseOver)
            {
                HideMenu();
            }
        }


        private void SelectionModeOnHandler(object sender, EventArgs e)
        {
            SwitchToSelectionMode();
        }

        private void ContextConvertClickHandler(object sender, EventArgs eventArgs)
        {
            ShowMenu();
        }

        private void ContextRemoveClickHandler(object sender, EventArgs eventArgs)
        {
            Delete();
        }

        /// <summary>
        /// Keeps Convert and Remove in step with the list's selected count whenever the list
        /// reports a change.
        /// </summary>
        private void SelectedItemsCountChangedHandler(object sender, EventArgs eventArgs)
        {
            if(mediaListView.SelectedItemsCount > 0)
            {
                EnableSelectedItemsActions();
            }
            else
            {
                DisableSelectedItemsActions();
            }
        }

        /// <summary>
        /// Opens the address stored under the DragDropURL app setting; the four handlers below each
        /// open their own app-setting key the same way.
        /// </summary>
        private void DragDropTutorialLinkHandler(object sender, EventArgs eventArgs)
        {
            Process.Start(ConfigurationManager.AppSettings["DragDropURL"]);
        }
        private void FacebookClickHandler(object sender, EventArgs eventArgs)
        {

            Process.Start(ConfigurationManager.AppSettings["FacebookURL"]);
        }

        private void TwitterClickHandler(object sender, EventArgs eventArgs)
        {
            Process.Start(ConfigurationManager.AppSettings["TwitterURL"]);
        }

        private void YouTubeClickHandler(object sender, EventArgs eventArgs)
        {
            Process.Start(ConfigurationManager.AppSettings["YouTubeURL"]);
        }

        private void GooglePlusClickHandler(object sender, EventArgs eventArgs)
        {
            Process.Start(ConfigurationManager.AppSettings["GooglePlusURL"]);
        }

        /// <summary>
        /// Carries the items and the duplicate-checked template tasks through the single object
        /// parameter of ThreadPool.QueueUserWorkItem to ConvertAsync.
        /// </summary>
        private class ConversionParameter
        {
            public ICollection<CMediaElement> SourceFileItems { get; set; }
            public GUIConversionTask[] Tasks { get; set; }
        }
    }
}
