/*
 * Shows HTML in a dialog: a grid styled by the application resource "WebPlayerControl" holds a
 * WebBrowser and a toolbar whose only button is Close. Setting HtmlCode renders the string in the
 * browser, and reading it returns the document element's InnerHtml.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Client.Controls {
    public class WebPlayer : DialogBase {

        Grid baseGrid;
        WebBrowser browser;
        Toolbar toolbar;
        RoundButton[] buttons;

        public WebPlayer()
            : base() {
            // Reading BaseGrid builds the browser and the toolbar too, in that order.
            UserElementChild = BaseGrid;
        }


        Grid BaseGrid {
            get {
                if (baseGrid == null) {
                    baseGrid = new Grid();
                    baseGrid.Style = Application.Current.Resources["WebPlayerControl"] as Style;
                    baseGrid.Children.Add(Browser);
                    baseGrid.Children.Add(Toolbar);
                }
                return baseGrid;
            }
        }

        WebBrowser Browser {
            get {
                if (browser == null) {
                    browser = new WebBrowser();
                    browser.Margin = new Thickness(2);
                }
                return browser;
            }
        }

        Toolbar Toolbar {
            get {
                if (toolbar == null) {
                    toolbar = new Toolbar();
                    toolbar.Style = Application.Current.Resources["WebPlayerToolbar"] as Style;
                    // Buttons holds only the close button, at index 0.
                    toolbar.Buttons.Add(Buttons[0]);
                }
                return toolbar;
            }
        }


        RoundButton[] Buttons {
            get {
                if (buttons == null) {
                    

                    var closeButton = new RoundButton {
                        Image = new BitmapImage(new Uri("/Images/Toolbar/DarkMetro/cancel.png", UriKind.Relative)),
                        Text = "Close",
                        IsHidden = false
                    };
                    // Close goes straight to DialogBase's handler, with no cleanup of its own.
                    closeButton.Click += base.CloseClickHandler;

                    buttons = new RoundButton[] { closeButton };
                }

                return buttons;
            }
        }

        public string HtmlCode {
            get {
                // The dynamic cast defers member lookup on the browser's document object until run
                // time.
                return ((dynamic)Browser.Document).documentElement.InnerHtml;
            }
            set {
                Browser.NavigateToString(value);
            }
        }
    }
}
