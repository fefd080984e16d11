using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Controls
{
    public partial class HyperlinkButton : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the HyperlinkButton class.
        /// </summary>
        public HyperlinkButton()
        {
            InitializeComponent();

            // The handlers are on the whole control, so pressing the new items counter also
            // changes the link colour and raises Click.
            this.MouseDown += MouseDownHandler;
            this.MouseUp += MouseUpHandler;
        }

        /// <summary>
        /// Click event handler
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Raise a Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(sender, e);
            }
        }

        /// <summary>
        /// Set foreground to normal whene mouse released
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseUpHandler(object sender, MouseButtonEventArgs e)
        {
            // Click is raised on the left button's release after its press on this control, and
            // only in link mode; text mode ignores both handlers.
            if (Mode == LinkMode.Link)
            {
                linkTextBlock.Foreground = LinkForeground;
                if (pressed && e.ChangedButton == MouseButton.Left)
                {
                    OnClick(this, EventArgs.Empty);
                }
                pressed = false;
            }
        }

        private bool pressed;

        /// <summary>
        /// Set foreground to clicked when mouse pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            if (Mode == LinkMode.Link)
            {
                    pressed = e.ChangedButton == MouseButton.Left;
                    // If the resource is missing or is not a SolidColorBrush, the cast gives null
                    // and Foreground is set to null.
                    linkTextBlock.Foreground = Application.Current.Resources["HyperLinkClickedForeground"] as SolidColorBrush;
            }
        }

        //
        // Style the hyperlink button 
        // - useful if the owner who uses this control wants to set something else than the supplied style
        //
        public Style ButtonStyle
        {
            get { return linkTextBlock.Style; }
            set { linkTextBlock.Style = value; }
        }

        /// <summary>
        /// Font size
        /// </summary>
        public double TextFontSize
        {
            get { return linkTextBlock.FontSize; }
            set { linkTextBlock.FontSize = value; }
        }

        //
        // Text of the button
        //
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(HyperlinkButton),
            new PropertyMetadata("", TextPropertyChangedHandler));

        //
        // Called when the text is set
        //
        private static void TextPropertyChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as HyperlinkButton).Text = (args.NewValue as string);
            (sender as HyperlinkButton).linkTextBlock.Text = (args.NewValue as string);;
        }

        /// <summary>
        /// Set to true if the content should be animated 
        /// </summary>
        public bool AnimationIsOn { get; set; }

        /// <summary>
        /// Different states the button can be in 
        /// </summary>
        public enum State { Visible, Hidden };

        private State buttonState = State.Visible;
        /// <summary>
        /// Different states the button can be in 
        /// </summary>
        public State ButtonState
        {
            get { return buttonState; }

            set
            {
                // The state is reapplied on every assignment, even to the same value, which begins
                // the storyboard again when animation is on.
                buttonState = value;
                ChangeState();
            }
        }

        /// <summary>
        /// Indicate if the control should act as a link button or just display a text 
        /// </summary>
        public enum LinkMode { Text, Link };

        private LinkMode mode = LinkMode.Link;

        /// <summary>
        /// Defines if the control is a normal link or 
        /// just only text.
        /// </summary>
        public LinkMode Mode
        {
            get { return mode; }

            set
            {
                mode = value;
                ChangeMode();
            }
        }

        /// <summary>
        /// Nothing calls this at construction; until Mode or NeverUnderline is set, the cursor and
        /// underline come from the XAML defaults.
        /// </summary>
        private void ChangeMode()
        {
            if (Mode == LinkMode.Link)
            {
                SetLinkMode();
            }
            else
            {
                SetTextMode();
            }
        }

        private void ChangeState()
        {
            switch (buttonState)
            {
                case State.Hidden:
                    HideButton();
                    break;

                case State.Visible:
                    ShowButton();
                    break;
            }
        }

        /// <summary>
        /// Set to text mode properties
        /// - Only text, not a link
        /// </summary>
        private void SetTextMode()
        {
            linkTextBlock.Cursor = Cursors.Arrow;
            newItemsCounter.Cursor = Cursors.Arrow;

            // A null TextForeground leaves the current foreground in place.
            if (TextForeground != null)
            {
                linkTextBlock.Foreground = TextForeground;
            }

            linkTextBlock.TextDecorations = null;
        }

        private void SetLinkMode()
        {
            linkTextBlock.Cursor = Cursors.Hand;
            newItemsCounter.Cursor = Cursors.Hand;
            linkTextBlock.Foreground = LinkForeground;

            // NeverUnderline applies only in link mode; text mode always removes the underline.
            if (NeverUnderline == false)
            {
                linkTextBlock.TextDecorations = TextDecorations.Underline;
            }
            else
            {
                linkTextBlock.TextDecorations = null;
            }
        }

        private bool neverUnderline = false;

        /// <summary>
        /// Set to true if the link should never be underlined
        /// </summary>
        public bool NeverUnderline
        {
            get { return neverUnderline; }

            set
            {
                neverUnderline = value;
                // The whole mode is reapplied, so cursor and foreground are reset along with the
                // underline.
                ChangeMode();
            }
        }

        private Brush linkForeground = Application.Current.Resources["HyperLinkNormalForeground"] as SolidColorBrush;

        //
        // Set the link foreground
        //
        public Brush LinkForeground
        {
            get { return (Brush)this.GetValue(LinkForegroundProperty); }
            set { SetValue(LinkForegroundProperty, value); }
        }
        public static readonly DependencyProperty LinkForegroundProperty = DependencyProperty.Register(
            "LinkForeground",
            typeof(Brush),
            typeof(HyperlinkButton),
            new PropertyMetadata(new SolidColorBrush(Colors.White), LinkForegroundChangedHandler));

        //
        // Only used in link mode
        //
        private static void LinkForegroundChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // A brush set for the inactive mode is stored but shown only when ChangeMode switches
            // to that mode.
            if ((sender as HyperlinkButton).Mode == HyperlinkButton.LinkMode.Link)
            {
                (sender as HyperlinkButton).linkTextBlock.Foreground = (args.NewValue as Brush);
            }
        }

        //
        // Set the text foreground
        //
        public Brush TextForeground
        {
            get { return (Brush)this.GetValue(TextForegroundProperty); }
            set { SetValue(TextForegroundProperty, value); }
        }
        public static readonly DependencyProperty TextForegroundProperty = DependencyProperty.Register(
            "TextForeground",
            typeof(Brush),
            typeof(HyperlinkButton),
            new PropertyMetadata(new SolidColorBrush(Colors.White), TextForegroundChangedHandler));

        //
        // Only used in text mode
        //
        private static void TextForegroundChangedHandler(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if ((sender as HyperlinkButton).Mode == HyperlinkButton.LinkMode.Text)
            {
                (sender as HyperlinkButton).linkTextBlock.Foreground = (args.NewValue as Brush);
            }
        }

        /// <summary>
        /// Internal vars for the animation functions
        /// </summary>
        private double buttonWidth;
        private Thickness margin;

        /// <summary>
        /// Animation for making the button visible
        /// </summary>
        private void ShowButton()
        {
            // Layout size is restored before scaling back up, so the grow animation runs at the
            // full width.
            MakeButtonWide();

            // AnimationIsOn is read only when ButtonState is set, so changing it later has no
            // effect until the next state change.
            if (AnimationIsOn == false)
            {
                ((LayoutRoot.RenderTransform as ScaleTransform).ScaleX) = 1.0;
                ((LayoutRoot.RenderTransform as ScaleTransform).ScaleY) = 1.0;
            }
            else
            {
                (this.Resources["showButtonStory"] as Storyboard).Begin();
            }
        }

        /// <summary>
        /// Animation for making the button invisible
        /// </summary>
        private void HideButton()
        {
            // Without animation only the scale changes; the width and margin are collapsed only by
            // the hide storyboard's Completed handler, so the control keeps its layout space.
            if (AnimationIsOn == false)
            {
                ((LayoutRoot.RenderTransform as ScaleTransform).ScaleX) = 0.0;
                ((LayoutRoot.RenderTransform as ScaleTransform).ScaleY) = 0.0;
            }
            else
            {
                (this.Resources["hideButtonStory"] as Storyboard).Begin();
            }
        }

        private void MakeButtonTight()
        {
            // ActualWidth and Margin are saved first so MakeButtonWide can restore them; after
            // Width is set to 0, ActualWidth would read 0, so a second hide keeps what was saved.
            if (Width != 0)
            {
                buttonWidth = ActualWidth;
                margin = Margin;
            }
            // A render transform does not affect layout, so scaling to zero alone would leave an
            // empty gap; zeroing Width and Margin removes the space the control takes.
            Width = 0;
            Margin = new Thickness(0);
        }

        private void MakeButtonWide()
        {
            // buttonWidth stays 0 until an animated hide has completed, so before then Width is
            // left untouched.
            if (buttonWidth > 0)
            {
                Width = buttonWidth;
                Margin = margin;
            }
        }

        /// <summary>
        /// When the hide animation has been completed, do cleanup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HideButtonAnimationCompletedHandler(object sender, EventArgs e)
        {
            MakeButtonTight();
        }

        /// <summary>
        /// This plain property forwards to the counter, so it cannot be the target of a data
        /// binding; the same holds for ButtonStyle and TextFontSize.
        /// </summary>
        public int NewItemsCount
        {
            get { return newItemsCounter.NumberToDisplay; }
            set { newItemsCounter.NumberToDisplay = value; }
        }
    }
}
