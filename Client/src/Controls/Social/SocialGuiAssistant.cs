/*
 * A single shared controller that slides a social shortcut and a social panel horizontally to open
 * or close the panel. Clicks on the shortcut, detected through a ClickAssistant, toggle between
 * the two states. Each state change moves one element and passes the other element's move as the
 * final argument of that MoveObject call: opening moves the shortcut and then the panel, and
 * closing moves the panel and then the shortcut. Control and SocialPanel must both be set before
 * the first toggle.
 */
using System;
using System.Windows;

namespace Client.Controls.Social 
{
    public class SocialGuiAssistant
    {
        #region Singleton
        private static SocialGuiAssistant current = new SocialGuiAssistant();
        private SocialGuiAssistant() { }
        public static SocialGuiAssistant Current
        {
            get
            {
                return current;
            }
        }
        #endregion


        #region Control
        private Client.Gestures.ClickAssistant clickAssistant;

        private SocialShortcut control;
        public SocialShortcut Control
        {
            get
            {
                return control;
            }
            // Each assignment wraps the new control in a fresh ClickAssistant whose Click toggles
            // the panel.
            set
            {
                control = value;
                this.clickAssistant = new Client.Gestures.ClickAssistant(this.control);
                this.clickAssistant.Click += new EventHandler(ControlClickHandler);
                
            }
        }

        public FrameworkElement SocialPanel { get; set; }
        #endregion

        private bool isOpen;

        /// <summary>
        /// Offsets and speeds passed to TranslateTransformAnimator. The shortcut moves between 30
        /// and 0 at speed 200, and the panel moves between 130 and 15 at speed 350.
        /// </summary>
        private double openLeftShortcut = 0;
        private double closedLeftShortcut = 30;
        private int animationSpeedShortcut = 200;
        private double closedLeftPanel = 130;
        private double openLeftPanel = 15;
        private int animationSpeedPanel = 350;


        #region Event Handlers
        private void ControlClickHandler(object sender, EventArgs e)
        {
            this.Switch();
        }
        #endregion

        private void Switch()
        {
            if(isOpen == false)
            {
                this.ShowSocialPanel();
            }
            else
            {
                this.HideSocialPanel();
            }
        }


        public void ShowSocialPanel()
        {
            if (isOpen == true)
            {
                return;
            }
            // The flag is set before the animations start. A click during the animation therefore
            // takes the other branch of Switch, and a repeated call in the same direction returns
            // early.
            isOpen = true;
            System.Action openSocialPanel = () =>
            {
                Client.Animations.TranslateTransformAnimator.Current.MoveObject(this.SocialPanel, Client.Animations.TranslateTransformAnimator.Direction.Horizontal, this.openLeftPanel, this.closedLeftPanel, animationSpeedPanel, null);
            };
            Client.Animations.TranslateTransformAnimator.Current.MoveObject(this.Control, Client.Animations.TranslateTransformAnimator.Direction.Horizontal, this.closedLeftShortcut, this.openLeftShortcut, animationSpeedShortcut, openSocialPanel);
            
        }
        public void HideSocialPanel()
        {
            if(isOpen == false)
            {
                return;
            }
            isOpen = false;
            System.Action openShortcut = () =>
            {
                Client.Animations.TranslateTransformAnimator.Current.MoveObject(this.Control, Client.Animations.TranslateTransformAnimator.Direction.Horizontal, this.openLeftShortcut, this.closedLeftShortcut, animationSpeedShortcut, null);
            };
            Client.Animations.TranslateTransformAnimator.Current.MoveObject(this.SocialPanel, Client.Animations.TranslateTransformAnimator.Direction.Horizontal, this.closedLeftPanel, this.openLeftPanel, animationSpeedPanel, openShortcut);
        }
    }
}
