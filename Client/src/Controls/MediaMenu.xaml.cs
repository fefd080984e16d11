/*
 * Drives the slide-in conversion menu: the user picks conversion templates or manual settings for
 * the media items handed in through SelectedItems, then starts or closes. The control moves
 * between four ConversionMode values, Basic, Expert, EditList and EditTemplate. Each switch method
 * sets Mode, the title, which toolbar buttons are hidden and which panels are visible, and may
 * play a page-turn storyboard on templatesPanel. Template edits and deletions are saved through
 * MediaProcessor and then reported with TemplatesCollectionChanged. When the user presses Start,
 * the ConversionTasks or Conversions getters build the work from the current Mode and the
 * templates' video and music switches. The toolbar buttons are created only in the Loaded handler,
 * so any method that touches them needs Loaded to have run first.
 */
using Client.Controls.MediaTemplates;
using Client.Controls.StandardDialogs;
using Client.Data;
using CYDANO.Shared.Data.Gui;
using CYDANO.Shared.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;




namespace Client.Controls
{
    public partial class MediaMenu : UserControl
    {

        #region Constructor

        /// <summary>
        /// Reads Application.Current.MainWindow at construction, so a main window must already
        /// exist. Mode is set to Basic here, before the toolbar buttons exist, and is set to Basic
        /// again on Loaded.
        /// </summary>
        public MediaMenu()
        {
            InitializeComponent();
            Application.Current.MainWindow.SizeChanged += MainWindowSizeChangedHandler;
            Mode = ConversionMode.Basic;
            Loaded += LoadedHandler;
            // filesListForConversion reports the item the user picks, and that item then opens in
            // the single-file view.
            filesListForConversion.SelectionChanged += FilesListForConversionSelectionChangedHandler;
        }

        #endregion

        #region Events

        public event EventHandler StartClick;
        public event EventHandler CloseClick;
        public event EventHandler TemplatesCollectionChanged;
        public event EventHandler IsOpenStateChnaged;
        public event CMediaElementEventHandler PreviewClick;

        #endregion

        /// <summary>
        /// Reads and writes go straight to templatesListView's collection, so this control and the
        /// list view always share one collection instance. Removing items from it changes what the
        /// list view shows.
        /// </summary>
        public ObservableCollection<MediaTemplate> Templates
        {
            get{ return this.templatesListView.Templates;   }
            set { this.templatesListView.Templates = value; }
        }

        #region Common Routines

        /// <summary>
        /// Builds the toolbar and collapses both side panels. This puts the control in its Basic
        /// layout each time it is loaded, whatever Mode was set before.
        /// </summary>
        private void LoadedHandler(object sender, RoutedEventArgs e)
        {
            CreateToolbar();
            this.customSettings.Visibility = Visibility.Collapsed;
            this.editTemplate.Visibility = Visibility.Collapsed;
            this.Mode = ConversionMode.Basic;
        }

        #region Toolbar

        /// <summary>
        /// These button fields stay null until CreateToolbar runs from LoadedHandler. The
        /// mode-switching methods set their IsHidden flags and would fail if called earlier.
        /// </summary>
        private RoundButton startButton;
        private RoundButton saveButton;
        private RoundButton addDevice;
        private RoundButton cancelButton;
        private RoundButton expertButton;
        private RoundButton basicButton;
        private RoundButton closeButton;
        private RoundButton deleteTemplateButton;
        private RoundButton restoreDefaultTemplatesButton;
        private RoundButton selectTemplatesButton;
        private RoundButton selectAllButton;

        /// <summary>
        /// Creates each toolbar button with its image, text and tooltip, wires its click handler
        /// and adds it to the toolbar. The starting IsHidden values give the Basic layout: Start,
        /// Expert mode, Add template, Edit list and Close are shown, and the rest are hidden. This
        /// matches what ShowDefaultButtons and ShowBasicLinks set later. Delete also starts
        /// disabled, so it stays unusable until something is selected in list-edit mode.
        /// </summary>
        private void CreateToolbar()
        {
            this.startButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/select.png", UriKind.Relative)), Text = "Start", IsHidden = false, ToolTip = "Begin conversion" };
            this.startButton.Click += DoneClickHandler;
            this.toolbar.Buttons.Add(startButton);

            this.expertButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/expert.png", UriKind.Relative)), Text = "Expert mode", IsHidden = false, ToolTip = "Switch to expert mode" };
            this.expertButton.Click += ExpertClickHandler;
            this.toolbar.Buttons.Add(expertButton);

            this.addDevice = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/add.png", UriKind.Relative)), Text = "Add template", IsHidden = false, ToolTip = "Add a new template" };
            this.addDevice.Click += AddDeviceClickHandler;
            this.toolbar.Buttons.Add(addDevice);

            this.saveButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/save.png", UriKind.Relative)), Text = "Save", IsHidden = true, ToolTip = "Save template changes" };
            this.saveButton.Click += SaveClickHandler;
            this.toolbar.Buttons.Add(saveButton);

            this.selectAllButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/check4.png", UriKind.Relative)), Text = "Select all", IsHidden = true, ToolTip = "Select all templates" };
            this.selectAllButton.Click += SelectAllButtonClickHandler;
            this.toolbar.Buttons.Add(selectAllButton);

            this.deleteTemplateButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/delete.png", UriKind.Relative)), Text = "Delete", IsHidden = true, IsEnabled = false, ToolTip = "Delete templates" };
            this.deleteTemplateButton.Click += DeleteTemplatesClickHandler;
            this.toolbar.Buttons.Add(deleteTemplateButton);

            this.selectTemplatesButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/check2.png", UriKind.Relative)), Text = "Edit list", IsHidden = false, ToolTip = "Edit list of templates (delete, restore default ones)" };
            this.selectTemplatesButton.Click += SelectTemplatesClickHandler;
            this.toolbar.Buttons.Add(selectTemplatesButton);

            this.restoreDefaultTemplatesButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/redo.png", UriKind.Relative)), Text = "Restore", IsHidden = true, ToolTip = "Restore default templates. User templates are preserved." };
            this.restoreDefaultTemplatesButton.Click += RestoreDefaultTemplatesClickHandler;
            this.toolbar.Buttons.Add(restoreDefaultTemplatesButton);

            this.cancelButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/cancel.png", UriKind.Relative)), Text = "Cancel", IsHidden = true, ToolTip = "Cancel editing" };
            this.cancelButton.Click += CancelClickHandler;
            this.toolbar.Buttons.Add(cancelButton);

            this.basicButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/basic2.png", UriKind.Relative)), Text = "Default mode", IsHidden = true, ToolTip = "Switch to default mode" };
            this.basicButton.Click += BasicModeClickHandler;
            this.toolbar.Buttons.Add(basicButton);

            this.closeButton = new RoundButton() { Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/cancel.png", UriKind.Relative)), Text = "Close", IsHidden = false, ToolTip = "Close conversion menu" };
            this.closeButton.Click += CloseClickHandler;
            this.toolbar.Buttons.Add(closeButton);

        }
        

        #region Top buttons handling

        /// <summary>
        /// Marks every template as selected. Delete is enabled only if the list view then reports a
        /// selection count above zero, so an empty template collection leaves Delete disabled.
        /// </summary>
        private void SelectAllButtonClickHandler(object sender, RoutedEventArgs e)
        {
            foreach (var item in this.Templates)
            {
                item.IsSelected = true;
            }

            if (this.templatesListView.SelectedItemsCount > 0)
            {
                EnableSelectedItemsActions();
            }
        }

        /// <summary>
        /// Enters list-edit mode first, so the help message is positioned and shown over the
        /// toolbar layout for that mode.
        /// </summary>
        private void SelectTemplatesClickHandler(object sender, RoutedEventArgs e)
        {
            this.SwitchToListEditMode();
            this.ShowSelectionHelpMessage();
        }

        /// <summary>
        /// The message appears only while the user setting allows it. The callback stores the
        /// inverse of the "Don't show this message again" checkbox, so ticking it turns the message
        /// off for later calls.
        /// </summary>
        private void ShowSelectionHelpMessage()
        {
            if (ApplicationSettings.Instance.ShowSelectionTemplatesMessage == true)
            {
                CMessageBox.Current.ShowSmsMessage("Click on a template to select", this.Dispatcher,
                    SelectionHelpMessageMargin, null, "Don't show this message again", (isChecked) =>
                    {
                        ApplicationSettings.Instance.ShowSelectionTemplatesMessage = !isChecked;
                    }, 5000L);
            }
        }

        /// <summary>
        /// Places the message relative to the Start button's top-left corner in screen coordinates,
        /// shifted up by 150. For example, a button at (400, 700) gives a left margin of 400 and a
        /// top margin of 550. startButton must exist, which requires Loaded to have run.
        /// </summary>
        private Thickness SelectionHelpMessageMargin
        {
            get
            {
                Point point = this.startButton.PointToScreen(new Point(0, 0));
                return new Thickness(point.X, point.Y - 150, 0, 0);
            }
        }

        /// <summary>
        /// Asks for confirmation and does nothing unless the answer is Yes. After restoring, it
        /// raises TemplatesCollectionChanged so listeners can reload the templates, and it keeps
        /// the list view in selection mode because the user is still in list-edit mode.
        /// </summary>
        private void RestoreDefaultTemplatesClickHandler(object sender, RoutedEventArgs e)
        {
            CMessageBox.Current.Show("Are you sure you want to restore default templates? This will not affect user created templates."
                , Constants.DIALOG_TITLE, CMessageBox.DialogButton.YesNo, delegate(CMessageBox.DialogResultArgs args)
                {
                    if (args.Result == CMessageBox.DialogResult.Yes)
                    {
                        MediaProcessor processor = new MediaProcessor();
                        processor.RestoreDefaultTemplates();
                        OnTemplatesCollectionChanged();
                        this.templatesListView.SetSelectionMode();
                    }
                });
        }

        private void CloseClickHandler(object sender, RoutedEventArgs e)
        {
            OnCloseClick(sender, EventArgs.Empty);
        }

        private void BasicModeClickHandler(object sender, RoutedEventArgs e)
        {
            this.SwitchToBasicMode();
        }

        private void ExpertClickHandler(object sender, RoutedEventArgs e)
        {
            this.SwitchToExpertMode();
        }

        /// <summary>
        /// Cancel leaves either template editing or list editing. Both paths go back to Basic mode,
        /// and SwitchToBasicMode decides whether the backward page turn is needed.
        /// </summary>
        private void CancelClickHandler(object sender, RoutedEventArgs e)
        {
            this.SwitchToBasicMode();
        }

        /// <summary>
        /// Sets the editor to Add mode before opening it, so the editor panel shows a new template
        /// rather than the last edited one. Delete is disabled while the editor is open.
        /// </summary>
        private void AddDeviceClickHandler(object sender, RoutedEventArgs e)
        {
            this.editTemplate.CurrentMode = EditTemplate.Mode.Add;
            this.DisableDelete();
            this.OpenEditTemplate();
        }

        private void DisableDelete()
        {
            this.deleteTemplateButton.IsEnabled = false;
        }

        private void EnableDelete()
        {
            this.deleteTemplateButton.IsEnabled = true;
        }

        /// <summary>
        /// A true result from Save means the template was stored. In that case listeners are told
        /// the collection changed and the menu returns to Basic. A false result keeps the editor
        /// open and is reported to the user as an empty template name.
        /// </summary>
        private void SaveClickHandler(object sender, RoutedEventArgs e)
        {
            if (editTemplate.Save() == true)
            {
                this.OnTemplatesCollectionChanged();
                this.SwitchToBasicMode();
            }
            else
            {
                CMessageBox.Current.Show("Template name can't be empty", Constants.DIALOG_TITLE);
            }
        }

        /// <summary>
        /// Runs only on a Yes answer. Selected templates are first copied into a separate list,
        /// because removing items from an ObservableCollection while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        private void DeleteTemplatesClickHandler(object sender, RoutedEventArgs e)
        {
            CMessageBox.Current.Show("Are you sure you want to permanently delete the selected templates? Default templates can be recovered after this precedure."
                , Constants.DIALOG_TITLE, CMessageBox.DialogButton.YesNo, delegate(CMessageBox.DialogResultArgs args)
                {
                    if (args.Result == CMessageBox.DialogResult.Yes)
                    {
                        List<MediaTemplate> deleting = new List<MediaTemplate>();
                        foreach (var item in this.Templates)
                        {
                            if (item.IsSelected == true)
                            {
                                deleting.Add(item);
                            }
                        }

                        // Removes each template from the shared collection, which the list view
                        // displays. The remaining collection is then saved as a whole.
                        foreach (var item in deleting)
                        {
                            this.Templates.Remove(item);
                        }

                        MediaProcessor processor = new MediaProcessor();
                        processor.UpdateAllTemplates(Templates);

                        // After deleting, listeners are notified and the list stays in selection
                        // mode. Delete is disabled because nothing is selected any more.
                        this.OnTemplatesCollectionChanged();
                        this.templatesListView.SetSelectionMode();
                        this.DisableSelectedItemsActions();
                    }
                });
        }


        #endregion

        #endregion

        #region Partially hiding

        /// <summary>
        /// IsOpen is set by the show and hide methods as soon as their storyboard starts, not when
        /// it finishes. Setting IsOpen directly raises no event.
        /// </summary>
        public bool IsOpen { get; set; }
       

        private void MainWindowSizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
        }


        /// <summary>
        /// Storyboard.Begin returns at once, so IsOpen becomes true and IsOpenStateChnaged is
        /// raised while the show animation is still running.
        /// </summary>
        public void BeginShowingAnimation()
        {
            ((Storyboard)this.Resources["showMenuStory"]).Begin();
            this.IsOpen = true;
            OnIsOpenStateChnaged();
        }

        /// <summary>
        /// The single-file and file-list views are hidden first, with no follow-up action. The hide
        /// storyboard then starts, and the closed state is published at once.
        /// </summary>
        public void BeginHidingAnimation()
        {
            this.fileItemForConversion.HideAnimated(null);
            this.filesListForConversion.HideAnimated(null);

            ((Storyboard)this.Resources["hideMenuStory"]).Begin();
            this.IsOpen = false;
            OnIsOpenStateChnaged();
        }

        #endregion

        #region Done button handling and conversion determining

        /// <summary>
        /// Start is refused when ConversionTasks is empty. In Expert mode that array always holds
        /// one task, so the check can only block in the template-based modes, and only when no
        /// template has video or music turned on. After StartClick is raised, the current template
        /// collection is saved, including any video and music switches the user toggled.
        /// </summary>
        private void DoneClickHandler(object sender, RoutedEventArgs e)
        {
            if (this.ConversionTasks.Length == 0)
            {
                CMessageBox.Current.Show("You should select at least one conversion type before proceeding.", Constants.DIALOG_TITLE);
                return;
            }

            OnStartClick(sender, EventArgs.Empty);
            MediaProcessor processor = new MediaProcessor();
            processor.UpdateAllTemplates(Templates);
        }

        #endregion

        #region Template expansion handling 

        /// <summary>
        /// Called for a template's "more" action. A collapsed CheckBoxIsOn means the list is not in
        /// selection mode, so the template opens in the editor in Edit mode. Default templates show
        /// a warning first, and the editor still opens. In list-edit mode the click has already
        /// changed the selection, so only the Delete button's enabled state is refreshed from the
        /// list view's selection count.
        /// </summary>
        private void MoreClickHandler(object sender, EventArgs e)
        {
            MediaTemplate template = sender as MediaTemplate;
            if (template.CheckBoxIsOn == Visibility.Collapsed)
            {
                this.editTemplate.CurrentMode = EditTemplate.Mode.Edit;
                this.editTemplate.CurrentTemplate = template;

                if (template.IsDefault == true)
                {
                    CMessageBox.Current.Show("Edit the default template only if you know what you are doing. Otherwise it may result in playback failure on your device.", Constants.DIALOG_TITLE);
                }
                
                this.OpenEditTemplate();
            }
            else// in edit list mode
            {
                if (this.templatesListView.SelectedItemsCount > 0)
                {
                    EnableSelectedItemsActions();
                }
                else
                {
                    DisableSelectedItemsActions();
                }
            }
        }

        private void EnableSelectedItemsActions()
        {
            this.deleteTemplateButton.IsEnabled = true;
        }

        private void DisableSelectedItemsActions()
        {
            this.deleteTemplateButton.IsEnabled = false;
        }

        /// <summary>
        /// Replaces templatesPanel's transform with a new ScaleTransform and then points the
        /// forward page-turn storyboard at the panel. After that it shows the editor panel and the
        /// editing buttons, and records EditTemplate mode. SwitchToBasicMode later plays the
        /// backward storyboard on the same panel.
        /// </summary>
        private void OpenEditTemplate()
        {
            Storyboard story = (Storyboard)this.Resources["turnPageAnimationFWD"];
            this.templatesPanel.RenderTransform = new ScaleTransform();
            Storyboard.SetTarget(story, templatesPanel);
            story.Begin();

            this.ShowExpertLinks();
            this.ShowEditTemplateButtons();
            this.Mode = ConversionMode.EditTemplate;
        }

        #endregion

        #region Mode switching and button visibility per mode

        public enum ConversionMode
        {
            Expert,
            Basic,
            EditList,
            EditTemplate
        }

        /// <summary>
        /// Passes the window size change to every scrolling child, each with its own fixed second
        /// argument. The properties scroller of the single-file view goes through
        /// ResizePropertiesScroller.
        /// </summary>
        public void ResizeScroller(SizeChangedEventArgs e)
        {
            this.templatesListView.ResizeScroller(e, 173);
            this.customSettings.ResizeScroller(e, 150);
            this.editTemplate.ResizeScroller(e, 150);
            this.ResizePropertiesScroller(e, 20);
            this.filesListForConversion.ResizeScroller(e, 150);
        }

        private void ResizePropertiesScroller(SizeChangedEventArgs e, double minHeight)
        {
            this.fileItemForConversion.ResizePropertiesScroller(e, minHeight);
        }

        /// <summary>
        /// The previous mode is read before Mode is overwritten. Leaving EditList skips the
        /// backward page turn, because SwitchToListEditMode never plays the forward one. Leaving
        /// Expert or EditTemplate, which both played the forward turn, reverses it. The expert and
        /// basic buttons and the side panels are then reset, and ShowDefaultButtons sets the rest
        /// of the toolbar.
        /// </summary>
        private void SwitchToBasicMode()
        {
            this.templatesListView.SetNormalMode();
            this.menuTitleBlock.Text = "Send this to";
            ConversionMode previous = this.Mode;
            this.Mode = ConversionMode.Basic;

            if (previous != ConversionMode.EditList)
            {
                Storyboard story = (Storyboard)this.Resources["turnPageAnimationBK"];
                Storyboard.SetTarget(story, templatesPanel);
                story.Begin();
            }

            this.ShowBasicLinks();
            this.ShowDefaultButtons();
        }

        /// <summary>
        /// Changes only the title, the mode, the list's selection mode and the buttons. No
        /// page-turn animation plays here, which SwitchToBasicMode relies on.
        /// </summary>
        private void SwitchToListEditMode()
        {
            this.menuTitleBlock.Text = "Edit list";
            this.Mode = ConversionMode.EditList;
            this.templatesListView.SetSelectionMode();
            this.ShowListEditButtons();
        }

        /// <summary>
        /// Collapses both side panels. This covers a return from Expert (customSettings) and from
        /// template editing (editTemplate).
        /// </summary>
        private void ShowBasicLinks()
        {
            this.expertButton.IsHidden = false;
            this.basicButton.IsHidden = true;

            this.editTemplate.Visibility = Visibility.Collapsed;
            this.customSettings.Visibility = Visibility.Collapsed;
        }

        private void ShowExpertLinks()
        {
            this.editTemplate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// While a template is being edited, only Save and Cancel stay visible. Start, Close and
        /// the list-editing buttons are hidden so the editor cannot be left any other way.
        /// basicButton is left as it is.
        /// </summary>
        private void ShowEditTemplateButtons()
        {
            this.startButton.IsHidden = true;
            this.addDevice.IsHidden = true;
            this.saveButton.IsHidden = false;
            this.deleteTemplateButton.IsHidden = true;
            this.cancelButton.IsHidden = false;
            this.expertButton.IsHidden = true;
            this.closeButton.IsHidden = true;
            this.restoreDefaultTemplatesButton.IsHidden = true;
            this.selectTemplatesButton.IsHidden = true;
            this.selectAllButton.IsHidden = true;
        }

        /// <summary>
        /// Sets the Basic layout for every button except expertButton and basicButton.
        /// ShowBasicLinks sets those two, and SwitchToBasicMode calls it just before this.
        /// </summary>
        private void ShowDefaultButtons()
        {
            this.startButton.IsHidden = false;
            this.addDevice.IsHidden = false;
            this.saveButton.IsHidden = true;
            this.deleteTemplateButton.IsHidden = true;
            this.cancelButton.IsHidden = true;
            this.closeButton.IsHidden = false;
            this.restoreDefaultTemplatesButton.IsHidden = true;
            this.selectTemplatesButton.IsHidden = false;
            this.selectAllButton.IsHidden = true;
        }


        /// <summary>
        /// The list-edit layout: Add, Delete, Select all, Restore and Cancel are shown, and Start
        /// and Close are hidden. Delete is made visible here, but its enabled state stays as the
        /// selection handlers last set it.
        /// </summary>
        private void ShowListEditButtons()
        {
            this.startButton.IsHidden = true;
            this.expertButton.IsHidden = true;
            this.addDevice.IsHidden = false;
            this.saveButton.IsHidden = true;
            this.deleteTemplateButton.IsHidden = false;
            this.cancelButton.IsHidden = false;
            this.closeButton.IsHidden = true;
            this.restoreDefaultTemplatesButton.IsHidden = false;
            this.selectTemplatesButton.IsHidden = true;
            this.selectAllButton.IsHidden = false;
        }

        /// <summary>
        /// Hides the template-management buttons and shows the manual settings panel. Start and
        /// Close keep their current state, so they remain usable in Expert mode when coming from
        /// Basic.
        /// </summary>
        private void ShowSettings()
        {
            this.expertButton.IsHidden = true;
            this.basicButton.IsHidden = false;

            this.restoreDefaultTemplatesButton.IsHidden = true;
            this.addDevice.IsHidden = true;
            this.selectTemplatesButton.IsHidden = true;
            this.customSettings.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the settings layout, then plays the same forward page turn that template editing
        /// uses, on a fresh ScaleTransform. The settings panel is scrolled back to the top each
        /// time it is entered.
        /// </summary>
        private void SwitchToExpertMode()
        {
            this.ShowSettings();
            this.menuTitleBlock.Text = "Manual settings";
            this.Mode = ConversionMode.Expert;

            Storyboard story = (Storyboard)this.Resources["turnPageAnimationFWD"];
            this.templatesPanel.RenderTransform = new ScaleTransform();
            Storyboard.SetTarget(story, templatesPanel);
            story.Begin();

            this.customSettings.ScrollUp();
        }

        #endregion

        #region Public methods and properties

        #region conversion determination

        /// <summary>
        /// List of conversions the user wants to do
        /// </summary>
        public ConvertationSettings[] Conversions
        {
            // Expert mode always yields exactly the one manual setting. Every other mode collects
            // the enabled video and music settings from all templates and throws ArgumentException
            // when none are on. For example, one template with both on and one with only music on
            // give three settings.
            get
            {
                if (this.Mode == ConversionMode.Expert)
                {
                    return new ConvertationSettings[] { this.customSettings.Conversion };
                }
                else
                {
                    ConvertationSettings[] list = this.GetBasicConversionList();
                    if (list.Length == 0)
                    {
                        throw new ArgumentException("At least one conversion type must be checked (music or video in any template)");
                    }
                    return list;
                }
                
            }
        }

        /// <summary>
        /// Walks the templates in collection order and adds the video setting before the music
        /// setting for each template. The result is a flat array with no record of which template
        /// each setting came from.
        /// </summary>
        private ConvertationSettings[] GetBasicConversionList()
        {
            List<ConvertationSettings> list = new List<ConvertationSettings>();
            foreach (var template in this.Templates)
            {
                if (template.VideoIsOn == true)
                {
                    list.Add(template.VideoSettings);
                }
                if (template.MusicIsOn == true)
                {
                    list.Add(template.MusicSettings);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Builds one task per template that has at least one conversion turned on. Templates with
        /// both switches off are skipped. For example, if template A has video and music on, B has
        /// only music on and C has none, the result is two tasks: A with two conversions and B with
        /// one.
        /// </summary>
        public GUIConversionTask[] ConversionTasks
        {
            get
            {
                // In Expert mode the single task is called "Custom" and gets a new 32-hex-digit
                // GUID on every read, so two reads give different TemplateId values. The one
                // AdditionalAction from the settings panel is used for both video and music.
                if (Mode == ConversionMode.Expert)
                {
                    return new GUIConversionTask[] { new GUIConversionTask 
                        { 
                            Conversions = new ConvertationSettings[] { this.customSettings.Conversion},
                            TemplateId = System.Guid.NewGuid().ToString("N"),
                            TemplateName = "Custom",
                            VideoAdditionalAction = this.customSettings.AdditionalAction, 
                            MusicAdditionalAction = this.customSettings.AdditionalAction,
                            PreferredDownloadResolution = this.customSettings.PreferredDownloadResolution
                        }
                    };
                }
                else
                {
                    List<GUIConversionTask> tasks = new List<GUIConversionTask>();
                    foreach (var template in this.Templates)
                    {
                        List<ConvertationSettings> templateConversions = new List<ConvertationSettings>();
                        if (template.VideoIsOn == true)
                        {
                            templateConversions.Add(template.VideoSettings);
                        }
                        if (template.MusicIsOn == true)
                        {
                            templateConversions.Add(template.MusicSettings);
                        }

                        if (templateConversions.Count > 0)
                        {
                            // Takes the id, title and both additional actions from the template.
                            // PreferredDownloadResolution is cast to
                            // MovieFinder.ExtendedFinder.Resolution.
                            tasks.Add(new GUIConversionTask { Conversions = templateConversions.ToArray(), TemplateId = template.Id, 
                                TemplateName = template.Title, VideoAdditionalAction = template.AdditionalVideoAction, MusicAdditionalAction = template.AdditionalMusicAction,
                                PreferredDownloadResolution = (MovieFinder.ExtendedFinder.Resolution)template.PreferredDownloadResolution });
                        }
                    }
                    return tasks.ToArray();
                }
            }
        }


        /// <summary>
        /// A plain auto-property: setting it from outside changes no buttons, panels or animations.
        /// Only the switch methods keep Mode and the visible layout in step.
        /// </summary>
        public ConversionMode Mode { get; set; }

        #endregion

        /// <summary>
        /// Selected items that need conversion
        /// </summary>
        public ObservableCollection<CMediaElement> SelectedItems 
        {
            get { return this.selectedItems; }
            // The value must not be null, because Count is read right away. Exactly one item goes
            // straight to the single-file view with its back button hidden. Any other count,
            // including zero, fills the file list and shows the back button so the user can return
            // to the list from a single item.
            set
            {
                this.selectedItems = value;

                if (this.selectedItems.Count == 1)
                {
                    this.fileItemForConversion.BackButtonVisible = false;
                    this.BeginShowingOneFile(this.selectedItems[0]);
                }
                else
                {
                    filesListForConversion.Items = this.selectedItems;
                    this.fileItemForConversion.BackButtonVisible = true;
                    this.BeginShowingMultipleFiles();
                }
            }
        }

        private ObservableCollection<CMediaElement> selectedItems;

        /// <summary>
        /// Opens the first item carried by the event args as the single file.
        /// </summary>
        private void FilesListForConversionSelectionChangedHandler(CMediaElementEventsArgs e)
        {
            this.BeginShowingOneFile(e.AffectedItems[0]);
        }

        private void BackToListClickedHandler(object sender, EventArgs e)
        {
            this.BeginShowingMultipleFiles();
        }

        /// <summary>
        /// Holds the element between BeginShowingOneFile and EndShowingOneFile, because the Action
        /// handed to HideAnimated takes no parameters.
        /// </summary>
        private CMediaElement currentElement;

        /// <summary>
        /// Hides the file list first and passes EndShowingOneFile as the follow-up action, so the
        /// single-file view is filled and shown only after that.
        /// </summary>
        private void BeginShowingOneFile(CMediaElement element)
        {
            this.currentElement = element;
            this.filesListForConversion.HideAnimated(new Action(EndShowingOneFile));
        }

        private void EndShowingOneFile()
        {
            this.fileItemForConversion.Item = this.currentElement;
            this.fileItemForConversion.ShowAnimated(null);
        }


        /// <summary>
        /// The reverse of BeginShowingOneFile: hides the single-file view and passes
        /// EndShowingMultipleFiles so the list is shown afterwards. The list keeps the Items set
        /// earlier by SelectedItems.
        /// </summary>
        private void BeginShowingMultipleFiles()
        {
            this.fileItemForConversion.HideAnimated(new Action(EndShowingMultipleFiles));
        }

        private void EndShowingMultipleFiles()
        {
            this.filesListForConversion.ShowAnimated(null);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Each of these raisers checks for subscribers first, so raising an event with no
        /// listeners does nothing. StartClick and CloseClick pass on the original button as sender,
        /// while the other events use this control.
        /// </summary>
        private void OnStartClick(object sender, EventArgs e)
        {
            if (this.StartClick != null)
            {
                StartClick(sender, e);
            }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            if (this.CloseClick != null)
            {
                CloseClick(sender, e);
            }
        }

        private void OnTemplatesCollectionChanged()
        {
            if (this.TemplatesCollectionChanged != null)
            {
                this.TemplatesCollectionChanged(this, EventArgs.Empty);
            }
        }

        private void OnIsOpenStateChnaged()
        {
            if (this.IsOpenStateChnaged != null)
            {
                this.IsOpenStateChnaged(this, EventArgs.Empty);
            }
        }

        private void OnPreviewClick(CMediaElementEventsArgs e)
        {
            if (this.PreviewClick != null)
            {
                this.PreviewClick(e);
            }
        }

        /// <summary>
        /// Forwards a preview request from a child view to PreviewClick subscribers, with the same
        /// event args.
        /// </summary>
        private void PreviewClickHandler(CMediaElementEventsArgs e)
        {
            this.OnPreviewClick(e);
        }

        #endregion

        /// <summary>
        /// The templates-list hint appears only when the menu finishes opening in Basic mode, not
        /// in any other mode.
        /// </summary>
        private void ShowMenuAnimationCompletedHandler(object sender, EventArgs e)
        {
            if (this.Mode == ConversionMode.Basic)
            {
                ShowTemplatesListHelpMessage();
            }
        }

        /// <summary>
        /// Works like the selection hint: it is controlled by a user setting that the checkbox
        /// callback switches off, and it is passed a larger last argument.
        /// </summary>
        private void ShowTemplatesListHelpMessage()
        {
            if (ApplicationSettings.Instance.ShowTemplatesListMessage == true)
            {
                CMessageBox.Current.ShowSmsMessage("You can customize the templates list by adding your own templates and removing those you don't need. You can do so by clicking \"Edit list\"",
                    this.Dispatcher, TemplatesListHelpMessageMargin, null, "Don't show this message again", (isChecked) =>
                    {
                        ApplicationSettings.Instance.ShowTemplatesListMessage = !isChecked;
                    }, 10000L);
            }
        }

        /// <summary>
        /// Anchored to the Edit list button and shifted up by 200 in screen coordinates. For
        /// example, a button at (600, 700) gives margins of 600 and 500.
        /// </summary>
        private Thickness TemplatesListHelpMessageMargin
        {
            get
            {
                Point point = this.selectTemplatesButton.PointToScreen(new Point(0, 0));
                return new Thickness(point.X, point.Y - 200, 0, 0);
            }
        }

    }
        #endregion
}
