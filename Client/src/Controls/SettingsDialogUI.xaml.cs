/*
 * Hosts a SettingsDialog inside the DialogBase frame and closes the frame when the dialog reports
 * either Save or Cancel.
 */
using System.Windows;
using Client.Animations;
using Client.Gestures;

namespace Client.Controls
{
    public class SettingsDialogUI : DialogBase
    {
        private SettingsDialog dialog;
        public SettingsDialogUI()
            : base()
        {
            this.UserElementChild = this.Dialog;
        }

        /// <summary>
        /// Created on first access at 640 by 390, with its save and cancel events hooked once. The
        /// constructor's access is what creates it.
        /// </summary>
        private SettingsDialog Dialog
        {
            get
            {
                if(dialog == null)
                {
                    dialog = new SettingsDialog();
                    dialog.SaveClick += new RoutedEventHandler(SaveClickHandler);
                    dialog.CancelClick += new RoutedEventHandler(CancelClickHandler);
                    dialog.Width = 640;
                    dialog.Height = 390;
                }
                return dialog;
            }
        }

        private void CancelClickHandler(object sender, RoutedEventArgs e)
        {
            CloseClickHandler(sender, e);
        }

        /// <summary>
        /// No extra work is needed on save here, because SettingsDialog has already written the
        /// settings before raising SaveClick.
        /// </summary>
        private void SaveClickHandler(object sender, RoutedEventArgs e)
        {
            CloseClickHandler(sender, e);
        }
    }
}
