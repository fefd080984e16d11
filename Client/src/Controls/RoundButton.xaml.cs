/*
 * A custom WPF button built as a user control. It shows an image and a text, plays hover and press
 * storyboards taken from its own resources, dims itself when disabled, and re-raises its inner
 * click as its own Click event. It also carries an IsHidden flag, and every assignment to that
 * flag raises VisibilityStateChanged with the old and new state. Subscribers attach through public
 * events that wrap private delegate fields, and the private On... methods invoke those fields only
 * when at least one handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Controls
{
    public partial class RoundButton : UserControl
    {
        /// <summary>
        /// Backing delegate for Click. It stays null until the first handler is added, which is why
        /// OnClick checks it before invoking.
        /// </summary>
        private event RoutedEventHandler click;
        public event RoutedEventHandler Click 
        {
            add
            {
                click += value;
            }
            remove
            {
                click -= value;
            }
        }

        private event EventHandler<ButtonIsHiddenArgs> visibilityStateChanged;
        public event EventHandler<ButtonIsHiddenArgs> VisibilityStateChanged
        {
            add
            {
                visibilityStateChanged += value;
            }
            remove
            {
                visibilityStateChanged -= value;
            }
        }
        /// <summary>
        /// The null check keeps a button with no subscribers from throwing when IsHidden is
        /// assigned.
        /// </summary>
        private void OnVisibilityStateChanged(object sender, ButtonIsHiddenArgs e)
        {
            if(visibilityStateChanged != null)
            {
                visibilityStateChanged(sender, e);
            }
        }

        /// <summary>
        /// Hooking these handlers in the constructor makes the hover animations and the disabled
        /// dimming apply from the moment the button exists.
        /// </summary>
        public RoundButton()
        {
            InitializeComponent();
            this.MouseEnter += new MouseEventHandler(MouseEnterHandler);
            this.MouseLeave += new MouseEventHandler(MouseLeaveHandler);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(IsEnabledChangedHandler);
        }
        /// <summary>
        /// Changes the state of the button if the IsEnabledProperty is changed
        /// </summary>
        /// <param name="sender">Object which originated the event.</param>
        /// <param name="e">Contains information about the event and possible arguments.</param>
        private void IsEnabledChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {

            // Enabled gives full opacity and disabled gives 0.4, so a disabled button stays
            // visible but faded.
            if (((bool)e.NewValue) == true)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0.4;
            }
        }

        private void MouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            // Each storyboard handler looks up its key in this control's Resources. The key must
            // resolve to a Storyboard, because the result is used without a null check.
            Storyboard onMouseUpAnimation = this.Resources["OnMouseUpAnimation"] as Storyboard;
            onMouseUpAnimation.Begin();
        }

        private void MouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            Storyboard onMouseDownAnimation = this.Resources["OnMouseDownAnimation"] as Storyboard;
            onMouseDownAnimation.Begin();
        }

        private void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            Storyboard onMouseOutAnimation = this.Resources["OnMouseOutAnimation"] as Storyboard;
            onMouseOutAnimation.Begin();
        }

        private void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            Storyboard onMouseOverAnimation = this.Resources["OnMouseOverAnimation"] as Storyboard;
            onMouseOverAnimation.Begin();
        }


        private bool isHidden;
        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                // The event is raised before the field is updated so that OldState can still be
                // read from isHidden. It fires on every assignment, even when the value does not
                // change: setting true twice sends IsHidden to IsHidden the second time.
                this.OnVisibilityStateChanged(
                    this,
                    new ButtonIsHiddenArgs()
                    {
                        NewState = value ? ButtonIsHiddenArgs.ButtonState.IsHidden : ButtonIsHiddenArgs.ButtonState.IsVisible,
                        OldState = isHidden ? ButtonIsHiddenArgs.ButtonState.IsHidden : ButtonIsHiddenArgs.ButtonState.IsVisible
                    });
                isHidden = value;
            }
        }

        /// <summary>
        /// Image and Text pass straight through to the icon and text block elements, so they hold
        /// no state of their own.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return icon.Source;
            }
            set
            {
                icon.Source = value;
            }
        }

        public string Text
        {
            get
            {
                return buttonTextBlock.Text;
            }
            set
            {
                buttonTextBlock.Text = value;
            }
        }

        
        private void ClickHandler(object sender, RoutedEventArgs e)
        {
            OnClick(sender, e);
        }
        private void OnClick(object sender, RoutedEventArgs e)
        {
            if (click != null)
            {
                click(sender, e);
            }
        }

        /// <summary>
        /// Forwards a press on the inner element to the press storyboard. The event arguments are
        /// replaced by null because the storyboard handlers never read them.
        /// </summary>
        private void ButtonMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            MouseDownHandler(this, null);
        }

        private void ButtonMouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            MouseUpHandler(this, null);
        }

       

        /// <summary>
        /// Payload of VisibilityStateChanged, describing the hidden flag before and after an
        /// assignment.
        /// </summary>
        public class ButtonIsHiddenArgs : EventArgs
        {
            public enum ButtonState
            {
                IsHidden,
                IsVisible
            };
            public ButtonState NewState { get; set; }
            public ButtonState OldState { get; set; }
        }
    }
}
