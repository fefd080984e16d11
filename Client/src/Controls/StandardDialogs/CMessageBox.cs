/*
 * A single shared entry point for three kinds of in-app messages. Show fills and opens a
 * GeneralMessageBox that is set from outside, and routes its OK, Yes or No button to the result
 * callback given with the latest call. ShowUtilityMessage shows one shared utility box and hides
 * it again after nine seconds. ShowSmsMessage builds a new popup for each message and closes it on
 * its close button or after a given period. Thread-pool timers do the delayed hiding, so their
 * callbacks go back through the caller's Dispatcher before touching any control.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Client.Animations;
using System.Threading;

namespace Client.Controls.StandardDialogs
{
    /// <summary>
    /// The sole purpose of this class is to be a friendlier wrapper than the MessageBox class when calling
    /// it from XAML.
    /// </summary>
    public class CMessageBox
    {
       /// <summary>
       /// Saves an instance of this message box
       /// </summary>
       private static CMessageBox current = new CMessageBox();

       private CMessageBox() { }

      /// <summary>
      /// An instance of this message box
      /// </summary>
      public static CMessageBox Current
      {
         get
         {
            return current;
         }
      }



      #region AnimatedMessageBox
      private GeneralMessageBox animatedMessageBox;
      public GeneralMessageBox AnimatedMessageBox
      {
         get
         {
            return animatedMessageBox;
         }
         set
         {
            // Every assignment subscribes the three button events, so the box must be set before
            // Show is used. Each click is turned into a DialogResult for ResultAction.
            animatedMessageBox = value;
            this.animatedMessageBox.YesClick += new EventHandler(YesClickHandler);
            this.animatedMessageBox.NoClick += new EventHandler(NoClickHandler);
            this.animatedMessageBox.OkClick += new EventHandler(OkClickHandler);
         }
      }

      #region Result Arguments
      public class DialogResultArgs
      {
         public DialogResult Result { get; set; }
      }

      #endregion

      /// <summary>
      /// Handles the event indicatin the OK button got clicked.
      /// </summary>
      private void OkClickHandler(object sender, EventArgs e)
      {
            // Handles MessageBoxs with result event handling
            if (this.ResultAction != null)
            {
                this.ResultAction(new CMessageBox.DialogResultArgs() { Result = CMessageBox.DialogResult.OK });
            }
      }
      // Handles the event issued by the No button
      private void NoClickHandler(object sender, EventArgs e)
      {
            // Handles MessageBoxs with result event handling
            if (this.ResultAction != null)
            {
                this.ResultAction(new CMessageBox.DialogResultArgs() { Result = CMessageBox.DialogResult.No });
            }
      }
      // Handles the event issued by the Yes button
      private void YesClickHandler(object sender, EventArgs e)
      {
            // Handles MessageBoxs with result event handling
            if (this.ResultAction != null)
            {
                this.ResultAction(new CMessageBox.DialogResultArgs() { Result = CMessageBox.DialogResult.Yes });
            }
      }

        /// <summary>
        /// The shorter overloads default to an OK-only box with no result callback.
        /// </summary>
        public void Show(string message, string title)
        {
            Show(message, title, DialogButton.OK, null);
        }
        public void Show(string message, string title, DialogButton buttons)
        {
            Show(message, title, buttons, null);
        }

        public void Show(string message, string title, DialogButton buttons, DialogResultHandler resultAction)
        {
            // The callback is stored even when no box is set. Each call replaces the previous
            // callback, so a click reports only to the latest Show.
            this.ResultAction = resultAction;
            if (this.AnimatedMessageBox != null)
            {
                // Only OK and YesNo are mapped, and the box's state is set before the title,
                // message and ShowDialog.
                if (buttons == DialogButton.OK)
                {
                    this.AnimatedMessageBox.DialogState = GeneralMessageBox.State.OK;
                }
                else if (buttons == DialogButton.YesNo)
                {
                    this.AnimatedMessageBox.DialogState = GeneralMessageBox.State.YesNo;
                }
                AnimatedMessageBox.Title = title;
                AnimatedMessageBox.Message = message;
                AnimatedMessageBox.ShowDialog();
            }
           
        }
        #endregion

        #region Utility Messages
        private Timer timer;
        public UtilityMessage UtilityBox { get; set; }
        public void ShowUtilityMessage(string message, Dispatcher dispatcher)
        {

            // UtilityBox must be set beforehand. The timer is created inside the action handed to
            // ShowAnimated, and a due time of 9000 with a period of 0 makes System.Threading.Timer
            // fire once.
            this.UtilityBox.Message = message;
            new ShowHideControlsManager().ShowAnimated(() =>
            {
                this.timer = new Timer(TimerEllapsedHandler, dispatcher, 9000, 0); 
            }, this.UtilityBox);
        }

        /// <summary>
        /// Runs on a thread-pool thread. The hide is posted to the Dispatcher passed as the timer
        /// state, because controls may only be changed on their own thread.
        /// </summary>
        private void TimerEllapsedHandler(Object state)
        {
            System.Action hideUtility = () =>
            {
                new ShowHideControlsManager().HideAnimated(null, this.UtilityBox);
            };
            (state as Dispatcher).BeginInvoke(hideUtility);
        }
        #endregion

        #region Sms Messages

        private Timer smsTimer;

        /// <summary>
        /// Bundles what the timer callback needs, since a System.Threading.Timer carries a single
        /// state object.
        /// </summary>
        private class SmsTimerParameter
        {
            public Dispatcher Dispatcher { get; set; }
            public SmsLikePopup SmsPopup { get; set; }
        }

        public void ShowSmsMessage(string text, Dispatcher dispatcher, Thickness margin)
        {
            ShowSmsMessage(text, dispatcher, margin, null);
        }
        public void ShowSmsMessage(string text, Dispatcher dispatcher, Thickness margin, System.Action messageTextClickAction)
        {
            // Defaults are no check-box text, no check-box handler and a stay-on period of 5000
            // ms.
            ShowSmsMessage(text, dispatcher, margin, messageTextClickAction, "", null, 5000);

        }
        public void ShowSmsMessage(string text, Dispatcher dispatcher, Thickness margin, System.Action messageTextClickAction, string checkBoxText, SmsLikePopup.MessageCheckBoxCheckedStateChangedHandler checkBoxCheckedStateChangedHandler, long stayOnPeriod)
        {
            // A new Popup and SmsLikePopup are built for every message, so earlier messages are
            // not reused.
            Popup popup = new Popup();
            this.FormatPopup(popup);

            SmsLikePopup sms = new SmsLikePopup() { Message = text };
            this.FormatSmsPopup(sms, margin);

            popup.Child = sms;
            // The popup is stored as the message's data context. This lets the timer and close
            // handlers, which only receive the message, find the popup to close.
            sms.DataContext = popup;

            this.AssignOptionalSmsFunctions(sms, messageTextClickAction, checkBoxText, checkBoxCheckedStateChangedHandler);

            // The popup opens while the message is still at opacity 0. The stay-on timer is
            // created only inside the action given to ShowAnimated, and it counts stayOnPeriod
            // milliseconds once.
            popup.IsOpen = true;
            new ShowHideControlsManager().ShowAnimated(() =>
            {
                // Initializing timer to close the message box after an amount of time.
                SmsTimerParameter smsTimerParameter = new SmsTimerParameter()
                {
                    Dispatcher = dispatcher,
                    SmsPopup = sms
                };
                this.smsTimer = new Timer(SmsTimerEllapsedHandler, smsTimerParameter, stayOnPeriod, 0);
                // The popup keeps its own timer alive, so a later message that takes over the field
                // cannot let this one be collected before it fires.
                sms.Tag = this.smsTimer;
            }
            , sms);
        }

        /// <summary>
        /// Each optional value overwrites the message's setting only when supplied. Null actions
        /// and null or empty check-box text leave the message's own defaults.
        /// </summary>
        private void AssignOptionalSmsFunctions(SmsLikePopup sms, System.Action messageTextClickAction, string checkBoxText, SmsLikePopup.MessageCheckBoxCheckedStateChangedHandler checkBoxCheckedStateChangedHandler)
        {
            if (messageTextClickAction != null)
            {
                sms.MessageTextClickHandler = messageTextClickAction;
            }
            if (!String.IsNullOrEmpty(checkBoxText))
            {
                sms.MessageCheckBoxText = checkBoxText;
            }
            if (checkBoxCheckedStateChangedHandler != null)
            {
                sms.CheckBoxCheckedHandler = checkBoxCheckedStateChangedHandler;
            }
        }

        private void FormatPopup(Popup popup)
        {
            popup.Placement = PlacementMode.Bottom;
            popup.AllowsTransparency = true;
            // With StaysOpen set to false, WPF closes the popup when the user clicks outside it.
            popup.StaysOpen = false;
        }

        private void FormatSmsPopup(SmsLikePopup sms, Thickness margin)
        {
            sms.VerticalAlignment = VerticalAlignment.Top;
            sms.HorizontalAlignment = HorizontalAlignment.Left;
            sms.CloseClick += new EventHandler(SmsCloseClickHandler);
            // Zero opacity keeps the message invisible until the show animation runs. CloseClick
            // is subscribed once on each new message.
            sms.Opacity = 0;
            sms.Margin = margin;
        }



        /// <summary>
        /// Like the utility timer, this runs off the UI thread and posts the close to the
        /// Dispatcher carried in the parameter.
        /// </summary>
        private void SmsTimerEllapsedHandler(Object state)
        {
            SmsTimerParameter parameter = state as SmsTimerParameter;
            System.Action hideSms = () =>
            {
                this.CloseSmsPopup(parameter.SmsPopup.DataContext as Popup, parameter.SmsPopup);
            };
            parameter.Dispatcher.BeginInvoke(hideSms);
        }

        /// <summary>
        /// Clears the shared timer field and closes the clicked message, finding its popup through
        /// the data context set when it was built.
        /// </summary>
        private void SmsCloseClickHandler(object sender, EventArgs e)
        {
            this.smsTimer = null;
            CloseSmsPopup((sender as SmsLikePopup).DataContext as Popup, sender as SmsLikePopup);
        }

        /// <summary>
        /// The popup is closed only in the action passed to HideAnimated, with the message as the
        /// element being hidden.
        /// </summary>
        private void CloseSmsPopup(Popup popup, SmsLikePopup sms)
        {
            new ShowHideControlsManager().HideAnimated(() =>
                {
                    popup.IsOpen = false;
                }, sms);
        }

        
        #endregion


        #region Button assignment
      /// <summary>
      /// A enumeration indicating the set of buttons to be used with a special call for
      /// a derrived control of MessageBox.
      /// </summary>
      public enum DialogButton
      {
         OK,
         YesNo
      }

      /// <summary>
      /// Enumerates the results different buttons can return
      /// </summary>
      public enum DialogResult
      {
         OK,
         Yes,
         No
      }
      #endregion

      #region Result Handling
      /// <summary>
      /// Signature of the callback given to Show; it receives the button pressed as a DialogResult.
      /// </summary>
      public delegate void DialogResultHandler(DialogResultArgs e);
      // Property holding the result action to be taken as a result of any button being pressed
      private DialogResultHandler ResultAction { get; set; }
      #endregion
   }
    
}
