/*
 * A color-theme palette that slides down from above the window. A ClickAssistant on the show/hide
 * button switches between Open and Closed. Each switch moves the control's TranslateTransform
 * between closedTop and openTop through TranslateTransformAnimator, with a callback that turns the
 * arrow. Each swatch is a Rectangle whose DataContext is a ColorTheme. A press plays downStory on
 * it, and a release records the theme and plays upStory; when upStory completes, the recorded
 * theme is raised through Click. The fields downHit, actionTriggered and selection carry state
 * from the press to the release and on to that completion.
 */
namespace Client.Controls 
{
    using Client.Animations;
    using Client.Data;
    using Client.Gestures;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;

    public partial class ColorsPanel
    {
        #region Fields

        private ClickAssistant clickAssistant;
        /// <summary>
        /// Handler type of the Click event; it receives the ColorTheme that was chosen.
        /// </summary>
        public delegate void ColorSlectionHandler(ColorSelectionArgs e);
        private ColorSlectionHandler clickHandlers;
        /// <summary>
        /// True between a press and its release, so that MouseLeave restores only a swatch that is
        /// still pressed.
        /// </summary>
        private bool downHit = false;
        /// <summary>
        /// Set on release and consumed in UpStoryCompletedHandler, so an upStory that plays after a
        /// leave raises no Click.
        /// </summary>
        private bool actionTriggered = false;
        /// <summary>
        /// Theme of the most recently released swatch; it stays null if that swatch's DataContext
        /// is not a ColorTheme.
        /// </summary>
        private ColorTheme selection;
        public class ColorSelectionArgs
        {
            public ColorTheme Selection { get; set; }
        }

        //definition of the different states the panel could be in.
        private enum State
        {
            Open,
            Closed
        }

        /// <summary>
        /// These are Y offsets: opening moves the panel down by 170 pixels, from -190 to -20.
        /// </summary>
        private double closedTop = -190;
        private double openTop = -20;
        /// <summary>
        /// Passed to MoveObject as the speed for both directions.
        /// </summary>
        private int animationSpeed = 350;

        #endregion

        #region Constructor

        public ColorsPanel()
        {
            this.InitializeComponent();
            // Starts as Closed to match the closedTop offset applied by SetTransform.
            this.CurrentState = State.Closed;
            this.AssignClicks();
            this.SetTransform();
        }

        private void SetTransform()
        {
            // Places the panel at the closed offset at once, without animation, so the first click
            // opens it.
            this.RenderTransform = new TranslateTransform(0, closedTop);
        }

        #endregion

        #region Properties

        private State CurrentState { get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Assigns the click handler of the show/hide button
        /// </summary>
        private void AssignClicks()
        {
            // The assistant wraps showHideButton, and its Click drives the open/close toggle.
            clickAssistant = new ClickAssistant(this.showHideButton);
            clickAssistant.Click += new EventHandler(this.ShowHideClickHandler);
        }
        #endregion

        #region Behaviors

        private void ShowHideClickHandler(object sender, EventArgs e)
        {
            // CurrentState changes before the movement starts, so the next click always picks the
            // other direction.
            if (this.CurrentState == State.Closed)
            {
                this.ShowPalette();
            }
            else
            {
                this.HidePalette();
            }
        }

        /// <summary>
        /// Hides the colors palette
        /// </summary>
        private void HidePalette()
        {
            this.CurrentState = State.Closed;
            // The two offsets are passed here as closedTop then openTop; ShowPalette passes them
            // the other way round.
            TranslateTransformAnimator.Current.MoveObject(this, TranslateTransformAnimator.Direction.Vertical, this.closedTop, this.openTop, this.animationSpeed, () => TurnArrow(false));
        }

        /// <summary>
        /// Shows the colors palette
        /// </summary>
        private void ShowPalette() 
        {
            this.CurrentState = State.Open;
            TranslateTransformAnimator.Current.MoveObject(this, TranslateTransformAnimator.Direction.Vertical, this.openTop, this.closedTop, this.animationSpeed, () => TurnArrow(true));
        }

        /// <summary>
        /// Rotates the arrow pointing to the direction where the colors panel opens
        /// </summary>
        /// <param name="up"></param>
        private void TurnArrow(bool up)
        {
            // true plays toOpenArrowStory and false plays toCloseArrowStory; a missing resource
            // makes the cast null and the call throws.
            if(up)
            {
                (this.Resources["toOpenArrowStory"] as Storyboard).Begin();
            }
            else 
            {
                (this.Resources["toCloseArrowStory"] as Storyboard).Begin();
            }
        }

        public event ColorSlectionHandler Click
        {
            // Handlers are kept in clickHandlers. OnClick invokes all of them with one shared
            // ColorSelectionArgs.
            add { clickHandlers = (ColorSlectionHandler)Delegate.Combine(clickHandlers, value); }
            remove { clickHandlers = (ColorSlectionHandler)Delegate.Remove(clickHandlers, value); }
        }
        private void OnClick(ColorTheme theme)
        {
            // With no subscribers the selection is dropped.
            if (clickHandlers != null)
            {
                clickHandlers(new ColorSelectionArgs() { Selection = theme });
            }
        }

        public ObservableCollection<ColorTheme> Items
        {
            get 
            {
                return this.items;
            }
            set 
            {
                // Setting Items replaces the palette's ItemsSource with this same collection
                // instance.
                this.items = value;
                colorsPalette.ItemsSource = this.items;
            }
        }

        #endregion

        private ObservableCollection<ColorTheme> items;

        private void ColorMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            downHit = true;
            AnimateDown(sender as Rectangle);
        }

        private void ColorMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            this.downHit = false;
            this.actionTriggered = true;
            // A swatch whose DataContext is not a ColorTheme leaves selection null, and
            // UpStoryCompletedHandler then raises nothing.
            this.selection = (sender as Rectangle).DataContext as ColorTheme;
            AnimateUp(sender as Rectangle);
        }

        private void ColorMouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // A pointer that leaves an unpressed swatch is ignored; leaving a pressed one plays
            // upStory without recording a selection.
            if (downHit)
            {
                downHit = false;
                AnimateUp(sender as Rectangle);
            }
        }

        private void ColorTouchDownHandler(object sender, TouchEventArgs e)
        {
            downHit = true;
            AnimateDown(sender as Rectangle);
        }

        private void ColorTouchUpHandler(object sender, TouchEventArgs e)
        {
            this.downHit = false;
            this.actionTriggered = true;
            // The touch path sets the same fields as the mouse release, so both raise Click the
            // same way.
            this.selection = (sender as Rectangle).DataContext as ColorTheme;
            AnimateUp(sender as Rectangle);
        }

        private void AnimateDown(Rectangle rect)
        {
            // One shared storyboard is retargeted to whichever swatch was pressed; the same holds
            // for upStory in AnimateUp.
            Storyboard.SetTarget(this.DownStory, rect);
            this.DownStory.Begin();
        }

        private void AnimateUp(Rectangle rect)
        {
            Storyboard.SetTarget(this.UpStory, rect);
            this.UpStory.Begin();
        }

        private Storyboard UpStory
        {
            get
            {
                return this.Resources["upStory"] as Storyboard;
            }
        }

        private Storyboard DownStory
        {
            get
            {
                return this.Resources["downStory"] as Storyboard;
            }
        }

        /// <summary>
        /// Raises Click once per release, after the release animation. For example, a press
        /// followed by a leave plays upStory with actionTriggered false, so no theme is raised.
        /// </summary>
        private void UpStoryCompletedHandler(object sender, EventArgs e)
        {
            if (this.actionTriggered)
            {
                // The flag is cleared before Click is raised, so a later upStory from a leave does
                // not repeat the selection.
                this.actionTriggered = false;
                if (this.selection != null)
                {
                    this.OnClick(this.selection);
                }
            }
        }
    }
}
